/*
 * Searches companies on the browser's company tab through Browse. Each test checks result rows,
 * paging, the province picker, the company and self-employed segment, the search history and the
 * single-match shortcut. Rows are read as arrays of texts, with row[0] being the name.
 */
using System.Linq;
using System.Threading.Tasks;
using CyvoVik.XForms.Controls;
using CyvoVik.XForms.Data.Interfaces.Provinces.Model;
using CyvoVik.XForms.Pages.Browser;
using CyvoVik.XForms.Pages.Company;
using Xamarin.Forms;
using Xunit;

namespace CyvoVik.XForms.Tests.Jobs.Search
{
    /// <summary>Searching companies by name on the browser's first tab.</summary>
    [Collection("App")]
    public class CompanySearchTests
    {
        readonly AppHost app;
        readonly Ui ui;
        readonly Browse browse;

        public CompanySearchTests(AppHost app)
        {
            this.app = app;
            ui = new Ui(app);
            browse = new Browse(app);
        }

        [Fact]
        public async Task ACompanySearchListsPagesFiltersAndIsRemembered()
        {
            var tab = await browse.Tab<CompanyBrowsePage>();
            var results = tab.FindByName<ListViewWithEmptySupport>("Results");
            var noResults = results.FindByName<Label>("NoResultsLabel");

            // "sl" gives a first page of 10 names that all end in " SL", and scrolling to the end
            // loads a second page for 20.
            browse.Search(tab, "sl");
            Assert.All(browse.WaitForRows(results.List, 10), row => Assert.EndsWith(" SL", row[0]));
            browse.ScrollToEnd(results.List);
            browse.WaitForRows(results.List, 20);

            browse.Pick(tab.FindByName<View>("ProvincesPicker"), "Málaga");
            Assert.Equal(new[] { "HOTEL COSTA DEL SOL MALAGA SL", "SOFTWARE MALAGA VALLEY SL" }, browse.WaitForRows(results.List, 2).Select(r => r[0]));
            // With the SELFEMPLOYED segment chosen there is no match, so the no-results label
            // shows. Typing a new text keeps the chosen province.
            ui.Tap(ui.OnMain(() => Ui.All(tab).OfType<SegmentedCell>().Single(c => c.TabId == "SELFEMPLOYED")));
            ui.WaitUntil(() => noResults.IsVisible, "no self-employed SL in Málaga, yet no message");
            ui.Type(browse.SearchEntry(tab), "sl m");
            Assert.Equal("Málaga", ui.OnMain(() => (tab.FindByName<CustomPickerWithDefaultElement>("ProvincesPicker").SelectedItem as Province)?.Literal));

            // The history lists "sl" first, and tapping it reruns that search with a full first
            // page.
            var history = browse.BackToHistory(tab);
            Assert.Equal("sl", browse.Rows(history).First()[0]);
            browse.TapRow(history, "sl");
            browse.WaitForRows(results.List, 10);
        }

        [Fact]
        public async Task ASearchWithOneMatchOpensThatCompanysCard()
        {
            var tab = await browse.Tab<CompanyBrowsePage>();

            // A search with a single match opens that company's card directly, without a list.
            browse.Search(tab, "robótica");

            Assert.Equal("A22412175", Browse.Nif(ui.WaitForPage<CompanyMasterPage>()));
        }
    }
}
