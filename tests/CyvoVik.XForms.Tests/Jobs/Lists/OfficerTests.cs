/*
 * Runs officer scenarios through the real app: each test starts the app as a new, registered or
 * guest user, opens an officer's card through Steps.OpenOfficerCard, then works the card's tabs,
 * popups and toolbar through Ui and checks the pages and the server's services. The AppHost comes
 * from the "App" collection, and every test builds its own Ui and Steps around it. A start must
 * come before OpenOfficerCard, which waits for the browser page that the start shows.
 */
using System.Linq;
using System.Threading.Tasks;
using CyvoVik.XForms.Controls;
using CyvoVik.XForms.Controls.Admin;
using CyvoVik.XForms.Data.Exceptions;
using CyvoVik.XForms.Data.Interfaces.Payment;
using CyvoVik.XForms.Data.Interfaces.Payment.Model;
using CyvoVik.XForms.Data.Interfaces.Surveillance;
using CyvoVik.XForms.Pages.Admin;
using CyvoVik.XForms.Pages.Company;
using CyvoVik.XForms.Pages.Login;
using CyvoVik.XForms.Pages.Payment;
using CyvoVik.XForms.Pages.Welcome;
using CyvoVik.XForms.Popups;
using CyvoVik.XForms.ViewModels.Admin;
using CyvoVik.XForms.ViewModels.Surveillance;
using Xamarin.Forms;
using Xunit;
using static CyvoVik.XForms.Data.Services;

namespace CyvoVik.XForms.Tests.Jobs.Lists
{
    /// <summary>An officer's card, their report, watching them.</summary>
    [Collection("App")]
    public class OfficerTests
    {
        /// <summary>
        /// The title the officer's card shows, the key of the report bought below, and the second
        /// entry the watch list returns.
        /// </summary>
        const string OFFICER = "NAVARRO PRIETO ELENA";
        readonly AppHost app;
        readonly Ui ui;
        readonly Steps steps;

        /// <summary>
        /// xUnit hands in the AppHost of the "App" collection; Ui and Steps only wrap it, so the
        /// app's state is all that outlives a test.
        /// </summary>
        public OfficerTests(AppHost app)
        {
            this.app = app;
            ui = new Ui(app);
            steps = new Steps(app, ui);
        }

        [Fact]
        public async Task AnOfficerFoundByNameOpensOnTheirCard()
        {
            await steps.StartAsNewUser();

            // The first row of the search for "navarro" must be this officer, or the title check
            // below fails.
            var card = steps.OpenOfficerCard("navarro");

            Assert.Equal(OFFICER, ui.OnMain(() => card.Title));
            var texts = ui.OnMain(() => Ui.All(card).OfType<Label>().Select(l => l.Text).ToList());
            Assert.Contains("Cargos vigentes", texts);
            Assert.Contains("HORNOS ORTEGA SL", texts);
        }

