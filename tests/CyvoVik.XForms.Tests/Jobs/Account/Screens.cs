using System.Globalization;
using System.Linq;
using System.Resources;
using CyvoVik.XForms.Pages.Menu;
using Xamarin.Forms;

namespace CyvoVik.XForms.Tests.Jobs.Account
{
    /// <summary>What the account tests read off the screen: the app's texts, entries and menu.</summary>
    static class Screens
    {

        static readonly ResourceManager texts = new ResourceManager("CyvoVik.XForms.Localization.TextResources", typeof(XForms.App).Assembly);

        /// <summary>The app's Spanish text under this key.</summary>
        public static string Text(string key) => texts.GetString(key, CultureInfo.GetCultureInfo("es-ES"));

        /// <summary>The text box inside the named entry control of a page.</summary>
        public static Entry EntryOf(Element page, string name) => Ui.All(page.FindByName<Element>(name)).OfType<Entry>().First();

        /// <summary>The side menu of the page that shows.</summary>
        public static MenuPage Menu() => (MenuPage)((MasterDetailPage)Application.Current.MainPage).Master;

        /// <summary>The menu entry that shows this text.</summary>
        public static StackLayout MenuEntry(string key) =>
            Ui.All(Menu()).OfType<StackLayout>().First(s => s.GestureRecognizers.Count > 0 && s.Children.OfType<Label>().Any(l => l.Text == Text(key)));
    }
}
