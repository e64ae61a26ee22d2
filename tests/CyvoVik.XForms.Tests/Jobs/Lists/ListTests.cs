/*
 * Drives the Favoritos and Vigilancia lists through the app menu for a freshly created user.
 * Entries are added directly through BookmarkService or SurveillanceService, then the menu page is
 * opened and its list is checked for rows, filtering, deletion, paging, the empty notice and
 * opening a company. Deletions made on the page are then confirmed by loading the same list from
 * the service. The two constants serve both as the menu texts that are tapped and as the selector
 * that Add and Open use.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CyvoVik.XForms.Controls;
using CyvoVik.XForms.Data.Exceptions;
using CyvoVik.XForms.Data.Interfaces.Admin;
using CyvoVik.XForms.Data.Interfaces.Company;
using CyvoVik.XForms.Data.Interfaces.Surveillance;
using CyvoVik.XForms.Pages.Bookmark;
using CyvoVik.XForms.Pages.Company;
using CyvoVik.XForms.Pages.Surveillance;
using CyvoVik.XForms.Pages.Utils;
using CyvoVik.XForms.ViewModels.Bookmark;
using CyvoVik.XForms.ViewModels.Surveillance;
using Xamarin.Forms;
using Xunit;
using static CyvoVik.XForms.Data.Services;

namespace CyvoVik.XForms.Tests.Jobs.Lists
{
    /// <summary>My favourites and my watch list, from the menu.</summary>
    [Collection("App")]
    public class ListTests
    {
        /// <summary>
        /// Add and Open treat any name other than FAVOURITES as the watch list.
        /// </summary>
        const string FAVOURITES = "Favoritos", WATCHED = "Vigilancia";
        readonly Ui ui;
        readonly Steps steps;

        public ListTests(AppHost app)
        {
            ui = new Ui(app);
            steps = new Steps(app, ui);
        }

        /// <summary>
        /// Favourites are stored as a bookmark carrying only the NIF. Watches are company-type
        /// surveillance entries.
        /// </summary>
        static Task Add(string list, string nif) => list == FAVOURITES
            ? BookmarkService.AddCompanyBookmark(new CompanyListItem { NIF = nif })
            : SurveillanceService.AddAsync(nif, SurveillanceTypeEnum.Company);

        /// <summary>The page the menu entry opens and the list it shows.</summary>
        ListView Open(string list)
        {
            steps.TapMenu(list);
            // The page type awaited depends on the list, but both pages hold a
            // ListViewWithEmptySupport named Results, whose inner ListView is what the tests read.
            Page page = list == FAVOURITES ? ui.WaitForPage<BookmarkPage>() : ui.WaitForPage<CompanySurveillancePage>();
            return page.FindByName<ListViewWithEmptySupport>("Results").List;
        }

        [Fact]
        public async Task MyFavouritesAreFilteredDeletedAndOpenTheirCompany()
        {
            await steps.StartAsNewUser();
            var nifs = await Steps.CompanyNifs(3);
            foreach (var nif in nifs)
                await Add(FAVOURITES, nif);

            var list = Open(FAVOURITES);
            // The middle row is kept so the filter has rows to drop on both sides.
            var rows = steps.Rows<BookmarkResultViewModel>(list, 3);
            var kept = rows[1];
            // The filter text is the kept CIF in lower case, so the list must narrow to that row
            // whatever the case. The search Entry is the only one two parents above the list.
            ui.Type(ui.OnMain(() => Ui.All(list.Parent.Parent).OfType<Entry>().Single()), kept.CIF.ToLowerInvariant());
            ui.WaitUntil(() => list.ItemsSource.Cast<BookmarkResultViewModel>().Select(r => r.CIF).SequenceEqual(new[] { kept.CIF }), "the filter never kept the one row");

            // After filtering, row 0 is the kept row. Once it is deleted, the list must show the
            // other two entries and none with the kept CIF.
            steps.RowAction(list, 0, "Borrar");
            ui.WaitUntil(() => list.ItemsSource.Cast<BookmarkResultViewModel>().All(r => r.CIF != kept.CIF) && list.ItemsSource.Cast<object>().Count() == 2,
                "the deleted row stayed");
            Assert.DoesNotContain(kept.CIF, (await BookmarkService.LoadAsync()).Lista_Entidades.Entidad.Select(b => b.NIF));

            // With the middle entry gone, row 0 is the first original row, and its name becomes
            // the opened card's title.
            steps.TapRow(list, 0);
            var company = ui.WaitForPage<CompanyMasterPage>();
            Assert.Equal(rows[0].Name, ui.OnMain(() => company.Title));
        }

        [Fact]
        public async Task MyWatchedCompaniesAreDeletedOpenTheirCompanyAndExplainTheWatch()
        {
            await steps.StartAsNewUser();
            var nifs = await Steps.CompanyNifs(2);
            foreach (var nif in nifs)
                await Add(WATCHED, nif);

            var list = Open(WATCHED);
            var rows = steps.Rows<CompanySurveillanceResultViewModel>(list, 2);
            // Deleting row 0 must leave only the second entry, both on the page and in the
            // server's watch list.
            steps.RowAction(list, 0, "Borrar");
            ui.WaitUntil(() => list.ItemsSource.Cast<CompanySurveillanceResultViewModel>().Select(r => r.CIF).SequenceEqual(new[] { rows[1].CIF }), "the deleted row stayed");
            Assert.Equal(new[] { rows[1].CIF }, (await SurveillanceService.LoadAsync(SurveillanceTypeEnum.Company)).Lista_Entidades.Entidad.Select(w => w.NIF));

            // The watch page's InfoLabel opens a WebPage, and the test checks the URL of its
            // single WebView.
            var page = ui.WaitForPage<CompanySurveillancePage>();
            ui.Tap(page.FindByName<Label>("InfoLabel"));
            var info = ui.WaitForPage<WebPage>();
            Assert.Equal("https://www.cyvovik.com/vigilancia", ui.OnMain(() => ((UrlWebViewSource)Ui.All(info).OfType<WebView>().Single().Source).Url));
            // The web page is popped so the watch list is on top again before its row is tapped.
            ui.OnMain(() => info.Navigation.PopAsync());

            // Row 0 is now the entry that survived the deletion.
            steps.TapRow(list, 0);
            var company = ui.WaitForPage<CompanyMasterPage>();
            Assert.Equal(rows[1].Name, ui.OnMain(() => company.Title));
        }

        /// <summary>A page of the server holds 10 entries: the next loads when the user scrolls to the last row.</summary>
        [Theory]
        [InlineData(FAVOURITES, 0)]
        [InlineData(FAVOURITES, 12)]
        [InlineData(WATCHED, 0)]
        [InlineData(WATCHED, 12)]
        public async Task AListShowsItsFirstPageThenTheNextOneOrSaysItIsEmpty(string name, int count)
        {
            await steps.StartAsNewUser();
            foreach (var nif in await Steps.CompanyNifs(count))
                await Add(name, nif);

            // With 12 entries, the first page shows 10 rows, and scrolling to index 9, the last
            // row, loads the remaining 2 for 12 in all. With none, the parent control's
            // NoResultsLabel becomes visible and ItemsSource stays empty.
            var list = Open(name);
            if (count == 0)
            {
                ui.WaitUntil(() => ((ListViewWithEmptySupport)list.Parent).FindByName<Label>("NoResultsLabel").IsVisible, "no empty-list notice");
                Assert.Empty(list.ItemsSource.Cast<object>());
                return;
            }
            Assert.Equal(10, steps.Rows<object>(list, 10).Count);
            steps.ScrollTo(list, 9);
            Assert.Equal(count, steps.Rows<object>(list, count).Count);
        }

        /// <summary>Companies are watched as type 1 and officers as type 2: the Vigilancia list shows the companies only.</summary>
        [Fact]
        public async Task TheWatchListShowsTheWatchedCompaniesAndNotTheWatchedOfficers()
        {
            // One company and one officer are watched under separate surveillance types, and the
            // Vigilancia list must show only the company's NIF.
            await steps.StartAsNewUser();
            var nif = (await Steps.CompanyNifs(1)).Single();
            await SurveillanceService.AddAsync(nif, SurveillanceTypeEnum.Company);
            await SurveillanceService.AddAsync("NAVARRO PRIETO ELENA", SurveillanceTypeEnum.Administrator);

            var list = Open(WATCHED);

            ui.WaitUntil(() => list.ItemsSource.Cast<CompanySurveillanceResultViewModel>().Select(r => r.CIF).SequenceEqual(new[] { nif }), "the list is not the one company");
        }
    }
}
