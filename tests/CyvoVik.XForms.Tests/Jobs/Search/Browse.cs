using System;
using System.Linq;
using System.Threading.Tasks;
using CyvoVik.XForms.Controls;
using CyvoVik.XForms.Pages.Browser;
using CyvoVik.XForms.Pages.Company;
using CyvoVik.XForms.ViewModels.Company;
using Xamarin.Forms;
using static CyvoVik.XForms.Tests.Users;

namespace CyvoVik.XForms.Tests.Jobs.Search
{
    /// <summary>What the search jobs do on the browser's tabs, as a user's touches reach the app.</summary>
    public class Browse
    {
        readonly AppHost app;
        readonly Ui ui;

        public Browse(AppHost app)
        {
            this.app = app;
            ui = new Ui(app);
        }

        /// <summary>Ana logged in, on the browser's tab of this type.</summary>
        public async Task<T> Tab<T>() where T : Page => (T)await Tab(typeof(T));

        public async Task<Page> Tab(Type type)
        {
            await app.StartOver(ANA, ANA_PASSWORD);
            var browser = ui.WaitForPage<CompanyBrowsePage>().Parent as BrowserPage;
            var tab = browser.Children.Single(type.IsInstanceOfType);
            ui.OnMain(() => browser.CurrentPage = tab);
            ui.WaitUntil(() => Launcher.Screen.Shown(Application.Current.MainPage) == tab, $"the tab {type.Name} never showed");
            return tab;
        }

        /// <summary>Touches the search bar (it takes the focus), types the text and presses the keyboard's search key.</summary>
        public void Search(Element screen, string text, string bar = "customSearchBar")
        {
            var entry = SearchEntry(screen, bar);
            ui.OnMain(() => ((IElementController)entry).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true));
            ui.Type(entry, text);
            ui.OnMain(entry.SendCompleted);
        }

        public Entry SearchEntry(Element screen, string bar = "customSearchBar") =>
            ui.OnMain(() => Ui.All(screen.FindByName<CustomSearchBar>(bar)).OfType<Entry>().Single());

        /// <summary>The texts of the labels of each row that a list shows.</summary>
        public string[][] Rows(ListView list) => ui.OnMain(() => RowsOf(list));

        static string[][] RowsOf(ListView list) => list.IsVisible && list.Parent is VisualElement { IsVisible: true }
            ? list.TemplatedItems.Select(cell => Ui.All(cell).OfType<Label>().Where(l => l.IsVisible)
                .Select(l => (l.FormattedText?.ToString() ?? l.Text)?.Trim()).ToArray()).ToArray()
            : new string[0][];

        /// <summary>Waits until the list shows this many rows, and hands them back.</summary>
        public string[][] WaitForRows(ListView list, int count)
        {
            ui.WaitUntil(() => RowsOf(list).Length == count, $"the list never showed {count} rows (it shows {Rows(list).Length})");
            return Rows(list);
        }

        /// <summary>Scrolls the list until its last row shows.</summary>
        public void ScrollToEnd(ListView list) => ui.OnMain(() => list.SendCellAppearing(list.TemplatedItems.Last()));

        /// <summary>Taps the row whose labels include this text.</summary>
        public void TapRow(ListView list, string text) => ui.OnMain(() =>
        {
            var index = Array.FindIndex(RowsOf(list), row => row.Contains(text));
            list.NotifyRowTapped(index, list.TemplatedItems[index]);
        });

        /// <summary>The hardware back button.</summary>
        public void Back() => ui.OnMain(() => Application.Current.MainPage.SendBackButtonPressed());

        /// <summary>Back from a tab's results: once the bar is cleared, the tab's search history (newest first).</summary>
        public ListView BackToHistory(Page tab)
        {
            Back();
            var history = tab.FindByName<ListView>("SearchHistoryListView");
            var entry = SearchEntry(tab);
            ui.WaitUntil(() => history.Parent is View { IsVisible: true } && entry.Text == "", "back never went back to the search history");
            return history;
        }

        /// <summary>The NIF of the company a card shows.</summary>
        public static string Nif(CompanyMasterPage card) => card.BindingContext.NIF;

        /// <summary>Picks an item of a picker, as its native list does.</summary>
        public void Pick(Element pickerOrSkin, string item) => ui.OnMain(() =>
        {
            var picker = pickerOrSkin as Picker ?? Ui.All(pickerOrSkin).OfType<Picker>().Single();
            picker.SelectedIndex = picker.Items.IndexOf(item);
        });
    }

    /// <summary>While it lives, the location stand-ins (geocoder, position) answer this "lat,lon".</summary>
    public sealed class Geo : IDisposable
    {
        const string SETTING = "CYVOVIK_GEO_POSITION";
        readonly string before = Environment.GetEnvironmentVariable(SETTING);

        Geo(string position) => Environment.SetEnvironmentVariable(SETTING, position);

        public static Geo At(string position) => new Geo(position);

        public void Dispose() => Environment.SetEnvironmentVariable(SETTING, before);
    }
}
