/*
 * Tests the purchase flow's rules using a catalogue built in the test rather than one from the
 * server. Offer pushes a PurchaseItemPage with a single option, and Answer waits up to ten seconds
 * for that awaitable page's result. One test follows each Lint to its next step or to an immediate
 * result, and another pops each step and expects a Cancelled answer. A third fills a billing view
 * model field by field and reads its two completeness flags. The last calls
 * PaymentService.DoPaymentAsync directly and drives the gateway page. Tests that stop on an inner
 * page pop back to the root themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CyvoVik.XForms.Data;
using CyvoVik.XForms.Data.Interfaces.Common.Model;
using CyvoVik.XForms.Data.Interfaces.Payment;
using CyvoVik.XForms.Data.Interfaces.Payment.Model;
using CyvoVik.XForms.Pages.Payment;
using CyvoVik.XForms.Pages.Utils;
using CyvoVik.XForms.Tests.Jobs.Company;
using CyvoVik.XForms.ViewModels.Payment;
using Xamarin.Forms;
using static CyvoVik.XForms.Tests.Users;
using Xunit;

namespace CyvoVik.XForms.Tests.Jobs.Purchase
{
    /// <summary>
    /// The rules the purchase jobs rest on: each option's Lint picks its way, each step answers
    /// whoever waits on it when the user leaves it, the billing data checks, and the payment's
    /// verdict (the gateway's verification, or none for direct debit).
    /// </summary>
    [Collection("App")]
    public class PurchaseRulesTests
    {
        readonly AppHost app;
        readonly Ui ui;

        public PurchaseRulesTests(AppHost app)
        {
            this.app = app;
            ui = new Ui(app);
        }

        /// <summary>A purchase page offering one option with this Lint, pushed over the browser.</summary>
        PurchaseItemPage Offer(Lint lint) => ui.OnMain(() =>
        {
            // Only the Lint varies. The title "Opción" is what Checkout.Choose looks up, and the
            // id is the key the result must carry.
            var info = new PurchaseInfoResult
            {
                Aviso_Consumo = new AvisoConsumoResult
                {
                    Id = "B54132162",
                    Descripcion = new DescripcionResult { Titulo = "Informe", Descripcion = new List<DescripcionItem>() },
                    Modalidades_Compra = new ModalidadesCompraResult
                    {
                        Modos = new List<ModoResult>
                        {
                            new ModoResult { Titulo = "Opción", Texto_Boton = "Elegir", Lint = lint, Tipo_Contrato = "UNIDAD", Texto_Precio = "9,95 €", Descripcion = new List<DescripcionItem>() }
                        }
                    }
                }
            };
            var page = new PurchaseItemPage(new PurchaseItemData("B54132162", "CALZADOS ELDA SL", PurchaseType.Company, new PurchaseInfoViewModel(info)));
            // PushAsync is not awaited, so callers wait for the page with WaitForPage before using
            // it.
            XForms.App.Current.Navigation.PushAsync(page);
            return page;
        });

        static async Task<PurchaseItemResultViewModel> Answer(IAwaitablePage<PurchaseItemResultViewModel> page)
        {
            var result = page.GetResult();
            // Task.WhenAny returns whichever task finishes first, so if no result arrives within
            // ten seconds Assert.Same fails instead of hanging the test. The following await then
            // only unwraps the finished task.
            Assert.Same(result, await Task.WhenAny(result, Task.Delay(TimeSpan.FromSeconds(10))));
            return await result;
        }

        /// <summary>
        /// Lints that lead to a further step only check which page shows. TO_CONTINUE and TO_LOGIN
        /// answer at once, with payment method None and PayPal respectively.
        /// </summary>
        [Theory]
        [InlineData(Lint.TO_CLI, typeof(RegisteredCustomerPersonalDataPage), null)]
        [InlineData(Lint.TO_TPV, typeof(CardCustomerPaymentPage), null)]
        [InlineData(Lint.TO_BDD_MKT, typeof(CardCustomerPaymentPage), null)]
        [InlineData(Lint.TO_CONTINUE, null, PaymentMethod.None)]
        [InlineData(Lint.TO_LOGIN, null, PaymentMethod.PayPal)]
        public async Task EachOptionDoesWhatItsLintSays(Lint lint, Type step, PaymentMethod? method)
        {
            var browser = await app.StartOver(ANA, ANA_PASSWORD);
            var purchase = Offer(lint);
            Checkout.Choose(ui, ui.WaitForPage<PurchaseItemPage>(), "Opción");

            if (step != null)
            {
                ui.WaitUntil(() => step.IsInstanceOfType(Launcher.Screen.Shown(Application.Current.MainPage)), $"{step.Name} never showed");
                // This branch ends on an inner page, so it pops to the root before returning.
                ui.OnMain(() => XForms.App.Current.Navigation.PopToRootAsync());
                return;
            }
            var result = await Answer(purchase);
            Assert.Equal(PurchaseResultStatus.Succeeded, result.Status);
            Assert.Equal((lint, method.Value, "B54132162"), (result.Item.Lint, result.Item.PaymentMethod, result.Item.Key));
            // A direct answer must also remove the purchase page, leaving on screen the browser
            // that StartOver returned.
            ui.WaitUntil(() => Launcher.Screen.Shown(Application.Current.MainPage) == browser, "the purchase page stayed");
        }

        /// <summary>Going back (the navigation bar's back) from each step of a purchase answers it as cancelled.</summary>
        [Theory]
        [InlineData(Lint.TO_TPV, typeof(PurchaseItemPage))]
        [InlineData(Lint.TO_CLI, typeof(RegisteredCustomerPersonalDataPage))]
        [InlineData(Lint.TO_CLI, typeof(RegisteredCustomerBillingDataPage))]
        [InlineData(Lint.TO_TPV, typeof(CardCustomerPaymentPage))]
        public async Task GoingBackFromAStepTellsWhoWaitsOnIt(Lint lint, Type step)
        {
            await app.StartOver(ANA, ANA_PASSWORD);
            var purchase = Offer(lint);
            if (step != typeof(PurchaseItemPage))
                Checkout.Choose(ui, ui.WaitForPage<PurchaseItemPage>(), "Opción");
            // Reaching the billing step needs the personal form passed first. A phone is typed,
            // because the Telefono row of the billing test shows the form is incomplete without
            // one, and Siguiente moves on.
            if (step == typeof(RegisteredCustomerBillingDataPage))
            {
                var personal = ui.WaitForPage<RegisteredCustomerPersonalDataPage>();
                var form = ui.OnMain(() => Ui.All(personal).OfType<PersonalDataView>().Single());
                Checkout.Type(ui, form, "telefonoEntry", "600111222");
                Checkout.Press(ui, personal, "Siguiente");
            }
            Page page = null;
            // The page is captured inside the wait, so the instance that showed is the one popped
            // and then read as an awaitable page.
            ui.WaitUntil(() => step.IsInstanceOfType(page = Launcher.Screen.Shown(Application.Current.MainPage)), $"{step.Name} never showed");

            // PopAsync stands in for the navigation bar's back. The popped page must still answer
            // whoever awaits it.
            ui.OnMain(() => page.Navigation.PopAsync());

            Assert.Equal(PurchaseResultStatus.Cancelled, (await Answer((IAwaitablePage<PurchaseItemResultViewModel>)page)).Status);
            ui.OnMain(() => XForms.App.Current.Navigation.PopToRootAsync());
        }

        /// <summary>
        /// The personal data need name, surname, a valid e-mail and a phone; the billing data a
        /// NIF, address, town, postcode, province, country and the privacy terms, not a company name.
        /// </summary>
        [Theory]
        [InlineData(null, true, true)]
        [InlineData("Telefono", false, true)]
        [InlineData("Email", false, true)]
        [InlineData("Empresa", true, true)]
        [InlineData("NIF", true, false)]
        [InlineData("SelectedProvince", true, false)]
        [InlineData("PrivacyTermsAccepted", true, false)]
        public async Task TheBillingFormsAskForWhatABillNeeds(string wrong, bool personalComplete, bool billingComplete)
        {
            await app.StartOver(ANA, ANA_PASSWORD);
            var info = new PurchaseInfoViewModel(new PurchaseInfoResult { Aviso_Consumo = new AvisoConsumoResult
            {
                Descripcion = new DescripcionResult { Descripcion = new List<DescripcionItem>() },
                Modalidades_Compra = new ModalidadesCompraResult { Modos = new List<ModoResult>() }
            } });
            // The view model is built on the main thread, and its provinces and countries are only
            // waited for after construction.
            var data = ui.OnMain(() => new RegisteredCustomerBillingDataViewModel(new PurchaseItemData("B54132162", "CALZADOS ELDA SL", PurchaseType.Company, info), null));
            ui.WaitUntil(() => data.Provinces?.Count > 0 && data.SelectedCountry != null, "provinces and countries never loaded");

            // Every field is set valid except the one the row names, so each row isolates one
            // rule. For example, the Empresa row blanks the company name and both flags stay true.
            ui.OnMain(() =>
            {
                data.Telefono = wrong == "Telefono" ? "" : "600111222";
                // The invalid e-mail differs from the valid one only by the missing ".com".
                data.Email = wrong == "Email" ? "ana.garcia@example" : "ana.garcia@example.com";
                data.NIF = wrong == "NIF" ? "" : "B54132162";
                data.Empresa = wrong == "Empresa" ? "" : "CALZADOS ELDA SL";
                data.Domicilio = "Avenida de Chapí 30";
                data.Localidad = "Elda";
                data.CodigoPostal = "03600";
                // A province with code "03" must be among those loaded, or First throws.
                data.SelectedProvince = wrong == "SelectedProvince" ? null : data.Provinces.First(p => p.Codigo == "03");
                data.PrivacyTermsAccepted = wrong != "PrivacyTermsAccepted";
            });

            Assert.Equal((personalComplete, billingComplete), (data.PersonalDataFormCompleted, data.BillingFormCompleted));
        }

        /// <summary>
        /// Card and PayPal go through the gateway's page and the server's verification: only a
        /// payment marked paid succeeds, whichever link the user follows; leaving the gateway
        /// before it answers cancels. Direct debit succeeds at once, with no gateway.
        /// </summary>
        [Theory]
        [InlineData(PaymentMethod.Card, true, "Aceptar", PaymentStatus.Successful)]
        [InlineData(PaymentMethod.PayPal, false, "Aceptar", PaymentStatus.Failed)]
        [InlineData(PaymentMethod.Card, false, "Cancelar", PaymentStatus.Failed)]
        [InlineData(PaymentMethod.Card, false, "Volver", PaymentStatus.Cancelled)]
        [InlineData(PaymentMethod.Domi, false, null, PaymentStatus.Successful)]
        public async Task OnlyAPaymentTheServerSaysIsPaidSucceeds(PaymentMethod method, bool markPaid, string tap, PaymentStatus status)
        {
            var browser = await app.StartOver(CARLOS, CARLOS_PASSWORD);
            var item = new PurchaseItem { Key = "B54132162", Name = "CALZADOS ELDA SL", PurchaseType = PurchaseType.Company, ContractType = "UNIDAD", PaymentMethod = method, Lint = Lint.TO_TPV };
            Task<PaymentResult> paying = null;
            // The payment is started on the main thread and left unawaited, because its result
            // only comes once the gateway page has been used.
            ui.OnMain(() => paying = Services.PaymentService.DoPaymentAsync(item, method));

            if (tap != null)
            {
                var gateway = Checkout.Gateway(ui);
                // The server marks the payment paid before any link is tapped. PaymentId reads the
                // payment's id from the end of the gateway page's address.
                if (markPaid)
                    await app.MarkPaid(Checkout.PaymentId(gateway));
                // Volver is the web page's own button, not a gateway link, so it is pressed as a
                // button. It leaves before the gateway answers, and the payment ends Cancelled.
                if (tap == "Volver")
                    Checkout.Press(ui, ui.WaitForPage<WebPage>(), tap);
                else
                    Checkout.Tap(ui, gateway, tap);
                // The test expects the abort question for every row that does not succeed, and
                // answers Abandonar so the payment task can finish.
                if (status != PaymentStatus.Successful)
                    Checkout.AnswerAbort(ui, "Abandonar");
            }

            // Same ten-second guard as Answer, so reading Result afterwards does not block.
            Assert.Same(paying, await Task.WhenAny(paying, Task.Delay(TimeSpan.FromSeconds(10))));
            Assert.Equal(status, paying.Result.Status);
            // A successful payment must return an item equal to the one passed in. Failed and
            // cancelled payments return none.
            Assert.Equal(status == PaymentStatus.Successful ? item : null, paying.Result.Item);
            ui.WaitUntil(() => Launcher.Screen.Shown(Application.Current.MainPage) == browser, "the gateway's page stayed");
        }
    }
}
