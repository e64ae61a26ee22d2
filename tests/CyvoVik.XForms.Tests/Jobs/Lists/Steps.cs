using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CyvoVik.XForms.Controls;
using CyvoVik.XForms.Data.Interfaces.User.Model;
using CyvoVik.XForms.Pages.Admin;
using CyvoVik.XForms.Pages.Browser;
using CyvoVik.XForms.Pages.Menu;
using Xamarin.Forms;
using static CyvoVik.XForms.Data.Services;

namespace CyvoVik.XForms.Tests.Jobs.Lists
{
    /// <summary>The steps the officer and list jobs share, done as a user does them.</summary>
    public class Steps
    {
        public const string PASSWORD = "Prueba1234";
        readonly AppHost app;
        readonly Ui ui;

        public Steps(AppHost app, Ui ui)
        {
            this.app = app;
            this.ui = ui;
        }

        /// <summary>A new registered user of their own, logged in, on the browser the app's start shows.</summary>
        public async Task<string> StartAsNewUser()
        {
            var email = $"listas-{Guid.NewGuid():N}@example.com";
            await RegisterService.SignInAsync(new RegisterModel { Nombre = "Prueba", Apellido = "Listas", Email = email, Password = PASSWORD });
            await app.StartOver(email, PASSWORD);
            return email;
        }

        /// <summary>The officer search (tab 2): the name typed and searched, the first row tapped.</summary>
        public AdminPage OpenOfficerCard(string name)
        {
            ui.WaitUntil(() => XForms.App.Current.Navigation.NavigationStack.LastOrDefault() is BrowserPage, "the browser never showed");
            var browser = ui.OnMain(() => (BrowserPage)XForms.App.Current.Navigation.NavigationStack.Last());
            ui.OnMain(() => browser.CurrentPage = browser.Children[1]);
            var search = ui.WaitForPage<AdministratorBrowsePage>();
            var entry = ui.OnMain(() => Ui.All(search).OfType<CustomEntry>().First());
            ui.Type(entry, name);
            ui.OnMain(() => entry.SendCompleted());
            // The rows of an earlier search stay until this one ends.
            ui.WaitUntil(() => !search.BindingContext.IsBusy, "the search never ended");
            TapRow(search.FindByName<ListViewWithEmptySupport>("Results").List, 0);
            return ui.WaitForPage<AdminPage>();
        }

        /// <summary>Taps a tab of a card's segmented control (Ficha, Informe).</summary>
        public void TapTab(Page card, string text) =>
            ui.Tap((View)Label(card, text).Parent);

        /// <summary>Taps a menu entry (Favoritos, Vigilancia) of the root page's menu.</summary>
        public void TapMenu(string text)
        {
            var menu = ui.OnMain(() => (MenuPage)((MasterDetailPage)Application.Current.MainPage).Master);
            ui.Tap((View)Label(menu, text).Parent);
        }

        public Label Label(Element root, string text) =>
            ui.OnMain(() => Ui.All(root).OfType<Label>().First(l => l.Text == text));

        /// <summary>The rows the list shows, once it shows at least this many.</summary>
        public List<T> Rows<T>(ListView list, int atLeast = 1)
        {
            ui.WaitUntil(() => list.ItemsSource?.Cast<object>().Count() >= atLeast, $"the list never showed {atLeast} rows");
            return ui.OnMain(() => list.ItemsSource.Cast<T>().ToList());
        }

        public void TapRow(ListView list, int index)
        {
            Rows<object>(list, index + 1);
            ui.OnMain(() => list.NotifyRowTapped(index, Cell(list, index)));
        }

        /// <summary>The user scrolls down to the row: it appears.</summary>
        public void ScrollTo(ListView list, int index) =>
            ui.OnMain(() => list.SendCellAppearing(Cell(list, index)));

        /// <summary>Picks an action of the row's context menu (a long press on Android).</summary>
        public void RowAction(ListView list, int index, string action) =>
            ui.OnMain(() => Cell(list, index).ContextActions.OfType<IMenuItemController>().First(a => ((MenuItem)a).Text == action).Activate());

        static Cell Cell(ListView list, int index) => list.TemplatedItems[index];

        /// <summary>NIFs of companies of the server's data, from the company search.</summary>
        public static async Task<List<string>> CompanyNifs(int count)
        {
            var nifs = new List<string>();
            var page = await CompanyBrowseService.SearchAsync("s", null, 0);
            while (true)
            {
                nifs.AddRange(page.Listado.Empresas.Select(e => e.NIF));
                if (nifs.Count >= count || page.Listado.Paginacion.Posteriores == 0)
                    return nifs.Take(count).ToList();
                page = await CompanyBrowseService.SearchAsync("s", null, 0, page.Listado.Paginacion.Posteriores);
            }
        }
    }
}
