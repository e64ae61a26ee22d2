using System;
using System.Linq;
using System.Threading.Tasks;
using CyvoVik.XForms.Controls;
using CyvoVik.XForms.Data;
using CyvoVik.XForms.Data.Interfaces.User.Model;
using CyvoVik.XForms.Pages.Browser;
using CyvoVik.XForms.Pages.Payment;
using CyvoVik.XForms.Pages.Utils;
using CyvoVik.XForms.Popups;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace CyvoVik.XForms.Tests.Jobs.Purchase
{
    /// <summary>
    /// What the purchase tests do on the screen: pick an option on the purchase page, a payment
    /// method on the payment page, and use the payment gateway's page in its web view.
    /// </summary>
    static class Checkout
    {
        /// <summary>A new registered user (not yet a customer), as the register page makes one.</summary>
        public static async Task<(string Email, string Password)> NewUser()
        {
            var user = ($"compra-{Guid.NewGuid():N}@example.com", "Compra1234");
            await Services.RegisterService.SignInAsync(new RegisterModel { Nombre = "Elena", Apellido = "Gil Soto", Email = user.Item1, Password = user.Item2 });
            return user;
        }

        /// <summary>Taps the button of the purchase option with this title.</summary>
        public static void Choose(Ui ui, PurchaseItemPage page, string title) => ui.Tap(ui.OnMain(() =>
            Ui.All(page).OfType<PurchaseOptionView>().Single(o => o.FindByName<Label>("title").Text == title).FindByName<Button>("purchaseButton")));

        /// <summary>Types into the text box of a form's field (its x:Name) under this view.</summary>
        public static void Type(Ui ui, View form, string field, string text) =>
            ui.Type(ui.OnMain(() => Ui.All(form.FindByName<CustomEntryControl>(field)).OfType<Entry>().Single()), text);

        /// <summary>Taps the button with this text under this page.</summary>
        public static void Press(Ui ui, Page page, string text) =>
            ui.Tap(ui.OnMain(() => Ui.All(page).OfType<Button>().Single(b => b.Text == text && b.IsEnabled)));

        /// <summary>Taps a payment method on the payment page: paypalBtn, creditCardBtn or domicBtn.</summary>
        public static void PayWith(Ui ui, CardCustomerPaymentPage page, string method) =>
            ui.Tap(ui.OnMain(() => Ui.All(page).OfType<CardPaymentOptionView>().Single().FindByName<View>(method)));

        /// <summary>
        /// The gateway's page once it shows in the payment web page: the browser the platform gave
        /// its web view loads the posted form, which the gateway answers.
        /// </summary>
        public static WebViewRenderer Gateway(Ui ui)
        {
            var page = ui.WaitForPage<WebPage>();
            WebViewRenderer browser = null;
            ui.WaitUntil(() => (browser = (WebViewRenderer)Platform.GetRenderer(page.FindByName<WebView>("webView")))?.Document?.QuerySelector("a[href]") != null,
                "the gateway's page never loaded");
            return browser;
        }

        /// <summary>The payment the gateway's page is for: its address ends in the payment's id.</summary>
        public static string PaymentId(WebViewRenderer browser) => new Uri(browser.Url).Segments.Last();

        /// <summary>Whether this payment method shows on the payment page.</summary>
        public static bool Shows(CardCustomerPaymentPage page, string method) =>
            ((View)Ui.All(page).OfType<CardPaymentOptionView>().Single().FindByName<View>(method).Parent).IsVisible;

        /// <summary>Searches an address on the browser's map tab and waits for its pins.</summary>
        public static LocationTabbedPage Map(Ui ui, BrowserPage browser, string address)
        {
            ui.OnMain(() =>
            {
                var tab = browser.Children.OfType<LocationBrowsePage>().Single();
                browser.CurrentPage = tab;
                var box = tab.FindByName<CustomSearchBar>("customSearchBar");
                box.Text = address;
                box.SearchCommand(box, EventArgs.Empty);
            });
            var map = ui.WaitForPage<LocationTabbedPage>();
            var pins = ui.OnMain(() => map.FindByName<MapPage>("ResultMap").FindByName<ExtendedMap>("SearchResultsMap"));
            ui.WaitUntil(() => pins.CustomPins?.Count > 0, "no pins");
            return map;
        }

        /// <summary>Taps a link on the gateway's page ("Aceptar" or "Cancelar").</summary>
        public static void Tap(Ui ui, WebViewRenderer browser, string link) => ui.OnMain(() => { _ = browser.Tap(link); });

        /// <summary>Answers the abort-payment question with this button ("Abandonar" or "Continuar").</summary>
        public static void AnswerAbort(Ui ui, string answer)
        {
            var dialog = ui.WaitForPopup<OkCancelDialog>();
            Assert.Equal("¿Quieres abandonar el pago?", ui.OnMain(() => dialog.FindByName<Label>("Message").Text));
            ui.Tap(ui.OnMain(() => new[] { dialog.FindByName<Button>("OkButton"), dialog.FindByName<Button>("CancelButton") }.Single(b => b.Text == answer)));
        }
    }
}
