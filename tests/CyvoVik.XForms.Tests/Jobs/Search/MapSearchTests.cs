/*
 * Exercises the location search end to end: each test opens the LocationBrowsePage tab (or starts
 * as a guest), searches or taps a control, waits for the LocationTabbedPage, and then checks the
 * pins of its ExtendedMap, the count label, the filter menu, the callouts and the result list. The
 * fields built in the constructor all wrap the one AppHost that the "App" collection hands in. The
 * private helpers at the end factor out repeated steps. MapOfMadrid opens the map and moves it to
 * a region whose company count is known, so the tests that use it call it first. The expected
 * values are counts, NIFs and label texts that the server's data is expected to produce.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CyvoVik.XForms.Controls;
using CyvoVik.XForms.Pages.Browser;
using CyvoVik.XForms.Pages.Company;
using CyvoVik.XForms.Pages.Login;
using CyvoVik.XForms.Pages.Payment;
using CyvoVik.XForms.Pages.Welcome;
using CyvoVik.XForms.Popups;
using Xamarin.Forms;
using static CyvoVik.XForms.Tests.Users;
using Xamarin.Forms.Maps;
using Xunit;

namespace CyvoVik.XForms.Tests.Jobs.Search
{
    /// <summary>Companies on the map of the browser's third tab.</summary>
    [Collection("App")]
    public class MapSearchTests
    {
        readonly AppHost app;
        readonly Ui ui;
        readonly Browse browse;

        /// <summary>
        /// The AppHost comes from the "App" collection fixture, so every test class in that
        /// collection drives the same app, and xUnit runs those tests one after another, never in
        /// parallel.
        /// </summary>
        public MapSearchTests(AppHost app)
        {
            this.app = app;
            ui = new Ui(app);
            browse = new Browse(app);
        }

        [Fact]
        public async Task CompaniesAroundAnAddressShowOnTheMapAndReloadWhenItMoves()
        {
            var tab = await browse.Tab<LocationBrowsePage>();

            browse.Search(tab, "Calle de Alcalá, Madrid");
            var page = ui.WaitForPage<LocationTabbedPage>();
            var mapPage = page.FindByName<MapPage>("ResultMap");
            var map = mapPage.FindByName<ExtendedMap>("SearchResultsMap");
            var total = page.FindByName<Label>("LabelCompanyCount");
            // Pins are compared by NIF as an exact ordered sequence, so a missing pin or any extra
            // pin fails the wait.
            ui.WaitUntil(() => map.CustomPins.Select(p => p.NIF).SequenceEqual(new[] { "A14137392" }), "the street's pin never showed");
            // This is checked only after the pins match, so the total label is expected to have
            // updated by then.
            Assert.Equal("1 resultados", total.Text);

            // The second search is made from the map page itself, not from the tab, and must
            // replace the earlier pin with the new address's company.
            browse.Search(mapPage, "Carrer de Provença 250, Barcelona");
            ui.WaitUntil(() => map.CustomPins.Select(p => p.NIF).SequenceEqual(new[] { "B21033048" }), "the map's own search never reloaded the pins");
            // Moving the region to a 5 km radius around this center must by itself trigger a
            // reload; the check below expects 4 pins and a total of "4 resultados" in the same
            // predicate, so both must be updated.
            ui.OnMain(() => map.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(41.39, 2.17), Distance.FromKilometers(5))));
            ui.WaitUntil(() => map.CustomPins.Count == 4 && total.Text == "4 resultados", "moving the map never reloaded the pins");

            // After going back, the tab's entry must show the search last made on the map page,
            // not the one first typed on the tab.
            browse.Back();
            ui.WaitForPage<LocationBrowsePage>();
            var entry = browse.SearchEntry(tab);
            ui.WaitUntil(() => entry.Text == "Carrer de Provença 250, Barcelona", "back never handed the map's search to the tab");
        }

        [Fact]
        public async Task AnAddressTheGeocoderDoesNotKnowIsReportedAsNotFound()
        {
            var tab = await browse.Tab<LocationBrowsePage>();

            browse.Search(tab, "Plaza Mayor, Tordesillas");
            // An address with no match is expected to produce a card with this text, and no
            // LocationTabbedPage is waited for.
            Company.Card.Accept(ui, "No se ha encontrado la ubicación");
        }

        [Fact]
        public async Task CompaniesAroundMyPositionShowOnTheMap()
        {
            var tab = await browse.Tab<LocationBrowsePage>();

            // Geo.At's result is disposed when the block ends, so whatever it sets up covers only
            // the tap and the checks inside the block.
            using (Geo.At("40.4115,-3.699"))
            {
                ui.Tap(tab.FindByName<View>("SearchAtMyLocationButton"));
                var page = ui.WaitForPage<LocationTabbedPage>();
                // Total waits for the count first, so that Single() below runs on a map that has
                // finished loading.
                Total(page, 1);
                Assert.Equal("B10000008", Map(page).CustomPins.Single().NIF);
            }
        }

        [Fact]
        public async Task TheMapsCompaniesAreFilteredBySectorTurnoverAndStaffFromTheServersLists()
        {
            // A 5 km radius must hold exactly 8 companies before any filter is set.
            var page = await MapOfMadrid(5, 8);

            var sectors = FilterList(page, "sectorFilterBtn");
            // The sector list must show the server's 14 rows.
            Assert.Equal(14, browse.Rows(sectors).Length);
            browse.TapRow(sectors, "Comercio y reparación de vehículos");
            // Each pick is applied before the next list opens; FilterList reopens the menu only
            // when it is not already shown.
            Apply(page);
            var turnover = FilterList(page, "facturacionFilterBtn");
            Assert.Equal(new[] { "Menos de 300.000 €", "De 300.000 € a 1 millón €", "De 1 a 6 millones €", "De 6 a 30 millones €", "Más de 30 millones €" },
                browse.Rows(turnover).Select(r => r[0]));
            browse.TapRow(turnover, "De 1 a 6 millones €");
            Apply(page);
            browse.TapRow(FilterList(page, "empleadosFilterBtn"), "De 10 a 49 empleados");
            Apply(page);
            var menu = page.FindByName<LocationFilterPage>("FilterMenu");
            // Subset allows other labels in the menu, but all three chosen values must be among
            // them.
            Assert.Subset(ui.OnMain(() => Ui.All(menu).OfType<Label>().Select(l => l.Text).ToHashSet()),
                new[] { "Comercio y reparación de vehículos", "De 1 a 6 millones €", "De 10 a 49 empleados" }.ToHashSet());
            // One more Apply, with all three filters set, must leave a single company on the map.
            Apply(page);

            Total(page, 1);
            Assert.Equal("A11379138", Map(page).CustomPins.Single().NIF);
        }

        [Fact]
        public async Task TheMapsCompaniesAreFilteredByTheTwinsOfOneOfThem()
        {
            // The 600 km radius, which must hold 38 companies, has to be wide enough to take in
            // both twins.
            var page = await MapOfMadrid(600, 38);

            // The twin filter's list has its own name, so it is passed explicitly instead of the
            // default.
            var twins = FilterList(page, "gemelasFilterBtn", "TwinFilterList");
            browse.TapRow(twins, "GARCIA MORENO LAURA");
            var menu = page.FindByName<LocationFilterPage>("FilterMenu");
            var preset = new[] { "GARCIA MORENO LAURA", "Actividades profesionales, científicas y técnicas", "Menos de 300.000 €", "Sin asalariados" };
            // Picking a company fills the menu with its name and its sector, turnover and staff
            // values; the wait passes only once all four labels are present.
            ui.WaitUntil(() => preset.All(Ui.All(menu).OfType<Label>().Select(l => l.Text).Contains), "the menu never showed the company picked and its filters");
            Apply(page);

            Total(page, 2);
            // The NIFs are sorted before comparing, because the order of the pins is not part of
            // the expectation.
            Assert.Equal(new[] { "26172835P", "34814804A" }, Map(page).CustomPins.Select(p => p.NIF).OrderBy(n => n));
        }

        [Fact]
        public async Task ACompanyOpensFromTheListAndFromAPinsCallout()
        {
            var page = await MapOfMadrid(5, 8);

            // The toggle switches to the result list; it is tapped again further down to go back
            // to the map before a pin is tapped.
            ui.Tap(page.FindByName<Frame>("ToggleFrame").Content);
            var list = page.FindByName<LocationResultPage>("ResultList").FindByName<ListView>("SearchResultsList");
            // The test waits for all 8 rows, so the row it needs is loaded before the tap.
            browse.WaitForRows(list, 8);
            browse.TapRow(list, "HORNOS ORTEGA SL");
            Assert.Equal("B10000008", Browse.Nif(ui.WaitForPage<CompanyMasterPage>()));

            browse.Back();
            ui.WaitForPage<LocationTabbedPage>();
            ui.Tap(page.FindByName<Frame>("ToggleFrame").Content);
            var callout = TapPin(page, "A11379138");
            Assert.Subset(ui.OnMain(() => Ui.All(callout).OfType<Label>().Select(l => l.Text).ToHashSet()),
                new[] { "TALLERES MECANICOS ARANDA SA", "Comercio y reparación de vehículos", "De 1 a 6 millones €" }.ToHashSet());
            // The first view in the callout with a gesture recognizer is taken as the one that
            // opens the company; the directions test relies on the last one, so the order of these
            // views matters.
            ui.Tap(ui.OnMain(() => Ui.All(callout).OfType<View>().First(v => v.GestureRecognizers.Count > 0)));
            Assert.Equal("A11379138", Browse.Nif(ui.WaitForPage<CompanyMasterPage>()));
        }

        [Fact]
        public async Task APinOfSeveralCompaniesListsThemAndOneOpensATapOnTheMapHidesTheList()
        {
            var tab = await browse.Tab<LocationBrowsePage>();
            browse.Search(tab, "Paseo de la Castellana, Madrid");
            var page = ui.WaitForPage<LocationTabbedPage>();
            var map = Map(page);
            ui.WaitUntil(() => map.CustomPins.Any(p => p.Type == Utils.Enum.TipoPinEnum.MULTIPLE), "no pin of several companies");

            // Single throws unless exactly one pin groups several companies.
            ui.OnMain(() => map.CustomPins.Single(p => p.Type == Utils.Enum.TipoPinEnum.MULTIPLE).Pin.SendMarkerClick());
            var several = page.FindByName<MapPage>("ResultMap").FindByName<MultipleCallOut>("MultipleCallOutView");
            ui.WaitUntil(() => several.IsVisible, "the pin's list never showed");
            var list = ui.OnMain(() => Ui.All(several).OfType<ListView>().Single());
            // The names are sorted because the list's order is not asserted.
            Assert.Equal(new[] { "ARQUITECTURA Y PROYECTOS CASTELLANA SL", "CONSULTORA NORTE DIGITAL SL" }, browse.WaitForRows(list, 2).Select(r => r[0]).OrderBy(n => n));
            // A click at the centre of the visible region stands for a tap on empty map and must
            // hide the list.
            ui.OnMain(() => map.SendMapClicked(map.VisibleRegion.Center));
            ui.WaitUntil(() => !several.IsVisible, "a tap on the map left the list");

            // The marker is clicked again, and the ListView captured earlier is reused, so the
            // same list instance must be the one shown again.
            ui.OnMain(() => map.CustomPins.Single(p => p.Type == Utils.Enum.TipoPinEnum.MULTIPLE).Pin.SendMarkerClick());
            browse.TapRow(list, "CONSULTORA NORTE DIGITAL SL");
            var callout = page.FindByName<MapPage>("ResultMap").FindByName<SimpleCallOut>("CallOutView");
            ui.WaitUntil(() => callout.IsVisible, "the company's callout never showed");
            ui.Tap(ui.OnMain(() => Ui.All(callout).OfType<View>().First(v => v.GestureRecognizers.Count > 0)));
            Assert.Equal("B12758264", Browse.Nif(ui.WaitForPage<CompanyMasterPage>()));
        }

        [Fact]
        public async Task DirectionsToACompanyOpenTheRouteOnTheMapsApp()
        {
            var page = await MapOfMadrid(5, 8);
            var callout = TapPin(page, "B10000008");
            // The last view with a gesture recognizer is taken as the directions action.
            var directions = ui.OnMain(() => Ui.All(callout).OfType<View>().Last(v => v.GestureRecognizers.Count > 0));

            // Console output is captured because the directions tap is expected to print an
            // "[open]" line with the route's destination.
            var printed = new StringWriter();
            var console = Console.Out;
            Console.SetOut(printed);
            try
            {
                ui.Tap(directions);
            }
            finally
            {
                // This runs in finally, so Console.Out is restored even if the tap throws.
                Console.SetOut(console);
            }

            // The destination coordinates are the same position that finds this company in
            // CompaniesAroundMyPositionShowOnTheMap.
            Assert.Contains("[open] http://maps.google.com/maps?daddr=@40.4115,-3.699", printed.ToString());
        }

        [Fact]
        public async Task TheAreasMicroDatabaseAsksAGuestToLogInAndThenGoesToItsPurchase()
        {
            // Without logging in, MapOfMadrid restarts the app and continues as a guest.
            var page = await MapOfMadrid(5, 8, logIn: false);
            ui.Tap(page.FindByName<Frame>("ToggleFrame").Content);

            // Single fails if the result list holds no download button or more than one.
            ui.Tap(ui.OnMain(() => Ui.All(page.FindByName<LocationResultPage>("ResultList")).OfType<Button>().Single(b => b.Text == "Descargar base de datos")));
            var dialog = ui.WaitForPopup<OkDialog>();
            Assert.Contains("Tienes que iniciar sesión para continuar", ui.OnMain(() => Ui.All(dialog).OfType<Label>().Select(l => l.Text)));
            ui.Tap(dialog.FindByName<Button>("OkButton"));

            var login = ui.WaitForPage<LoginPage>();
            // The credentials come from the statically imported Users.
            ui.Type(ui.OnMain(() => Ui.All(login.FindByName<View>("userNameEntry")).OfType<Entry>().Single()), ANA);
            ui.Type(ui.OnMain(() => Ui.All(login.FindByName<View>("passwordEntry")).OfType<Entry>().Single()), ANA_PASSWORD);
            ui.Tap(login.FindByName<Button>("LoginButton"));
            // After logging in, the app must go straight to the purchase page rather than back to
            // the map.
            ui.WaitForPage<PurchaseItemPage>();
        }

        /// <summary>The map of the companies around a street in Madrid, moved to this region.</summary>
        async Task<LocationTabbedPage> MapOfMadrid(double radiusKilometers, int companies, bool logIn = true)
        {
            LocationBrowsePage tab;
            // A logged-in run reuses Browse.Tab; a guest run restarts the app and must select the
            // location tab by hand.
            if (logIn)
                tab = await browse.Tab<LocationBrowsePage>();
            else
            {
                await app.StartOver();
                ui.Tap(ui.WaitForPage<WelcomePage>().FindByName<Button>("ContinueAsGuestButton"));
                // The cast assumes CompanyBrowsePage sits directly inside a BrowserPage; any other
                // parent throws InvalidCastException.
                var browser = (BrowserPage)ui.WaitForPage<CompanyBrowsePage>().Parent;
                ui.OnMain(() => browser.CurrentPage = browser.Children.OfType<LocationBrowsePage>().Single());
                tab = ui.WaitForPage<LocationBrowsePage>();
            }
            browse.Search(tab, "Calle de Alcalá, Madrid");
            var page = ui.WaitForPage<LocationTabbedPage>();
            var map = Map(page);
            // The test waits for the first pins before moving, so the region change lands on a
            // loaded map.
            ui.WaitUntil(() => map.CustomPins.Count > 0, "the pins never showed");
            // The centre is fixed and only the radius varies; for example, 5 km gives 8 companies
            // and 600 km gives 38.
            ui.OnMain(() => map.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(40.43, -3.70), Distance.FromKilometers(radiusKilometers))));
            Total(page, companies);
            return page;
        }

        static ExtendedMap Map(LocationTabbedPage page) => page.FindByName<MapPage>("ResultMap").FindByName<ExtendedMap>("SearchResultsMap");

        /// <summary>Waits until the map's total reads this many companies.</summary>
        void Total(LocationTabbedPage page, int companies)
        {
            var total = page.FindByName<Label>("LabelCompanyCount");
            // The message is built when WaitUntil is called, so it shows the total's text at the
            // start of the wait.
            ui.WaitUntil(() => total.Text == $"{companies} resultados", $"the total never read {companies} (it reads {total.Text})");
        }

        /// <summary>Taps the marker of this company's pin, as the platform's map reports it.</summary>
        SimpleCallOut TapPin(LocationTabbedPage page, string nif)
        {
            var map = Map(page);
            // Single throws if no pin, or more than one pin, has this NIF.
            ui.OnMain(() => map.CustomPins.Single(p => p.NIF == nif).Pin.SendMarkerClick());
            var callout = page.FindByName<MapPage>("ResultMap").FindByName<SimpleCallOut>("CallOutView");
            ui.WaitUntil(() => callout.IsVisible, "the pin's callout never showed");
            return callout;
        }

        /// <summary>Opens the map's filter menu (if it is not open) and, in it, the list of the filter with this button.</summary>
        ListView FilterList(LocationTabbedPage page, string button, string list = "LocationFilterList")
        {
            var menu = page.FindByName<LocationFilterPage>("FilterMenu");
            // The frame is tapped only while the menu is hidden, so consecutive calls use the menu
            // that is already open.
            if (!ui.OnMain(() => menu.IsShown))
                ui.Tap(page.FindByName<MapPage>("ResultMap").FindByName<Frame>("FilterFrame").Content);
            ui.WaitUntil(() => menu.IsShown, "the filter menu never showed");
            ui.Tap(menu.FindByName<View>(button));
            // The list is looked up in the menu's content after the button's tap; NotNull fails if
            // that tap showed no list with this name.
            var shown = ui.OnMain(() => menu.Content.FindByName<ListView>(list));
            Assert.NotNull(shown);
            return shown;
        }

        /// <summary>Taps the apply button that shows in the filter menu.</summary>
        void Apply(LocationTabbedPage page)
        {
            var menu = page.FindByName<LocationFilterPage>("FilterMenu");
            // Single fails unless the menu shows exactly one "Aplicar" button.
            ui.Tap(ui.OnMain(() => Ui.All(menu.Content).OfType<Button>().Single(b => b.Text == "Aplicar")));
        }
    }
}
