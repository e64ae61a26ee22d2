/*
 * Starts from the page that AppHost's single app start showed, then checks two things on that
 * WelcomePage. The LoginButton must use the BlueButtonStyle object from the application's
 * resources. The Title label must show the es-ES WelcomePage_WelcomeText string.
 */
using CyvoVik.XForms.Pages.Welcome;
using System.Globalization;
using System.Resources;
using Xamarin.Forms;
using Xunit;

namespace CyvoVik.XForms.Tests.App
{
    /// <summary>MainActivity, started as Android starts it, shows a new user the Welcome page.</summary>
    [Collection("App")]
    public class MainActivityTests
    {
        readonly AppHost app;

        public MainActivityTests(AppHost app) => this.app = app;

        [Fact]
        public void ANewUserSeesTheWelcomePageBuiltWithTheAppStylesAndTexts()
        {
            var welcome = Assert.IsType<WelcomePage>(app.StartPage);
            var resources = Application.Current.Resources;

            // Assert.Same requires the very style instance held in the application resources; an
            // equal copy would fail.
            Assert.Same(resources["BlueButtonStyle"], welcome.FindByName<Button>("LoginButton").Style);
            var texts = new ResourceManager("CyvoVik.XForms.Localization.TextResources", typeof(XForms.App).Assembly);
            var title = texts.GetString("WelcomePage_WelcomeText", new CultureInfo("es-ES"));
            // GetString gives null for a missing key, and a label with no text could then pass the
            // equality check below, so the text must exist first.
            Assert.False(string.IsNullOrEmpty(title));
            Assert.Equal(title, welcome.FindByName<Label>("Title").Text);
        }
    }
}
