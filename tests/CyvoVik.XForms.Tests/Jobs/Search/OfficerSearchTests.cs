/*
 * Checks the officer search on AdministratorBrowsePage: results load in pages as the list scrolls,
 * the term is kept in the history, a history row runs the search again, and a result opens
 * AdminPage bound to that officer.
 */
using System.Linq;
using System.Threading.Tasks;
using CyvoVik.XForms.Controls;
using CyvoVik.XForms.Pages.Admin;
using CyvoVik.XForms.Pages.Browser;
using Xamarin.Forms;
using Xunit;

namespace CyvoVik.XForms.Tests.Jobs.Search
{
    /// <summary>Searching officers by name on the browser's second tab.</summary>
    [Collection("App")]
    public class OfficerSearchTests
    {
        readonly AppHost app;
        readonly Ui ui;
        readonly Browse browse;

        public OfficerSearchTests(AppHost app)
        {
            this.app = app;
            ui = new Ui(app);
            browse = new Browse(app);
        }

        [Fact]
        public async Task AnOfficerSearchPagesIsRememberedAndARowOpensTheOfficersCard()
        {
            var tab = await browse.Tab<AdministratorBrowsePage>();
            var results = tab.FindByName<ListViewWithEmptySupport>("Results").List;

            browse.Search(tab, "ar");
            // The first page holds 10 rows; scrolling to the end must load the rest, 14 in all,
            // with the expected name last.
            browse.WaitForRows(results, 10);
            browse.ScrollToEnd(results);
            Assert.Equal("VARGAS NIETO CRISTINA", browse.WaitForRows(results, 14).Last()[0]);

            // The history's first row is expected to be the term searched last.
            var history = browse.BackToHistory(tab);
            Assert.Equal("ar", browse.Rows(history).First()[0]);
            browse.TapRow(history, "ar");
            browse.WaitForRows(results, 10);
            browse.TapRow(results, "ARANDA GIL FRANCISCO");

            var card = ui.WaitForPage<AdminPage>();
            Assert.Equal("ARANDA GIL FRANCISCO", card.BindingContext.Name);
        }
    }
}
