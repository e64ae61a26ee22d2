/*
 * Drives the running app from outside, as the device or the server would, and checks what the
 * launcher reports as the shown page. Each test first resets the app with AppHost.StartOver,
 * logging in when credentials are given. The link tests hand Android a view intent and compare the
 * page type and title that appear. The session test drops the session on the server, either by
 * logging out or by expiring it, and the last test reads what a new SessionService finds after the
 * start.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using CyvoVik.XForms.Data;
using CyvoVik.XForms.Data.Session;
using CyvoVik.XForms.Pages.Company;
using CyvoVik.XForms.Pages.Login;
using CyvoVik.XForms.Pages.UserProfile;
using CyvoVik.XForms.Pages.Welcome;
using CyvoVik.XForms.Popups;
using CyvoVik.XForms.Statics;
using Xamarin.Forms;
using static CyvoVik.XForms.Tests.Users;
using Xunit;
using static CyvoVik.XForms.Tests.Jobs.Account.Screens;

namespace CyvoVik.XForms.Tests.Jobs.Account
{
    /// <summary>The app's links, a session the server ended, and a session kept from one start to the next.</summary>
    [Collection("App")]
    public class LinksAndSessionTests
    {
        readonly AppHost app;
        readonly Ui ui;

        public LinksAndSessionTests(AppHost app)
        {
            this.app = app;
            ui = new Ui(app);
        }

        [Theory]
        [InlineData("https://www.cyvovik.com/nif/B10000008", typeof(CompanyMasterPage), "HORNOS ORTEGA SL")]
        [InlineData("https://www.cyvovik.com/app_login", typeof(LoginPage), "Iniciar sesión")]
        public async Task ALinkOpensItsPage(string url, Type pageType, string title)
        {
            await app.StartOver();

            // StartActivitySync delivers the URL as an Android view intent, so the test reaches
            // the page the way a tapped link would.
            app.Device.StartActivitySync(new Intent(Intent.ActionView, Android.Net.Uri.Parse(url)));

            ui.WaitUntil(() => pageType.IsInstanceOfType(Launcher.Screen.Shown(Application.Current.MainPage)), $"the link did not open {pageType.Name}");
            Assert.Equal(title, ui.OnMain(() => Launcher.Screen.Shown(Application.Current.MainPage).Title));
        }

        [Theory]
        [InlineData(false, typeof(UserContainerPage))]
        [InlineData(true, typeof(WelcomePage))]
        public async Task ASessionTheServerDroppedIsRenewedOrEndsOnWelcome(bool ended, Type shown)
        {
            await app.StartOver(ANA, ANA_PASSWORD);
            var session = UserInfo.SessionIdentifier;
            if (ended)
                await Services.UserService.LogOutAsync();
            else
                await app.Expire(session);

            // Tapping the menu's user entry makes the app act on the dropped session. Only the
            // logged-out case expects an OkDialog, which must be closed before the final page can
            // show.
            ui.Tap(ui.OnMain(() => Menu().FindByName<View>("userInfoMenu")));

            if (ended)
                ui.Tap(ui.WaitForPopup<OkDialog>().FindByName<Button>("OkButton"));
            ui.WaitUntil(() => shown.IsInstanceOfType(Launcher.Screen.Shown(Application.Current.MainPage)), $"{shown.Name} never showed");
            // After logging out the identifier must be null, and after an expiry it must be set.
            // The next assertion rules out the old value in both cases, so a renewed session has a
            // new identifier.
            Assert.Equal(ended, UserInfo.SessionIdentifier == null);
            Assert.NotEqual(session, UserInfo.SessionIdentifier);
        }

        [Theory]
        [InlineData(ANA, ANA_PASSWORD, ANA)]
        [InlineData(null, null, null)]
        public async Task TheNextStartFindsTheSessionSavedByThisOne(string user, string password, string email)
        {
            await app.StartOver(user, password);

            Assert.Equal(email, new SessionService().SessionData?.EMAIL);
        }
    }
}
