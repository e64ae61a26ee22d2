/*
 * Drives the app from its Welcome page through the real pages to check each way in and out: as a
 * guest, with e-mail and password, with a wrong password, from a company card, and logging out
 * from the menu. Each test begins with app.StartOver, which takes optional credentials and returns
 * the first page shown. It then acts only through Ui taps and typing, and waits for the next page
 * or popup before asserting. The AppHost comes from the xUnit "App" collection, so these tests
 * share one app and do not run in parallel. Every test starts over rather than rely on state left
 * by another.
 */
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using CyvoVik.XForms.Pages.Browser;
using CyvoVik.XForms.Pages.Company;
using CyvoVik.XForms.Pages.Login;
using CyvoVik.XForms.Pages.Welcome;
using CyvoVik.XForms.Popups;
using CyvoVik.XForms.ViewModels.Menu;
using Xamarin.Forms;
using static CyvoVik.XForms.Tests.Users;
using Xunit;
using static CyvoVik.XForms.Tests.Jobs.Account.Screens;

namespace CyvoVik.XForms.Tests.Jobs.Account
{
    /// <summary>Getting in from the Welcome page: as a guest, with e-mail and password, and out again.</summary>
    [Collection("App")]
    public class GettingInTests
    {
        readonly AppHost app;
        readonly Ui ui;

        public GettingInTests(AppHost app)
        {
            this.app = app;
            ui = new Ui(app);
        }

        /// <summary>
        /// Fills both entries and taps LoginButton but does not wait for the outcome, so each
        /// caller waits for the page or popup its case should bring.
        /// </summary>
        LoginPage TypeLogin(string user, string password)
        {
            var login = ui.WaitForPage<LoginPage>();
            ui.Type(EntryOf(login, "userNameEntry"), user);
            ui.Type(EntryOf(login, "passwordEntry"), password);
            ui.Tap(login.FindByName<Button>("LoginButton"));
            return login;
        }

        [Fact]
        public async Task AGuestContinuesToTheBrowserWithTheGuestMenu()
        {
            var welcome = Assert.IsType<WelcomePage>(await app.StartOver());

            ui.Tap(welcome.FindByName<Button>("ContinueAsGuestButton"));

            ui.WaitForPage<CompanyBrowsePage>();
            var menu = ui.OnMain(Menu);
            // A guest gets a fixed menu name rather than one from a session, and every entry that
            // needs an account must be hidden.
            Assert.Equal("Invitado", menu.BindingContext.Nombre);
            Assert.All(new[] { "userInfoMenu", "bookmarkMenu", "surveillanceMenu" }, name => Assert.False(menu.FindByName<View>(name).IsVisible));
        }

        [Fact]
        public async Task AUserLogsInFromWelcomeAndTheMenuShowsHerName()
        {
            var welcome = Assert.IsType<WelcomePage>(await app.StartOver());

            ui.Tap(welcome.FindByName<Button>("LoginButton"));
            TypeLogin(ANA, ANA_PASSWORD);

            ui.WaitForPage<CompanyBrowsePage>();
            var menu = ui.OnMain(Menu);
            Assert.Equal("Ana García Pérez", menu.BindingContext.Nombre);
            Assert.True(menu.FindByName<View>("userInfoMenu").IsVisible);
        }

        [Fact]
        public async Task AWrongPasswordShowsTheErrorDialog()
        {
            var welcome = Assert.IsType<WelcomePage>(await app.StartOver());

            ui.Tap(welcome.FindByName<Button>("LoginButton"));
            TypeLogin(ANA, "not-her-password");

            // A wrong password keeps the user on LoginPage behind an OkDialog with the
            // Login_Incorrect_Password text, and no session may be stored.
            var dialog = ui.WaitForPopup<OkDialog>();
            Assert.Equal(Text("Login_Incorrect_Password"), dialog.FindByName<Label>("Message").Text);
            ui.WaitForPage<LoginPage>();
            Assert.Null(Statics.UserInfo.SessionData);
        }

        [Fact]
        public async Task LoggingInFromACompanyCardReturnsToTheCardWithWhatAUserSees()
        {
            await app.StartOver();
            // The card is reached by handing the app an Android ACTION_VIEW intent for a company
            // link, as if the link were opened from outside.
            app.Device.StartActivitySync(new Intent(Intent.ActionView, Android.Net.Uri.Parse("https://www.cyvovik.com/nif/B10000008")));
            var card = ui.WaitForPage<CompanyMasterPage>();
            // The card fills in after the page appears, so the test waits for the guest's login
            // prompt before it taps that label.
            ui.WaitUntil(() => Ui.All(card).OfType<Label>().Any(l => l.Text == Text("RegisterToSeeMoreInfo")), "the card has no login prompt");

            ui.Tap(ui.OnMain(() => Ui.All(card).OfType<Label>().First(l => l.Text == Text("RegisterToSeeMoreInfo"))));
            // The prompt first shows a dialog, which must be accepted before the login page comes
            // up.
            ui.Tap(ui.WaitForPopup<OkDialog>().FindByName<Button>("OkButton"));
            TypeLogin(ANA, ANA_PASSWORD);

            // Assert.Same requires login to return to the very same card instance. The waits after
            // it check that the card reloaded for a logged-in user: the contact block appears and
            // the prompt goes.
            Assert.Same(card, ui.WaitForPage<CompanyMasterPage>());
            ui.WaitUntil(() => Ui.All(card).OfType<Label>().Any(l => l.Text == "Teléfono"), "the card lost its contact block");
            ui.WaitUntil(() => !Ui.All(card).OfType<Label>().Any(l => l.Text == Text("RegisterToSeeMoreInfo")), "the card still asks to log in");
        }

        [Fact]
        public async Task LoggingOutFromTheMenuGoesBackToWelcome()
        {
            // StartOver with credentials begins already logged in, on the browser page.
            Assert.IsType<CompanyBrowsePage>(await app.StartOver(ANA, ANA_PASSWORD));

            ui.Tap(ui.OnMain(() => MenuEntry("LogOutMenuItem")));

            ui.WaitForPage<WelcomePage>();
            // Logging out must clear the stored session as well as change page.
            Assert.Null(Statics.UserInfo.SessionData);
        }
    }
}
