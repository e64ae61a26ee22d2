using System.Globalization;
using System.Linq;
using System.Resources;
using CyvoVik.XForms.Pages.Welcome;
using Xamarin.Forms;
using Xunit;
using XFormsApp = CyvoVik.XForms.App;

namespace CyvoVik.XForms.Tests.App
{
    [CollectionDefinition("Forms platform", DisableParallelization = true)]
    public class FormsPlatformCollection
    {
    }

    /// <summary>
    /// The app starts as its Android head starts it: App's constructor loads App.xaml's styles, and
    /// the first page, WelcomePage, is built from its XAML with those styles and translated texts.
    /// </summary>
    [Collection("Forms platform")]
    public class AppXamlTests
    {
        public AppXamlTests()
        {
            TestPlatform.Start();
        }

        [Fact]
        public void TheWelcomePageIsBuiltFromXamlCompiledWithTheAppStyles()
        {
            var app = new XFormsApp();
            var page = new WelcomePage();

            // XamlC compiled every XAML file into code, so no XAML is left to parse at run time.
            Assert.DoesNotContain(typeof(XFormsApp).Assembly.GetManifestResourceNames(), name => name.EndsWith(".xaml"));

            var greenButton = Assert.IsType<Style>(app.Resources["GreenButtonStyle"]);
            Assert.Same(app.Resources["MediumButtonStyle"], greenButton.BasedOn);

            var loginButton = page.FindByName<Button>("LoginButton");
            Assert.Same(app.Resources["BlueButtonStyle"], loginButton.Style);

            var texts = new ResourceManager("CyvoVik.XForms.Localization.TextResources", typeof(XFormsApp).Assembly);
            var welcome = texts.GetString("WelcomePage_WelcomeText", CultureInfo.InvariantCulture);
            Assert.False(string.IsNullOrEmpty(welcome));
            Assert.Equal(welcome, page.FindByName<Label>("Title").Text);
        }
    }
}