        [Fact]
        public async Task AGuestWhoLogsInForTheReportIsOfferedItsPurchase()
        {
            // A new Guid in each run, so registering never meets the user of an earlier run.
            var email = $"informe-{System.Guid.NewGuid():N}@example.com";
            await RegisterService.SignInAsync(new Data.Interfaces.User.Model.RegisterModel { Nombre = "Prueba", Apellido = "Informe", Email = email, Password = Steps.PASSWORD });
            // The cast holds only when a start without credentials lands on the welcome page; the
            // user stays a guest until the login below.
            var welcome = (WelcomePage)await app.StartOver();
            ui.Tap(welcome.FindByName<GenericButton>("ContinueAsGuestButton"));
            var card = steps.OpenOfficerCard("navarro");

            steps.TapTab(card, "Informe");
            // A guest tapping the report tab gets an OkDialog, and its single button leads to the
            // login page.
            var prompt = ui.WaitForPopup<OkDialog>();
            ui.Tap(ui.OnMain(() => Ui.All(prompt).OfType<Button>().Single()));
            var login = ui.WaitForPage<LoginPage>();
            // The text goes to the Entry inside each CustomEntryControl; Single fails if there is
            // none or more than one.
            ui.Type(ui.OnMain(() => Ui.All(login.FindByName<CustomEntryControl>("userNameEntry")).OfType<Entry>().Single()), email);
            ui.Type(ui.OnMain(() => Ui.All(login.FindByName<CustomEntryControl>("passwordEntry")).OfType<Entry>().Single()), Steps.PASSWORD);
            ui.Tap(login.FindByName<Button>("LoginButton"));

            // The purchase itself is the purchase flow's job: the user goes back from its page.
            var purchase = ui.WaitForPage<PurchaseItemPage>();
            steps.Label(purchase, "Compra directa");
            ui.OnMain(() => purchase.Navigation.PopAsync());
            // Going back must land on the same card instance, not on a new card.
            Assert.Same(card, ui.WaitForPage<AdminPage>());
            // The wrapper's first child is the tab switch; "CardId" as its value means the card
            // tab is selected again.
            ui.WaitUntil(() => ((SwapPageControl)card.FindByName<StackLayout>("segmentedControlWrapper").Children[0]).SelectedValue == "CardId",
                "the card tab never came back");
        }

        [Fact]
        public async Task AReportBoughtListsThePositionsAndOpensTheirCompanies()
        {
            await steps.StartAsNewUser();
            // A card payment for this officer's report, marked paid through the host, so the
            // report tab lists positions instead of offering a purchase.
            var payment = await PaymentService.GetPaymentReference(
                new PurchaseItem { Key = OFFICER, PurchaseType = PurchaseType.Administrator, ContractType = "UNIDAD" }, PaymentMethod.Card);
            await app.MarkPaid(payment.ReferenciaPago.IdPago);
            var card = steps.OpenOfficerCard("navarro");

            steps.TapTab(card, "Informe");
            PositionListItemTemplate[] positions = null;
            // Waits for exactly 7 rows; the last row's binding context gives the company checked
            // next.
            ui.WaitUntil(() => (positions = Ui.All(card).OfType<PositionListItemTemplate>().ToArray()).Length == 7, "the report never listed the 7 positions");
            var former = ui.OnMain(() => (AdminReportViewModel.PositionDetail)positions.Last().BindingContext);
            Assert.Equal("SOFTWARE MALAGA VALLEY SL", former.CompanyName);
            // Tapping that row must open the company's card under the same name.
            ui.Tap(positions.Last());

            var company = ui.WaitForPage<CompanyMasterPage>();
            Assert.Equal(former.CompanyName, ui.OnMain(() => company.Title));
        }

        /// <summary>A registered user keeps the card's header after seeing the report tab, and the report teaser opens that officer's report offer.</summary>
        [Fact]
        public async Task TheCardKeepsItsHeaderAndItsReportTeaserOffersTheOfficersReport()
        {
            await app.StartOver(Users.ANA, Users.ANA_PASSWORD);
            var card = steps.OpenOfficerCard("ortega ruiz carmen");
            // The teaser label must show both before and after going to the report tab and back.
            Jobs.Company.Card.Label(ui, card, "Hazte cliente para ver más información");

            steps.TapTab(card, "Informe");
            var offer = ui.WaitForPage<PurchaseItemPage>();
            ui.OnMain(() => offer.Navigation.PopAsync());
            ui.WaitUntil(() => ((SwapPageControl)card.FindByName<StackLayout>("segmentedControlWrapper").Children[0]).SelectedValue == "CardId", "the card tab never came back");
            Jobs.Company.Card.Label(ui, card, "Hazte cliente para ver más información");

            // TapOn climbs from the label to the first view that has a tap recognizer.
            Jobs.Company.Card.TapOn(ui, Jobs.Company.Card.Label(ui, card, "1. Disponible en el informe"));
            Jobs.Company.Card.Accept(ui, "Este dato forma parte del informe completo.");
            var purchase = ui.WaitForPage<PurchaseItemPage>();
            // Reversed, the stack starts with the purchase page, so skipping one gives the page it
            // was opened over: a report page that must not be the card.
            var report = ui.OnMain(() => purchase.Navigation.NavigationStack.Reverse().Skip(1).First());
            Assert.NotSame(card, report);
            Assert.Equal("ORTEGA RUIZ CARMEN", ui.OnMain(() => report.Title));
        }

