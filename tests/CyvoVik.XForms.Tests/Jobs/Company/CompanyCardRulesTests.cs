/*
 * Checks the rules behind the company card inside a running app: how the Linker routes each link
 * type, which info block the builder makes from each group the server returns for a card or a paid
 * report, and how a CompanyViewModel's favourite and surveillance switches react to the server.
 * Every test first calls AppHost.StartOver with its login, so the bookmarks, watches and paid
 * payments it prepares belong to that session. Page checks read Launcher.Screen.Shown on the main
 * page and the app's navigation stack. Switch checks listen to the view model's change events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CyvoVik.XForms.Data;
using CyvoVik.XForms.Data.Interfaces.Browser.AdministratorBrowse.Model;
using CyvoVik.XForms.Data.Interfaces.Common.Model;
using CyvoVik.XForms.Data.Interfaces.Company;
using CyvoVik.XForms.Data.Interfaces.Payment;
using CyvoVik.XForms.Data.Interfaces.Payment.Model;
using CyvoVik.XForms.Data.Interfaces.Surveillance;
using CyvoVik.XForms.Pages.Admin;
using CyvoVik.XForms.Pages.Company;
using CyvoVik.XForms.Pages.Login;
using CyvoVik.XForms.Pages.Payment;
using CyvoVik.XForms.Utils.Enum;
using CyvoVik.XForms.ViewModels.Browser;
using CyvoVik.XForms.ViewModels.Company;
using CyvoVik.XForms.ViewModels.InfoBlocks;
using Xamarin.Forms;
using static CyvoVik.XForms.Tests.Users;
using Xunit;

namespace CyvoVik.XForms.Tests.Jobs.Company
{
    /// <summary>The rules the company-card jobs rest on: the Linker's routes, the info blocks built from the server's trees, the favourite and surveillance toggles.</summary>
    [Collection("App")]
    public class CompanyCardRulesTests
    {
        /// <summary>
        /// The AppHost comes from the shared "App" collection and is restarted at the top of every
        /// test.
        /// </summary>
        readonly AppHost app;
        readonly Ui ui;

        /// <summary>
        /// xUnit builds a new instance for each test and passes in the collection's AppHost, so
        /// each test gets a fresh Ui around the same host.
        /// </summary>
        public CompanyCardRulesTests(AppHost app)
        {
            this.app = app;
            ui = new Ui(app);
        }

        /// <summary>
        /// The links that callers and the server send and no page takes over, followed from the
        /// browser: a report opens its card and asks for the purchase, the login opens the login
        /// page, a purchase option is no place to go.
        /// </summary>
        [Theory]
        [InlineData(Lint.TO_INF_EMP, typeof(CompanyMasterPage), typeof(PurchaseItemPage), null)]
        [InlineData(Lint.TO_INF_ADM, typeof(AdminPage), typeof(PurchaseItemPage), null)]
        [InlineData(Lint.TO_LOGIN, null, typeof(LoginPage), null)]
        [InlineData(Lint.TO_CLI, null, null, "Can't follow this link, ensure that the action is registered.")]
        public async Task TheLinkerFollowsEachRouteToItsPage(Lint lint, Type card, Type top, string error)
        {
            // The browser page that StartOver returns is kept so the error row can prove the app
            // never left it.
            var browser = await app.StartOver(ANA, ANA_PASSWORD);
            // Only TO_INF_ADM gets an AdministratorBrowseResultViewModel. Every other row,
            // including TO_LOGIN and TO_CLI, gets a LinkCompanyResultViewModel for Card.HORNOS.
            object parameter = lint == Lint.TO_INF_ADM
                ? new AdministratorBrowseResultViewModel(new AdministratorListItem { Nombre = "ORTEGA RUIZ MANUEL" }, "")
                : new XForms.App.LinkCompanyResultViewModel(Card.HORNOS);

            await ui.OnMain(() => Linker.FollowLink(lint, parameter));

            // A route with no registered action raises a dialog with this text. After the dialog
            // is accepted, the shown page must still be the same browser instance.
            if (error != null)
            {
                Card.Accept(ui, error);
                Assert.Same(browser, ui.OnMain(() => Launcher.Screen.Shown(Application.Current.MainPage)));
                return;
            }
            // For the report routes, top is the purchase page pushed over the card, so the card
            // sits one below it. With a stack of [browser, CompanyMasterPage, PurchaseItemPage],
            // stack[Count - 2] is the CompanyMasterPage.
            ui.WaitUntil(() => top.IsInstanceOfType(Launcher.Screen.Shown(Application.Current.MainPage)), $"no {top.Name}");
            var stack = ui.OnMain(() => XForms.App.Current.Navigation.NavigationStack.ToList());
            if (card != null)
                Assert.IsType(card, stack[stack.Count - 2]);
            // This pops the purchase page that the report routes pushed, leaving the card on top.
            if (top == typeof(PurchaseItemPage))
                await ui.OnMain(() => XForms.App.Current.Navigation.PopAsync());
        }

        /// <summary>What CyvoVik.XForms' builder makes of the values the server sends in a company's card and report.</summary>
        [Theory]
        [InlineData(null, false, "Domicilio", "AddressInfo")]
        [InlineData(null, false, "Teléfono", "RestrictedInfo TO_LOGIN B10000008")]
        [InlineData(ANA, false, "Teléfono", "PhoneInfo")]
        [InlineData(ANA, false, "Correo electrónico", "EmailInfo")]
        [InlineData(ANA, false, "Web", "UrlInfo")]
        [InlineData(ANA, false, "Capital social", "TextInfo 60.000 €")]
        [InlineData(ANA, false, "Ventas 2023", "RestrictedInfo TO_INF_EMP ")]
        [InlineData(ANA, false, "ORTEGA RUIZ MANUEL", "PersonInfo TO_FICHA_ADM ORTEGA RUIZ MANUEL")]
        [InlineData(CARLOS, true, "Evolución", "CarouselSlideInfoGroup[TitledInfoGroup[AreaChartInfo],TitledInfoGroup[AreaChartInfo]]")]
        public async Task TheServersValuesBecomeTheirInfoBlocks(string user, bool report, string literal, string expected)
        {
            // A null user starts the app with no named login. Any user other than ANA is paired
            // with CARLOS_PASSWORD.
            await app.StartOver(user, user == ANA ? ANA_PASSWORD : CARLOS_PASSWORD);
            List<Data.Interfaces.GenericValueStructure.ValueGroup> groups;
            if (report)
            {
                // The report is fetched only after a unit company purchase of Card.PAID gets a
                // card payment reference and that payment is marked paid.
                var item = new PurchaseItem { Key = Card.PAID, PurchaseType = PurchaseType.Company, ContractType = "UNIDAD", Lint = Lint.TO_TPV };
                await app.MarkPaid((await Services.PaymentService.GetPaymentReference(item, PaymentMethod.Card)).ReferenciaPago.IdPago);
                groups = (await Services.CompanyDetailService.GetReportInfo(Card.PAID, null, null)).Etiqueta.Agrupacion.ToList();
            }
            else
                groups = (await Services.CompanyDetailService.GetCardInfo(Card.HORNOS, null)).Etiqueta.Agrupacion.ToList();

            // Each server group is built into an element tree and flattened, so nested blocks can
            // be found by their literal as well.
            var blocks = groups.Select(InfoBlocksBuilder.Build).SelectMany(Flatten);

            // The first element whose InfoBlock.Name or TitledInfoGroup.GroupText equals the
            // literal is described. If no element matches, First throws and that row fails.
            Assert.Equal(expected, Describe(blocks.First(b => (b as InfoBlock)?.Name == literal || (b as TitledInfoGroup)?.GroupText == literal)));
        }

        /// <summary>
        /// Yields the element, then recurses into the children of any InfoGroup; a non-group yields
        /// only itself. A group G holding [A, H[B]] gives G, A, H, B.
        /// </summary>
        static IEnumerable<IInfoElement> Flatten(IInfoElement element) =>
            new[] { element }.Concat((element as InfoGroup)?.InfoElements.SelectMany(Flatten) ?? Enumerable.Empty<IInfoElement>());

        /// <summary>
        /// Cases are tried in order and the first match wins. Redirecting blocks show their target
        /// and key, the four contact types show only their type name, and groups are described
        /// recursively. Two titled area-chart groups in a carousel become
        /// "CarouselSlideInfoGroup[TitledInfoGroup[AreaChartInfo],TitledInfoGroup[AreaChartInfo]]".
        /// </summary>
        static string Describe(IInfoElement element)
        {
            switch (element)
            {
                case RestrictedInfo restricted: return $"RestrictedInfo {restricted.RedirectTo} {restricted.RedirectKey}";
                case PersonInfo person: return $"PersonInfo {person.RedirectTo} {person.RedirectKey}";
                case AddressInfo _: case PhoneInfo _: case EmailInfo _: case UrlInfo _: return element.GetType().Name;
                case TextInfo text: return $"TextInfo {text.Text}";
                case InfoGroup group: return $"{group.GetType().Name}[{string.Join(",", group.InfoElements.Select(Describe))}]";
                default: return element.GetType().Name;
            }
        }

        /// <summary>
        /// The card's favourite and surveillance switches: the state the card came with, no call
        /// when nothing changes, and a refused change leaves the state as it was and says so again
        /// to the switches.
        /// </summary>
        [Theory]
        [InlineData("favourites", true, true, true, new bool[0])]
        [InlineData("favourites", true, false, false, new[] { true })]
        [InlineData("surveillance", true, false, false, new[] { true })]
        public async Task TheSwitchesFollowWhatTheServerAccepts(string list, bool listedWhenOpened, bool listedWhenSwitched, bool wanted, bool[] heard)
        {
            const string nif = "B62406947";
            await app.StartOver(ANA, ANA_PASSWORD);
            // Choosing add and remove by list lets the favourite rows and the surveillance row
            // share one body.
            Func<Task> add = list == "favourites"
                ? () => Services.BookmarkService.AddCompanyBookmark(new CompanyListItem { NIF = nif })
                : () => Services.SurveillanceService.AddAsync(nif, SurveillanceTypeEnum.Company);
            Func<Task> remove = list == "favourites"
                ? () => Services.BookmarkService.DeleteCompanyBookmark(nif)
                : () => Services.SurveillanceService.DeleteAsync(nif, SurveillanceTypeEnum.Company);
            // The entry is added before the card is fetched, so the view model starts out listed.
            if (listedWhenOpened)
                await add();
            var company = new CompanyViewModel(new CompanyListItem { NIF = nif }, await Services.CompanyDetailService.GetCardInfo(nif, null));
            // Removing the entry after the card is built leaves the card believing it is listed
            // while the server no longer holds the entry. In the second row, the switch to false
            // then ends with one event saying true and the state still true.
            if (listedWhenOpened && !listedWhenSwitched)
                await remove();
            // The list collects every value raised by either event, in order. In the first row the
            // card is already listed and the switch asks for true, so nothing is heard.
            var told = new List<bool>();
            company.IsInFavouritesChanged += (s, listed) => told.Add(listed);
            company.IsInSurveillanceChanged += (s, listed) => told.Add(listed);

            ui.OnMain(() =>
            {
                if (list == "favourites")
                    company.ChangeFavouritesStatus(wanted);
                else
                    company.ChangeSurveillanceStatus(wanted);
            });
            // The switch completes asynchronously, so the assertions wait until IsBusy drops.
            ui.WaitUntil(() => !company.IsBusy, "the switch stayed busy");

            Assert.Equal(heard, told);
            Assert.True(list == "favourites" ? company.IsInFavourites : company.IsInSurveillance);
            // An entry the server still holds is removed at the end so it does not stay on the
            // account.
            if (listedWhenSwitched)
                await remove();
        }
    }
}
