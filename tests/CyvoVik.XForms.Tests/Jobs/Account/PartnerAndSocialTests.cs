/*
 * Covers the ways in that need no typed password. These are a partner code, native Google and
 * Facebook sign-in called on LoginPage's view model, and the Google, Facebook and LinkedIn sign-in
 * pages. Each test judges the outcome by the stored session's e-mail or by the menu, not by the
 * sign-in screens themselves.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CyvoVik.XForms.Data.Interfaces.NativeSocial.Model;
using CyvoVik.XForms.Pages.Browser;
using CyvoVik.XForms.Pages.Login;
using CyvoVik.XForms.Pages.Welcome;
using CyvoVik.XForms.Utils.Enum;
using CyvoVik.XForms.ViewModels.Login;
using CyvoVik.XForms.ViewModels.Menu;
using Xamarin.Forms;
using static CyvoVik.XForms.Tests.Users;
using Xunit;
using static CyvoVik.XForms.Tests.Jobs.Account.Screens;

namespace CyvoVik.XForms.Tests.Jobs.Account
{
    /// <summary>Logging in as a partner, and with Google, Facebook or LinkedIn.</summary>
    [Collection("App")]
    public class PartnerAndSocialTests
    {
        readonly AppHost app;
        readonly Ui ui;

        public PartnerAndSocialTests(AppHost app)
        {
            this.app = app;
            ui = new Ui(app);
        }

        [Fact]
        public async Task APartnerCodeLogsInThePartnerAndTheMenuNamesIt()
        {
            await app.StartOver(ANA, ANA_PASSWORD);
            // The partner entry must stay hidden for a user logged in with e-mail, which is why
            // the page is opened through the app instead of a tap.
            Assert.False(ui.OnMain(() => Menu().FindByName<View>("loginPartner").IsVisible));

            // What the menu's (hidden) partner entry does.
            ui.OnMain(XForms.App.Current.GoToLoginPartner);
            var page = ui.WaitForPage<LoginPartnerPage>();
            // The partner page has a single Entry, the code box; Single fails if another appears.
            ui.Type(ui.OnMain(() => Ui.All(page).OfType<Entry>().Single()), "ASESORIA01");
            ui.Tap(page.FindByName<Button>("LoginPartnerButton"));

            ui.WaitForPage<CompanyBrowsePage>();
            // A partner login is told apart by the menu's Subtitulo, which carries the partner's
            // name.
            Assert.Equal("Asesoría Levante", ui.OnMain(() => Menu().BindingContext.Subtitulo));
        }

        [Theory]
        [InlineData(SocialMedia.Google, ANA)]
        [InlineData(SocialMedia.Facebook, "carlos.ruiz@example.com")]
        public async Task ANativeSignInFromTheLoginPageOpensTheSessionOfItsUser(SocialMedia media, string email)
        {
            var welcome = Assert.IsType<WelcomePage>(await app.StartOver());
            ui.Tap(welcome.FindByName<Button>("LoginButton"));
            var login = ui.WaitForPage<LoginPage>().BindingContext;

            // The task is captured inside the OnMain callback so the sign-in starts there, and it
            // is awaited afterwards, outside the callback.
            Task<NativeLoginResult> signIn = null;
            ui.OnMain(() => signIn = media == SocialMedia.Google ? login.GoogleNativeLogin() : login.FacebookNativeLogin());

            // Success alone is not enough: the session must belong to the e-mail that the chosen
            // network signs in as.
            Assert.Equal(NativeLoginResult.Success, await signIn);
            Assert.Equal(email, Statics.UserInfo.SessionData.EMAIL);
        }

        [Theory]
        [InlineData(typeof(GoogleLoginPage), "ana.garcia@example.com")]
        [InlineData(typeof(FacebookLoginPage), "carlos.ruiz@example.com")]
        [InlineData(typeof(LinkedInLoginPage), "lucia.martin@example.com")]
        public async Task ASocialSignInPageLogsItsUserInAndOpensTheBrowser(Type pageType, string email)
        {
            var welcome = Assert.IsType<WelcomePage>(await app.StartOver());
            ui.Tap(welcome.FindByName<Button>("LoginButton"));
            // The sign-in page is pushed onto the login page's navigation stack, and a completed
            // sign-in must leave it for CompanyBrowsePage.
            var login = ui.WaitForPage<LoginPage>();

            // The page shows, and its renderer (CyvoVik.XForms.Droid) signs in through the network's OAuth screen.
            ui.OnMain(() => login.Navigation.PushAsync((Page)Activator.CreateInstance(pageType, true, null, null)));

            ui.WaitForPage<CompanyBrowsePage>();
            Assert.Equal(email, Statics.UserInfo.SessionData.EMAIL);
        }
    }
}
