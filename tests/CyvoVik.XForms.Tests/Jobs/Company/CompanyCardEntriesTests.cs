/*
 * Checks that every route to a company card opens the card for the expected NIF. The routes are a
 * search row, a search with a single match, a map pin and the map's list, favourites, the watch
 * list, an officer's card and an officer's paid report. One theory switches on the entry name to
 * reach the card, and every case then meets at Card.Shows, which must show the NIF among the
 * card's Editor texts. The favourites and watch-list cases add their item through the services
 * beforehand and delete it afterwards. The report case pays through the payment service and
 * app.MarkPaid first. A second test checks that a card which fails to load leaves the card already
 * open on screen.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CyvoVik.XForms.Controls;
using CyvoVik.XForms.Controls.InfoBlocks;
using CyvoVik.XForms.Data;
using CyvoVik.XForms.Data.Interfaces.Common.Model;
using CyvoVik.XForms.Data.Interfaces.Company;
using CyvoVik.XForms.Data.Interfaces.Payment;
using CyvoVik.XForms.Data.Interfaces.Payment.Model;
using CyvoVik.XForms.Data.Interfaces.Surveillance;
using CyvoVik.XForms.Pages.Admin;
using CyvoVik.XForms.Pages.Bookmark;
using CyvoVik.XForms.Pages.Browser;
using CyvoVik.XForms.Pages.Company;
using CyvoVik.XForms.Pages.Surveillance;
using Xamarin.Forms;
using static CyvoVik.XForms.Tests.Users;
using Xunit;

namespace CyvoVik.XForms.Tests.Jobs.Company
{
    /// <summary>A company's card, from every place that leads to it.</summary>
    [Collection("App")]
    public class CompanyCardEntriesTests
    {
        readonly AppHost app;
        readonly Ui ui;

        public CompanyCardEntriesTests(AppHost app)
        {
            this.app = app;
            ui = new Ui(app);
        }

        [Theory]
        [InlineData("search row", "B18274787")]
        [InlineData("single match", Card.HORNOS)]
        [InlineData("map", Card.HORNOS)]
        [InlineData("map list", "26172835P")]
        [InlineData("favourites", "B15516529")]
        [InlineData("watch list", "A14137392")]
        [InlineData("officer card", "A43099126")]
        [InlineData("officer report", "B27928696")]
        public async Task EveryEntryOpensTheCompanyCard(string entry, string nif)
        {
            var start = await app.StartOver(ANA, ANA_PASSWORD);
            // The page StartOver returns sits inside BrowserPage, whose tabs the helpers search by
            // type.
            var browser = ui.OnMain(() => (BrowserPage)start.Parent);
            switch (entry)
            {
                case "search row":
                case "single match":
                    // "castellana" gives a list of rows to tap, while "hornos" has a single match
                    // that must open its card with no tap.
                    Search(browser, entry == "search row" ? "castellana" : "hornos");
                    if (entry == "search row")
                    {
                        var rows = ui.OnMain(() => Tab<CompanyBrowsePage>(browser).FindByName<ListViewWithEmptySupport>("Results").List);
                        // Waits for rows and for the tab's view model to stop being busy, so row 0
                        // belongs to the finished search.
                        ui.WaitUntil(() => rows.ItemsSource?.Cast<object>().Any() == true && !Tab<CompanyBrowsePage>(browser).BindingContext.IsBusy, "no rows");
                        ui.OnMain(() => rows.NotifyRowTapped(0, null));
                    }
                    break;
                case "map":
                case "map list":
                    var map = Map(browser, "Madrid");
                    if (entry == "map")
                    {
                        // A tap on the pin's marker, then on the callout's detail.
                        var results = map.FindByName<MapPage>("ResultMap");
                        // The pin is picked by NIF and its marker click fired; the tap then lands
                        // on the content inside the callout's Frame.
                        ui.OnMain(() => results.FindByName<ExtendedMap>("SearchResultsMap").CustomPins.Single(p => p.NIF == nif).Pin.SendMarkerClick());
                        Card.TapOn(ui, ui.OnMain(() => ((Frame)results.FindByName<SimpleCallOut>("CallOutView").Content).Content));
                    }
                    else
                    {
                        Card.TapOn(ui, Card.Label(ui, map, "Lista"));
                        var list = ui.OnMain(() => map.FindByName<LocationResultPage>("ResultList").FindByName<ListView>("SearchResultsList"));
                        // Setting SelectedItem selects the row whose NIF matches, as a tap on that
                        // row would.
                        ui.OnMain(() => list.SelectedItem = list.ItemsSource.Cast<XForms.ViewModels.Browser.LocationBrowserResultViewModel>().Single(r => r.NIF == nif));
                    }
                    break;
                case "favourites":
                    // Adding the bookmark through the service gives the favourites page the one
                    // row SelectOnlyRow needs; it is deleted once the card is open.
                    await Services.BookmarkService.AddCompanyBookmark(new CompanyListItem { NIF = nif });
                    ui.OnMain(() => XForms.App.Current.GoToBookMarks());
                    SelectOnlyRow(ui.WaitForPage<BookmarkPage>());
                    await Services.BookmarkService.DeleteCompanyBookmark(nif);
                    break;
                case "watch list":
                    await Services.SurveillanceService.AddAsync(nif, SurveillanceTypeEnum.Company);
                    ui.OnMain(() => XForms.App.Current.GoToSurveillance());
                    SelectOnlyRow(ui.WaitForPage<CompanySurveillancePage>());
                    await Services.SurveillanceService.DeleteAsync(nif, SurveillanceTypeEnum.Company);
                    break;
                case "officer card":
                    var card = Card.Open(app, ui, Card.HORNOS);
                    Card.TapOn(ui, Card.Label(ui, card, "ORTEGA RUIZ MANUEL"));
                    var officer = ui.WaitForPage<AdminPage>();
                    Card.TapOn(ui, Card.Label(ui, officer, "ACEROS DEL NERVION SA"));
                    break;
                case "officer report":
                    var payment = await Services.PaymentService.GetPaymentReference(new PurchaseItem
                    {
                        Key = "GOMEZ SILVA RAUL", PurchaseType = PurchaseType.Administrator, ContractType = "UNIDAD", Lint = Lint.TO_TPV
                    }, PaymentMethod.Card);
                    // The officer report is bought by reference and marked paid before the card
                    // opens, so its Informe tab lists companies that can be tapped.
                    await app.MarkPaid(payment.ReferenciaPago.IdPago);
                    Card.TapOn(ui, Card.Label(ui, Card.Open(app, ui, "A37582608"), "GOMEZ SILVA RAUL"));
                    var admin = ui.WaitForPage<AdminPage>();
                    Card.TapTab(ui, admin, "Informe");
                    Card.TapOn(ui, Card.Label(ui, admin, "NARANJAS DE LA RIBERA SL"));
                    break;
            }

            // Card.Shows is given the expected NIF, and that NIF must also be the text of one of
            // the card's Editors.
            var shown = Card.Shows(app, ui, nif);
            Assert.Contains(ui.OnMain(() => Ui.All(shown).OfType<Editor>().Select(e => e.Text).ToList()), t => t == nif);
        }

        [Fact]
        public async Task ACardThatFailsToLoadShowsAnErrorAndNoPage()
        {
            await app.StartOver(ANA, ANA_PASSWORD);
            var card = Card.Open(app, ui, Card.HORNOS);

            // This NIF's card is expected to fail to load; after its error is accepted, the card
            // opened before must still be the screen shown.
            await ui.OnMain(() => XForms.App.Current.GoToCompany("B00000000"));

            Card.Accept(ui, "Error desconocido");
            // Assert.Same requires the earlier card instance itself, not a new page, to be what
            // MainPage shows.
            Assert.Same(card, ui.OnMain(() => Launcher.Screen.Shown(Application.Current.MainPage)));
        }

        /// <summary>Types in the search box of the companies tab and presses the keyboard's search key.</summary>
        void Search(BrowserPage browser, string text)
        {
            ui.OnMain(() =>
            {
                var box = Tab<CompanyBrowsePage>(browser).FindByName<CustomSearchBar>("customSearchBar");
                box.Text = text;
                box.SearchCommand(box, EventArgs.Empty);
            });
        }

        /// <summary>
        /// Reuses Purchase.Checkout.Map to open the map tab at an address.
        /// </summary>
        LocationTabbedPage Map(BrowserPage browser, string address) => Purchase.Checkout.Map(ui, browser, address);

        /// <summary>
        /// Single throws unless the browser has exactly one tab of type T.
        /// </summary>
        static T Tab<T>(BrowserPage browser) => browser.Children.OfType<T>().Single();

        void SelectOnlyRow(Page page)
        {
            var rows = ui.OnMain(() => page.FindByName<ListViewWithEmptySupport>("Results").List);
            // Exactly one row is required, so an extra item in the list fails the wait rather than
            // opening the wrong card.
            ui.WaitUntil(() => rows.ItemsSource?.Cast<object>().Count() == 1, "not one row");
            ui.OnMain(() => rows.SelectedItem = rows.ItemsSource.Cast<object>().Single());
        }
    }
}
