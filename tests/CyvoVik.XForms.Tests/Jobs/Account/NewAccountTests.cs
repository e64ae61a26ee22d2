using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using CyvoVik.XForms.Controls;
using CyvoVik.XForms.Droid.Renderers;
using CyvoVik.XForms.Pages.Browser;
using CyvoVik.XForms.Pages.Login;
using CyvoVik.XForms.Pages.Register;
using CyvoVik.XForms.Pages.Utils;
using CyvoVik.XForms.Pages.Welcome;
using CyvoVik.XForms.Popups;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using static CyvoVik.XForms.Tests.Users;
using Xunit;
using static CyvoVik.XForms.Tests.Jobs.Account.Screens;

namespace CyvoVik.XForms.Tests.Jobs.Account
{
    /// <summary>Creating an account from Welcome, and resetting a forgotten password.</summary>
    [Collection("App")]
    public class NewAccountTests
    {
        readonly AppHost app;
        readonly Ui ui;

        public NewAccountTests(AppHost app)
        {
            this.app = app;
            ui = new Ui(app);
        }

        async Task<RegisterPage> OpenRegister()
        {
            // IsType fails the test unless the logged-out start shows WelcomePage.
            var welcome = Assert.IsType<WelcomePage>(await app.StartOver());
            ui.Tap(welcome.FindByName<Button>("CreateAccountButton"));
            return ui.WaitForPage<RegisterPage>();
        }

        void Fill(RegisterPage page, string name, string surname, string email, string password, bool terms)
        {
            ui.Type(EntryOf(page, "nombreEntry"), name);
            ui.Type(EntryOf(page, "apellidosEntry"), surname);
            ui.Type(EntryOf(page, "emailEntry"), email);
            ui.Type(EntryOf(page, "passwordEntry"), password);
            // The terms box is set through IsToggled on the main thread, not tapped.
            ui.OnMain(() => Ui.All(page).OfType<Controls.CheckBox>().Single().IsToggled = terms);
        }

        [Fact]
        public async Task ANewUserCreatesAnAccountAndGoesToTheBrowser()
        {
            // A GUID keeps the address unused, so registration cannot fail on an existing account.
            var email = $"nueva-{Guid.NewGuid():N}@example.com";
            var register = await OpenRegister();

            Fill(register, "Marta", "Gil Sanz", email, "Nueva12345", true);
            ui.Tap(register.FindByName<Button>("BtnCreateAccount"));

            ui.WaitForPage<CompanyBrowsePage>();
            Assert.Equal(email, Statics.UserInfo.SessionData.EMAIL);
            // Requests records only the method, path and query of each call. This therefore checks
            // that the password never travels in a URL; request bodies are not seen.
            Assert.DoesNotContain(app.Requests, request => request.Contains("Nueva12345"));
            Assert.Equal(Statics.UserInfo.UserType.REGISTERED, Statics.UserInfo.Type);
        }

        [Theory]
        [InlineData("", "Gil", "marta@example.com", "Nueva12345", true, "Register_Error_Name_Empty")]
        [InlineData("Marta", "", "marta@example.com", "Nueva12345", true, "Register_Error_LastName_Empty")]
        [InlineData("Marta", "Gil", "", "Nueva12345", true, "Register_Error_Email_Empty")]
        [InlineData("Marta", "Gil", "marta@example", "Nueva12345", true, "Register_Error_Email_Invalid")]
        [InlineData("Marta", "Gil", "marta@example.com", "", true, "Register_Error_Password_Empty")]
        [InlineData("Marta", "Gil", "marta@example.com", "Corta1", true, "Register_Error_Password_Invalid")]
        [InlineData("Marta", "Gil", "marta@example.com", "Nueva12345", false, "Register_Error_Terms_NotAccepted")]
        public async Task EachFieldCheckShowsItsMessageAndCreatesNoAccount(string name, string surname, string email, string password, bool terms, string message)
        {
            var register = await OpenRegister();

            Fill(register, name, surname, email, password, terms);
            ui.Tap(register.FindByName<Button>("BtnCreateAccount"));

            Assert.Equal(Text(message), ui.WaitForPopup<OkDialog>().FindByName<Label>("Message").Text);
            // Same asserts that no navigation happened: the very page that was filled still shows.
            Assert.Same(register, ui.WaitForPage<RegisterPage>());
            // A refused form must leave no session behind, so SessionData stays null.
            Assert.Null(Statics.UserInfo.SessionData);
        }

        [Fact]
        public async Task TheTermsLinksOpenInTheApp()
        {
            var register = await OpenRegister();
            var terms = ui.OnMain(() => Ui.All(register).OfType<UnderlinedBlock>().Single(b => b.Text == Text("Register_Terms")));
            var renderer = (UnderlinedBlockRenderer)ui.OnMain(() => Platform.GetRenderer(terms));
            var text = (Android.Text.ISpanned)renderer.Control.TextFormatted;
            var links = text.GetSpans(0, text.Length(), Java.Lang.Class.FromType(typeof(Android.Text.Style.ClickableSpan)))
                .Cast<Android.Text.Style.ClickableSpan>().ToList();
            // The terms text holds two links; the first is the one expected to open the conditions
            // address.
            Assert.Equal(2, links.Count);

            // The span's click runs on the main thread with the renderer's control as its view, as
            // Android would pass it.
            ui.OnMain(() => links[0].OnClick(renderer.Control));

            var web = ui.WaitForPage<WebPage>();
            Assert.Equal(Text("URL_Condiciones"), ((UrlWebViewSource)web.FindByName<WebView>("webView").Source).Url);
            // Going back must return to the same RegisterPage instance, not a new one.
            ui.OnMain(web.GoBack);
            Assert.Same(register, ui.WaitForPage<RegisterPage>());
        }

        [Fact]
        public async Task AForgottenPasswordIsResetFromTheLoginPage()
        {
            var welcome = Assert.IsType<WelcomePage>(await app.StartOver());
            ui.Tap(welcome.FindByName<Button>("LoginButton"));
            var login = ui.WaitForPage<LoginPage>();

            ui.Tap(login.FindByName<View>("RecoverCredentialsLabel"));
            var reset = ui.WaitForPage<ResetPasswordPage>();
            // The reset page has a single Entry, so Single finds it without a name.
            ui.Type(ui.OnMain(() => Ui.All(reset).OfType<Entry>().Single()), ANA);
            ui.Tap(reset.FindByName<Button>("ResetPasswordButton"));

            var sent = ui.WaitForPopup<OkDialog>();
            Assert.Contains("correo", sent.FindByName<Label>("Message").Text);
            ui.Tap(sent.FindByName<Button>("OkButton"));
            Assert.Same(login, ui.WaitForPage<LoginPage>());
            using var http = new HttpClient();
            Assert.Contains(ANA, await http.GetStringAsync(app.Root + "/test/outbox"));
        }
    }
}
