/*
 * Walks through what an open company card offers. This covers the report for guests and paying
 * users, favourites and surveillance from the options panel, sharing, saving the contact, the
 * phone, mail, web and address links, similar companies, and the teasers on restricted data. Cards
 * are opened with Card.Open and driven with Card.Label, Card.TapOn and Card.TapTab. Card.Accept is
 * given the message of each dialog that must appear. Effects that leave the app are checked
 * through a HostOutput opened around the tap, whose Text is searched for lines such as "[open]
 * ..." or "[share] ...". Reports that must already be paid are bought with Pay before the card
 * opens.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CyvoVik.XForms.Controls;
using CyvoVik.XForms.Controls.InfoBlocks;
using CyvoVik.XForms.Data;
using CyvoVik.XForms.Data.Interfaces.Common.Model;
using CyvoVik.XForms.Data.Interfaces.Payment;
using CyvoVik.XForms.Data.Interfaces.Payment.Model;
using CyvoVik.XForms.Pages.Browser;
using CyvoVik.XForms.Pages.Company;
using CyvoVik.XForms.Pages.Login;
using CyvoVik.XForms.Pages.Payment;
using CyvoVik.XForms.Pages.Utils;
using CyvoVik.XForms.Popups;
using CyvoVik.XForms.ViewModels.Browser;
using Xamarin.Forms;
using static CyvoVik.XForms.Tests.Users;
using Xunit;

namespace CyvoVik.XForms.Tests.Jobs.Company
{
    /// <summary>What a company's card offers, from the app's start against the API stand-in.</summary>
    [Collection("App")]
    public class CompanyCardJobsTests
    {
        readonly AppHost app;
        readonly Ui ui;

        public CompanyCardJobsTests(AppHost app)
        {
            this.app = app;
            ui = new Ui(app);
        }

        [Fact]
        public async Task AGuestAskingForTheReportLogsInAndReturnsToItsPurchaseOption()
        {
            await app.StartOver();
            var card = Card.Open(app, ui, Card.HORNOS);

            // A guest asking for the report must first log in; the credentials go into the single
            // Entry found inside each named login view.
            Card.TapTab(ui, card, "Informe");
            Card.Accept(ui, "Tienes que iniciar sesión para continuar");
            var login = ui.WaitForPage<LoginPage>();
            ui.Type(ui.OnMain(() => Ui.All(login.FindByName<View>("userNameEntry")).OfType<Entry>().Single()), ANA);
            ui.Type(ui.OnMain(() => Ui.All(login.FindByName<View>("passwordEntry")).OfType<Entry>().Single()), ANA_PASSWORD);
            ui.Tap(ui.OnMain(() => login.FindByName<Button>("LoginButton")));

            // Back on the card, the report asks the server how it may be had: Ana has not paid it,
            // so the purchase page opens (paying itself is the purchase flow's job).
            var purchase = ui.WaitForPage<PurchaseItemPage>();
            // The purchase page is recognised by its "Hazte cliente" label, and popping it must
            // reveal the same card instance.
            Assert.Contains(ui.OnMain(() => Ui.All(purchase).OfType<Label>().Select(l => l.Text).ToList()), t => t == "Hazte cliente");
            ui.OnMain(() => purchase.Navigation.PopAsync());
            Assert.Same(card, Card.Shows(app, ui, Card.HORNOS));
        }

        [Fact]
        public async Task APaidReportIsEmailedAndItsPdfDownloaded()
        {
            await app.StartOver(CARLOS, CARLOS_PASSWORD);
            // Pay runs after the login and before the card opens, so the card loads with the
            // report already paid.
            await Pay(Card.PAID);
            var card = Card.Open(app, ui, Card.PAID);

            Card.TapTab(ui, card, "Informe");
            // The label lookup is not used further; it confirms that the paid report's contents
            // are on the tab before its buttons are tapped.
            Card.Label(ui, card, "Cuentas anuales");
            ui.Tap(ui.OnMain(() => Ui.All(card).OfType<Button>().Single(b => b.Text == "Recibir por email")));
            // Mailing the report brings two dialogs in turn, each accepted by its own message.
            Card.Accept(ui, "Te hemos enviado el informe a " + CARLOS);
            Card.Accept(ui, "El informe se ha enviado a tu email");
            ui.Tap(ui.OnMain(() => Ui.All(card).OfType<Button>().Single(b => b.Text == "Descargar informe")));
            Card.Accept(ui, "El informe se ha descargado");

            // The download must land in app.DownloadFolder named after the NIF with ".pdf", and
            // its text must begin with the "%PDF" marker every PDF file starts with.
            var pdf = Path.Combine(app.DownloadFolder, Card.PAID + ".pdf");
            Assert.StartsWith("%PDF", File.ReadAllText(pdf));
        }

        async Task Pay(string nif)
        {
            // A company report with contract type "UNIDAD", paid by card; only the reference's
            // IdPago is needed to mark it paid.
            var item = new PurchaseItem { Key = nif, PurchaseType = PurchaseType.Company, ContractType = "UNIDAD", Lint = Lint.TO_TPV };
            var payment = (await Services.PaymentService.GetPaymentReference(item, PaymentMethod.Card)).ReferenciaPago;
            await app.MarkPaid(payment.IdPago);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public async Task TheOptionsPanelAddsTheCompanyToFavouritesAndRemovesItWithAToast(bool sessionDropped)
        {
            await app.StartOver(ANA, ANA_PASSWORD);
            var card = Card.Open(app, ui, Card.HORNOS);
            // A session the server dropped is renewed, and the add (a PUT) is sent again as a PUT.
            if (sessionDropped)
                await app.Expire(Statics.UserInfo.SessionIdentifier);
            // The switch is tapped through its inner "container" view. Each state is checked three
            // ways: the card's toolbar toggle, the switch itself, and after adding, the server's
            // bookmark list.
            var favourites = ui.OnMain(() => ((CompanyOptionsView)card.SlideMenu).FindByName<ImageSwitchControl>("favouritesButton"));

            ui.Tap(ui.OnMain(() => favourites.FindByName<View>("container")));
            Card.Accept(ui, "Añadida a favoritos");
            Assert.True(card.FavouritesToolbar.Checked);
            Assert.True(favourites.IsChecked);
            Assert.Contains(Card.HORNOS, (await Services.BookmarkService.LoadAsync()).Lista_Entidades.Entidad.Select(e => e.NIF));

            // A second tap on the same switch removes the company again, with its own toast text.
            ui.Tap(ui.OnMain(() => favourites.FindByName<View>("container")));
            Card.Accept(ui, "Quitada de favoritos");
            Assert.False(card.FavouritesToolbar.Checked);
            Assert.False(favourites.IsChecked);
        }

        [Fact]
        public async Task TheOptionsPanelPutsTheCompanyUnderSurveillanceAndTakesItOff()
        {
            await app.StartOver(ANA, ANA_PASSWORD);
            var card = Card.Open(app, ui, Card.HORNOS);
            // The options panel is the card's SlideMenu, cast to CompanyOptionsView to reach its
            // named buttons.
            var options = (CompanyOptionsView)card.SlideMenu;

            ui.Tap(ui.OnMain(() => options.FindByName<ImageSwitchControl>("surveillanceButton").FindByName<View>("container")));
            Card.Accept(ui, "Añadida a vigilancia");
            Assert.True(card.SurveillanceToolbar.Checked);

            ui.Tap(ui.OnMain(() => options.FindByName<ImageSwitchControl>("surveillanceButton").FindByName<View>("container")));
            Card.Accept(ui, "Quitada de vigilancia");
            Assert.False(card.SurveillanceToolbar.Checked);
        }

        [Fact]
        public async Task SharingTheCompanyHandsTheHostItsLink()
        {
            await app.StartOver();
            var card = Card.Open(app, ui, Card.HORNOS);

            // The host output is opened right before the tap, so its Text reflects what that tap
            // sent out.
            using var host = new HostOutput();
            ui.Tap(ui.OnMain(() => ((CompanyOptionsView)card.SlideMenu).FindByName<View>("shareButton")));

            // The shared text is the company name, a colon and the public link built from the NIF.
            Assert.Contains($"[share] {Card.HORNOS_NAME}: https://www.cyvovik.com/nif/{Card.HORNOS}", host.Text);
        }

        [Fact]
        public async Task TheCompanyContactGoesToTheAddressBook()
        {
            await app.StartOver(ANA, ANA_PASSWORD);
            var card = Card.Open(app, ui, Card.HORNOS);
            var addressBook = ui.OnMain(() => ((CompanyOptionsView)card.SlideMenu).FindByName<View>("addressBookButton"));
            // The address-book button must be visible for this logged-in user before it is tapped.
            Assert.True(addressBook.IsVisible);

            using var host = new HostOutput();
            ui.Tap(addressBook);

            // The insert can arrive after the tap returns, hence the wait before the name, phone
            // and e-mail in the intent are checked.
            ui.WaitUntil(() => host.Text.Contains("act=android.intent.action.INSERT"), "no contact was inserted");
            Assert.Contains($"name={Card.HORNOS_NAME}", host.Text);
            Assert.Contains("phone=928100000", host.Text);
            Assert.Contains("email=info@hornosortega.example.com", host.Text);
        }

        [Fact]
        public async Task PhoneMailAndWebOpenOnTheHostAndOtherReportsOnTheWebPage()
        {
            await app.StartOver(CARLOS, CARLOS_PASSWORD);
            await Pay(Card.PAID);
            var card = Card.Open(app, ui, Card.PAID);

            // A block-scoped host covers only the three contact taps, so the web page check below
            // does not read from it.
            using (var host = new HostOutput())
            {
                Card.TapOn(ui, Card.Label(ui, card, "939385084"));
                Card.TapOn(ui, Card.Label(ui, card, "info@gestoriasardinero.example.com"));
                Card.TapOn(ui, Card.Label(ui, card, "www.gestoriasardinero.example.com"));
                Assert.Contains("[open] tel:939385084", host.Text);
                Assert.Contains("[open] mailto:info@gestoriasardinero.example.com", host.Text);
                Assert.Contains("[open] http://www.gestoriasardinero.example.com", host.Text);
            }

            Card.TapTab(ui, card, "Informe");
            Card.TapOn(ui, Card.Label(ui, card, "Consulta otros informes en la web"));
            var web = ui.WaitForPage<WebPage>();
            // The other-reports link must open inside the app's WebPage, on a URL ending in the
            // NIF, rather than on the host.
            Assert.Equal("https://www.company-reports.example/servlet/app/prod/ETIQUETA_EMPRESA/nif/" + Card.PAID,
                ui.OnMain(() => ((UrlWebViewSource)web.FindByName<WebView>("webView").Source).Url));
            // Going back from the web page must return to the same card instance.
            ui.OnMain(() => web.GoBack());
            Assert.Same(card, Card.Shows(app, ui, Card.PAID));
        }

        [Fact]
        public async Task SimilarCompaniesAreListedAndAPickOpensIt()
        {
            await app.StartOver();
            var card = Card.Open(app, ui, "A33445214");

            ui.Tap(ui.OnMain(() => ((CompanyOptionsView)card.SlideMenu).FindByName<View>("searchButton")));

            // The similar-companies dialog lists rows in the order checked below; selecting the
            // second row must open that company's card.
            var twins = ui.WaitForPopup<TwinsDialog>();
            var list = ui.OnMain(() => twins.FindByName<ListView>("TwinsList"));
            var rows = ui.OnMain(() => list.ItemsSource.Cast<LocationBrowserResultViewModel>().ToList());
            Assert.Equal(new[] { "ACEITUNAS GUADALQUIVIR SA", "CONSERVAS ATLANTICAS SL" }, rows.Select(r => r.Nombre));
            ui.OnMain(() => list.SelectedItem = rows[1]);
            Card.Shows(app, ui, "B47236518");
        }

        [Fact]
        public async Task TheAddressOpensOnAMapAndBackOrAsARoute()
        {
            await app.StartOver();
            var card = Card.Open(app, ui, Card.HORNOS);

            Card.TapOn(ui, Card.Label(ui, card, "Calle de Atocha 45, 28012 Madrid"));
            var choice = ui.WaitForPopup<MapSelectorDialog>();
            // MapSelectorDialog offers MapButton for the in-app map and, further down, RouteButton
            // for a route opened on the host.
            ui.Tap(ui.OnMain(() => choice.FindByName<Button>("MapButton")));
            var map = ui.WaitForPage<LocationTabbedPage>();
            var pins = ui.OnMain(() => map.FindByName<MapPage>("ResultMap").FindByName<ExtendedMap>("SearchResultsMap"));
            // CustomPins may still be null or empty, and both keep the condition false; more than
            // one pin would make SingleOrDefault throw.
            ui.WaitUntil(() => pins.CustomPins?.SingleOrDefault()?.NIF == Card.HORNOS, "the company's pin never showed");
            // The Android back button, sent through MainPage, must close the map and leave the
            // same card showing.
            ui.OnMain(() => Application.Current.MainPage.SendBackButtonPressed());
            Assert.Same(card, Card.Shows(app, ui, Card.HORNOS));

            using var host = new HostOutput();
            Card.TapOn(ui, Card.Label(ui, card, "Calle de Atocha 45, 28012 Madrid"));
            choice = ui.WaitForPopup<MapSelectorDialog>();
            ui.Tap(ui.OnMain(() => choice.FindByName<Button>("RouteButton")));
            // The route goes to the host as a maps URL whose destination is the address's
            // coordinates.
            ui.WaitUntil(() => host.Text.Contains("[open] http://maps.google.com/maps?daddr=@40.4115,-3.699"), "no route was opened");
        }

        [Fact]
        public async Task RestrictedTeasersAskAGuestToLogInAndAUserToBuyTheReport()
        {
            await app.StartOver();
            var card = Card.Open(app, ui, Card.HORNOS);
            // As a guest, tapping a teaser explains that an account is needed and then opens
            // LoginPage.
            Card.TapOn(ui, Card.Label(ui, card, "Regístrate gratis para verlo"));
            Card.Accept(ui, "Inicia sesión o crea una cuenta gratuita para ver este dato.");
            ui.WaitForPage<LoginPage>();

            // Starting over with credentials replaces the guest run, so the card is opened again,
            // and its teaser now points to the purchase page.
            await app.StartOver(ANA, ANA_PASSWORD);
            card = Card.Open(app, ui, Card.HORNOS);
            Card.TapOn(ui, Card.Label(ui, card, "Disponible en el informe"));
            Card.Accept(ui, "Este dato forma parte del informe completo.");
            var purchase = ui.WaitForPage<PurchaseItemPage>();
            ui.OnMain(() => purchase.Navigation.PopAsync());
            Assert.Same(card, Card.Shows(app, ui, Card.HORNOS));
        }
    }
}