        /// <summary>A link to a report that names no officer, as a teaser without a key hands on, opens the shown card's own report tab.</summary>
        [Fact]
        public async Task ALinkWithoutANameSwitchesTheShownCardsTab()
        {
            await app.StartOver(Users.ANA, Users.ANA_PASSWORD);
            var card = steps.OpenOfficerCard("ortega ruiz carmen");
            // A browse result with an empty name, so the link it carries names no officer.
            var thisOfficer = new ViewModels.Browser.AdministratorBrowseResultViewModel(new Data.Interfaces.Browser.AdministratorBrowse.Model.AdministratorListItem { Nombre = "" }, "");

            // The link is followed and awaited on the main thread, as a tap on it would be.
            await ui.OnMain(() => Utils.Enum.Linker.FollowLink(Data.Interfaces.Common.Model.Lint.TO_INF_ADM, thisOfficer));

            var offer = ui.WaitForPage<PurchaseItemPage>();
            // With no name, the link switches the shown card's tab instead of opening a new page,
            // so the card sits right under the offer.
            Assert.Same(card, ui.OnMain(() => offer.Navigation.NavigationStack.Reverse().Skip(1).First()));
            ui.OnMain(() => offer.Navigation.PopAsync());
            ui.WaitUntil(() => ((SwapPageControl)card.FindByName<StackLayout>("segmentedControlWrapper").Children[0]).SelectedValue == "CardId", "the card tab never came back");
        }

        /// <summary>A customer watches two officers and unwatches them from their cards' toolbar; each next card shows its officer as he was left.</summary>
        [Fact]
        public async Task ACustomerWatchesAndUnwatchesTwoOfficersFromTheirCards()
        {
            await app.StartOver(Users.CARLOS, Users.CARLOS_PASSWORD);
            // Opens the card, checks that the toolbar switch shows the opposite state, activates
            // it as a tap would, waits for the view model to agree, then goes back so that the
            // next OpenOfficerCard finds the browser.
            void Watch(string name, bool watch)
            {
                var card = steps.OpenOfficerCard(name);
                var item = ui.OnMain(() => (ImageSwitchToolbarItem)card.ToolbarItems.Single());
                Assert.Equal(!watch, ui.OnMain(() => item.Checked));
                ui.OnMain(() => ((IMenuItemController)item).Activate());
                ui.WaitUntil(() => card.BindingContext.IsInSurveillance == watch, $"{name} was never (un)watched");
                ui.OnMain(() => card.Navigation.PopAsync());
            }

            Watch("beltran marco jose", true);
            Watch("navarro", true);
            // The service lists the watched officers in the order they were added; here the NIF
            // field holds the officer's name.
            var watched = (await SurveillanceService.LoadAsync(SurveillanceTypeEnum.Administrator)).Lista_Entidades.Entidad.Select(e => e.NIF);
            Assert.Equal(new[] { "BELTRAN MARCO JOSE", OFFICER }, watched);
            // The list view model is built and loaded on the main thread; its rows must name the
            // same officers in the same order.
            var list = ui.OnMain(() => new AdministratorSurveillanceViewModel());
            ui.OnMain(() => list.Load(SurveillanceTypeEnum.Administrator));
            ui.WaitUntil(() => list.SearchResults.Select(r => r.Name).SequenceEqual(watched), "the watch list never named the two officers");
            Watch("beltran marco jose", false);
            Watch("navarro", false);
            // Once both are unwatched, loading the list throws ListEmptyException instead of
            // returning no entries.
            await Assert.ThrowsAsync<ListEmptyException>(() => SurveillanceService.LoadAsync(SurveillanceTypeEnum.Administrator));
        }
    }
}
