/*
 * Checks the update prompts and the pages that open web addresses. The update test publishes a
 * version pair to the test server, clears the app's once-a-process check flag by reflection,
 * starts the app and reads the UpdateVersionDialog. Accepting must end the activity and print an
 * "[open]" line to the console. Its finally block restores the console, the published versions and
 * the session, and restarts the app if it ended. The page test reaches a WebPage from the welcome
 * page's About link or from the menu's help entry, and compares its URL with the app's localized
 * text.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using CyvoVik.XForms.Droid;
using CyvoVik.XForms.Pages.Browser;
using CyvoVik.XForms.Pages.Utils;
using CyvoVik.XForms.Pages.Welcome;
using CyvoVik.XForms.Popups;
using Xamarin.Forms;
using static CyvoVik.XForms.Tests.Users;
using Xunit;
using static CyvoVik.XForms.Tests.Jobs.Account.Screens;

namespace CyvoVik.XForms.Tests.Jobs.Account
{
    /// <summary>Being told to update the app; about, help and the web pages.</summary>
    [Collection("App")]
    public class UpdateAndPagesTests
    {
        readonly AppHost app;
        readonly Ui ui;

        public UpdateAndPagesTests(AppHost app)
        {
            this.app = app;
            ui = new Ui(app);
        }

        /// <summary>
        /// Posts the current and the minimum version for Android to the test server. A non-success
        /// status throws, so the test fails before the app starts.
        /// </summary>
        async Task Publish(string current, string minimum)
        {
            using var http = new HttpClient();
            (await http.PostAsync($"{app.Root}/test/version?plataforma=Android&actual={current}&minima={minimum}", null)).EnsureSuccessStatusCode();
        }

        [Theory]
        [InlineData(null, null, "1.0", "Hay una versión nueva: 1.1", true)]
        [InlineData(ANA, ANA_PASSWORD, "1.1", "Necesitas la versión 1.1 para seguir", false)]
        public async Task ANewVersionIsOfferedAndAcceptingOpensItsLinkAndEndsTheApp(string user, string password, string minimum, string message, bool canContinue)
        {
            await Publish("1.1", minimum);
            var console = Console.Out;
            var printed = new StringWriter();
            try
            {
                // The check runs once a process: this is the first start after the release.
                typeof(XForms.App).GetProperty("VersionVerified", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
                Assert.IsType(user == null ? typeof(WelcomePage) : typeof(CompanyBrowsePage), await app.StartOver(user, password));

                var dialog = ui.WaitForPopup<UpdateVersionDialog>();
                Assert.Equal(message, dialog.FindByName<Label>("Message").Text);
                Assert.Equal(canContinue, dialog.FindByName<View>("CancelButtonContainer").IsVisible);
                // The console is redirected only after the dialog shows, so the captured text
                // holds only what tapping OK prints.
                Console.SetOut(printed);
                ui.Tap(dialog.FindByName<Button>("OkButton"));

                ui.WaitUntil(() => MainActivity.CurrentActivity.IsFinishing, "the app did not end");
                Assert.Contains($"[open] {app.Root}/", printed.ToString());
            }
            finally
            {
                Console.SetOut(console);
                // Publishing 1.0 for both values leaves no newer version, so later starts show no
                // update dialog.
                await Publish("1.0", "1.0");
                // The app starts again for a new user, as its first start did.
                Data.Services.SessionService.LogOut();
                if (MainActivity.CurrentActivity.IsFinishing)
                    app.Restart();
            }
        }

        [Theory]
        [InlineData("welcome", "cyvoVik_Url")]
        [InlineData("menu", "URL_LocationResults")]
        public async Task AboutAndHelpOpenTheirWebPages(string from, string url)
        {
            if (from == "welcome")
            {
                var welcome = Assert.IsType<WelcomePage>(await app.StartOver());
                ui.Tap(welcome.FindByName<View>("AboutLabel"));
                var about = ui.WaitForPage<AboutPage>();
                ui.Tap(about.FindByName<View>("btnWeb"));
            }
            else
            {
                Assert.IsType<CompanyBrowsePage>(await app.StartOver(ANA, ANA_PASSWORD));
                ui.Tap(ui.OnMain(() => MenuEntry("Help_Label")));
            }

            var web = ui.WaitForPage<WebPage>();
            // The expected address is the Spanish resource text under the key, so both routes are
            // checked against the app's own string.
            Assert.Equal(Text(url), ((UrlWebViewSource)web.FindByName<WebView>("webView").Source).Url);
        }
    }
}
