/*
 * Runs purchases end to end in the app: a company report, an officer report and a micro-database,
 * plus a payment that is never marked paid. Each goes from a card or map to a PurchaseItemPage
 * option, then through any customer data pages to CardCustomerPaymentPage and the gateway page.
 * The test reads the payment id from the gateway with Checkout.PaymentId and marks it paid with
 * AppHost.MarkPaid before accepting. It then checks that the page that asked for the purchase is
 * the same instance again and now shows the bought content.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using CyvoVik.XForms.Controls;
using CyvoVik.XForms.Pages.Admin;
using CyvoVik.XForms.Pages.Browser;
using CyvoVik.XForms.Pages.MicroDB;
using CyvoVik.XForms.Pages.Payment;
using CyvoVik.XForms.Tests.Jobs.Company;
using CyvoVik.XForms.ViewModels.Payment;
using Xamarin.Forms;
using static CyvoVik.XForms.Tests.Users;
using Xunit;

namespace CyvoVik.XForms.Tests.Jobs.Purchase
{
    /// <summary>
    /// Paying for a company report, an officer report or a micro-database, from
    /// the app's start against the API stand-in, whose billing leaves every payment unpaid until
    /// the test marks it paid.
    /// </summary>
    [Collection("App")]
    public class PurchaseJobsTests
    {
        readonly AppHost app;
        readonly Ui ui;

        public PurchaseJobsTests(AppHost app)
        {
            this.app = app;
            ui = new Ui(app);
        }

        [Fact]
        public async Task ARegisteredUserBecomesACustomerAndAPaymentMarkedPaidUnlocksTheCompanyReport()
        {
            // A new user is not yet a customer, so the purchase page's "Hazte cliente" option
            // leads into the personal and billing data pages.
            var user = await Checkout.NewUser();
            await app.StartOver(user.Email, user.Password);
            var card = Card.Open(app, ui, "B61027819");
            Card.TapTab(ui, card, "Informe");

            Checkout.Choose(ui, ui.WaitForPage<PurchaseItemPage>(), "Hazte cliente");
            var personal = ui.WaitForPage<RegisteredCustomerPersonalDataPage>();
            var form = ui.OnMain(() => Ui.All(personal).OfType<PersonalDataView>().Single());
            Checkout.Type(ui, form, "telefonoEntry", "611222333");
            Checkout.Type(ui, form, "nifEntry", "B54132162");
            Checkout.Press(ui, personal, "Siguiente");

            // The NIF's card fills the billing data, province and country included.
            var billing = ui.WaitForPage<RegisteredCustomerBillingDataPage>();
            var data = billing.BindingContext;
            // Filling the billing data from the typed NIF happens after the page appears, so the
            // company, province code and country code are awaited together.
            ui.WaitUntil(() => data.Empresa == "CALZADOS ELDA SL" && data.SelectedProvince?.Codigo == "03" && data.SelectedCountry?.Codigo == "ES",
                "the billing data were not filled in from the NIF's card");
            // The billing page's only CheckBox is switched on before moving on.
            ui.OnMain(() => Ui.All(billing).OfType<Controls.CheckBox>().Single().IsToggled = true);
            Checkout.Press(ui, billing, "Siguiente");

            var payment = ui.WaitForPage<CardCustomerPaymentPage>();
            // The domiciliation button shows for this new customer. In the direct purchase by an
            // existing customer, it is asserted hidden.
            Assert.True(ui.OnMain(() => Checkout.Shows(payment, "domicBtn")));
            Checkout.PayWith(ui, payment, "creditCardBtn");
            var gateway = Checkout.Gateway(ui);
            await app.MarkPaid(Checkout.PaymentId(gateway));
            Checkout.Tap(ui, gateway, "Aceptar");

            Assert.Same(card, Card.Shows(app, ui, "B61027819"));
            Card.Label(ui, card, "Cuentas anuales");
            // A fresh login after the purchase reports TIPO_USUARIO as "0".
            Assert.Equal("0", (await Data.Services.UserService.LoginAsync(user.Email, user.Password)).SessionData.TIPO_USUARIO);
        }

        [Fact]
        public async Task ACustomerPaysAnOfficerReportWithPayPalAndTheReportOpens()
        {
            await app.StartOver(CARLOS, CARLOS_PASSWORD);
            // The officer's card is reached by tapping their name on a company card, and the
            // report tab then leads to the purchase page.
            Card.TapOn(ui, Card.Label(ui, Card.Open(app, ui, "B15516529"), "VILA CASAS ORIOL"));
            var officer = ui.WaitForPage<AdminPage>();
            Card.TapTab(ui, officer, "Informe");

            Checkout.Choose(ui, ui.WaitForPage<PurchaseItemPage>(), "Compra directa");
            var payment = ui.WaitForPage<CardCustomerPaymentPage>();
            Assert.False(ui.OnMain(() => Checkout.Shows(payment, "domicBtn")));
            Checkout.PayWith(ui, payment, "paypalBtn");
            var gateway = Checkout.Gateway(ui);
            await app.MarkPaid(Checkout.PaymentId(gateway));
            Checkout.Tap(ui, gateway, "Aceptar");

            // The paid report opens on the same AdminPage instance, which now lists a company
            // label.
            Assert.Same(officer, ui.WaitForPage<AdminPage>());
            Card.Label(ui, officer, "NAUTICA BALEAR SL");
        }

        [Fact]
        public async Task AnUnpaidPaymentEndsInThePaymentErrorAndTheCardIsToldWhenTheUserGoesBack()
        {
            await app.StartOver(CARLOS, CARLOS_PASSWORD);
            var card = Card.Open(app, ui, "B55511299");
            Card.TapTab(ui, card, "Informe");

            var purchase = ui.WaitForPage<PurchaseItemPage>();
            Checkout.Choose(ui, purchase, "Compra directa");
            var payment = ui.WaitForPage<CardCustomerPaymentPage>();
            Checkout.PayWith(ui, payment, "creditCardBtn");
            // Nothing marks this payment paid, so accepting on the gateway leads to an abort
            // question. Answering "Abandonar" is followed by the payment error dialog.
            Checkout.Tap(ui, Checkout.Gateway(ui), "Aceptar");
            Checkout.AnswerAbort(ui, "Abandonar");
            Card.Accept(ui, "No se ha podido completar el pago");

            // The payment page stays for another try; backing out of it and of the options
            // page hands the card its answer, and the card goes back to its own tab.
            Assert.Same(payment, ui.WaitForPage<CardCustomerPaymentPage>());
            ui.OnMain(() => payment.Navigation.PopAsync());
            Assert.Same(purchase, ui.WaitForPage<PurchaseItemPage>());
            ui.OnMain(() => purchase.Navigation.PopAsync());
            Assert.Same(card, Card.Shows(app, ui, "B55511299"));
            ui.WaitUntil(() => Ui.All(card).OfType<SwapPageControl>().Single().SelectedValue == "CardId", "the card stayed on the report tab");
            // Back on its CardId tab, the card shows no "Cuentas anuales" label, which the paid
            // company report shows in the first test.
            Assert.DoesNotContain(ui.OnMain(() => Ui.All(card).OfType<Label>().Select(l => l.Text).ToList()), t => t == "Cuentas anuales");
        }

        [Fact]
        public async Task APaidMicroDatabaseOfTheMapAreaIsDownloadedAndEmailed()
        {
            var start = await app.StartOver(CARLOS, CARLOS_PASSWORD);
            // The start page's parent is the BrowserPage, whose map is opened on the area. "Lista"
            // switches to the list, which holds the download button.
            var map = Checkout.Map(ui, ui.OnMain(() => (BrowserPage)start.Parent), "Madrid");
            Card.TapOn(ui, Card.Label(ui, map, "Lista"));
            ui.Tap(ui.OnMain(() => Ui.All(map.FindByName<LocationResultPage>("ResultList")).OfType<Button>().Single(b => b.Text == "Descargar base de datos")));

            var purchase = ui.WaitForPage<PurchaseItemPage>();
            // The first label with text on the purchase page carries the product name.
            Assert.Equal("Base de datos de empresas", ui.OnMain(() => Ui.All(purchase).OfType<Label>().First(l => l.Text != null).Text));
            Checkout.Choose(ui, purchase, "Compra directa");
            Checkout.PayWith(ui, ui.WaitForPage<CardCustomerPaymentPage>(), "creditCardBtn");
            var gateway = Checkout.Gateway(ui);
            await app.MarkPaid(Checkout.PaymentId(gateway));
            Checkout.Tap(ui, gateway, "Aceptar");

            var actions = ui.WaitForPage<MicroDBActionPage>();
            ui.Tap(ui.OnMain(() => actions.FindByName<Button>("DownloadBtn")));
            Card.Accept(ui, "La base de datos se ha descargado");
            // The newest file in DownloadFolder, by last write time, is taken as the download.
            var file = Directory.GetFiles(app.DownloadFolder).Select(f => new FileInfo(f)).OrderBy(f => f.LastWriteTimeUtc).Last();
            Assert.Contains("HORNOS ORTEGA SL", File.ReadAllText(file.FullName));

            ui.Tap(ui.OnMain(() => actions.FindByName<Button>("SendEmailBtn")));
            Card.Accept(ui, "La base de datos se ha enviado a tu email");
            // After the email is sent, the host's test outbox must mention the downloaded file's
            // name.
            using (var http = new HttpClient())
                Assert.Contains(file.Name, await http.GetStringAsync(app.Root + "/test/outbox"));
        }
    }
}
