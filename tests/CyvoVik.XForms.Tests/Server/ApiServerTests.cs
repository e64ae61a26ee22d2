using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CyvoVik.XForms.Data;
using CyvoVik.XForms.Data.Exceptions;
using CyvoVik.XForms.Data.Interfaces.Common.Model;
using CyvoVik.XForms.Data.Interfaces.Company;
using CyvoVik.XForms.Data.Interfaces.GenericValueStructure;
using CyvoVik.XForms.Data.Interfaces.Payment;
using CyvoVik.XForms.Data.Interfaces.Payment.Model;
using CyvoVik.XForms.Data.Interfaces.User.Model;
using CyvoVik.XForms.Pages.Welcome;
using CyvoVik.XForms.Popups;
using Xunit;
using static CyvoVik.XForms.Tests.Users;

namespace CyvoVik.XForms.Tests.Server
{
    /// <summary>The app's jobs through 002's own services against the API stand-in.</summary>
    [Collection("App")]
    public class ApiServerTests
    {
        readonly AppHost server;

        public ApiServerTests(AppHost server)
        {
            this.server = server;
            Services.SessionService.LogOut();
        }

        static Task LogIn(string user, string password) =>
            user == null ? Task.CompletedTask : Services.UserService.LoginAsync(user, password);

        /// <summary>The NIF of the one company a search names (the server answers 301 with it).</summary>
        static async Task<string> OnlyMatch(string term) => (await Services.CompanyBrowseService.SearchAsync(term, null, 0)).Control.CIF;

        static List<Value> AllValues(IEnumerable<ValueGroup> groups) =>
            groups.SelectMany(g => g.Valores.ParsedData.Concat(AllValues(g.Valores.Agrupacion ?? new List<ValueGroup>()))).ToList();

        [Fact]
        public async Task LoginStoresTheSessionTheServerOpened()
        {
            await Services.UserService.LoginAsync(ANA, ANA_PASSWORD);

            var session = Services.SessionService.SessionData;
            Assert.Equal("2", session.TIPO_USUARIO);
            Assert.False(string.IsNullOrEmpty(session.ID_SESS));
            Assert.False(string.IsNullOrEmpty(session.RECONEC));
        }

        [Fact]
        public async Task AWrongPasswordIsRefused()
        {
            await Assert.ThrowsAsync<PasswordErrorException>(() => Services.UserService.LoginAsync(ANA, "not-her-password"));
            Assert.Null(Services.SessionService.SessionData);
        }

        [Theory]
        [InlineData("google-test-token", 1, ANA)]
        [InlineData("facebook-test-token", 2, CARLOS)]
        [InlineData("linkedin-test-token", 3, "lucia.martin@example.com")]
        public async Task SocialSignInTokensLogInTheirUser(string token, int media, string email)
        {
            await Services.UserService.LoginRRSSAsync(token, media);

            Assert.Equal(email, Services.SessionService.SessionData.EMAIL);
        }

        [Fact]
        public async Task CompanySearchPagesThroughEveryMatch()
        {
            var page = await Services.CompanyBrowseService.SearchAsync("sl", null, 0);
            var paging = page.Listado.Paginacion;
            var nifs = page.Listado.Empresas.Select(e => e.NIF).ToList();
            Assert.Equal(paging.Tam_Pagina, nifs.Count);
            while (paging.Posteriores > 0)
            {
                page = await Services.CompanyBrowseService.SearchAsync("sl", null, 0, paging.Posteriores);
                paging = page.Listado.Paginacion;
                nifs.AddRange(page.Listado.Empresas.Select(e => e.NIF));
            }

            Assert.True(paging.Totales > 2 * paging.Tam_Pagina);
            Assert.Equal(paging.Totales, nifs.Distinct().Count());
        }

        [Fact]
        public async Task ASearchWithOneMatchPointsAtItsCardAndOneWithNoneIsEmpty()
        {
            var single = await Services.CompanyBrowseService.SearchAsync("robótica", null, 0);
            Assert.Equal(Lint.TO_FICHA_EMP, single.Control.Lint);
            Assert.Equal(single.Listado.Empresas.Single().NIF, single.Control.CIF);

            await Assert.ThrowsAsync<ListEmptyException>(() => Services.CompanyBrowseService.SearchAsync("zzz no such company", null, 0));
        }

        [Fact]
        public async Task ACompanyCardArrivesWithItsInfoExtraDecoded()
        {
            var nif = await OnlyMatch("robótica");

            var card = await Services.CompanyDetailService.GetCardInfo(nif);

            var extra = card.Etiqueta.Interno.InfoExtra;
            Assert.Equal(nif, extra.NIF);
            Assert.Equal("ROBOTICA MEDITERRANIA SA", extra.Denominacion);
            Assert.Equal("Carrer de Pujades 100", extra.Direccion);
            Assert.Equal("08005", extra.CP);
            Assert.Equal("08", extra.Cod_Provincia);
            Assert.Equal("ES", extra.Cod_Pais);
            Assert.Contains(AllValues(card.Etiqueta.Agrupacion), v => v.Lint == Lint.TO_FICHA_ADM && !string.IsNullOrEmpty(v.Lint_Key));
        }

        [Theory]
        [InlineData(null, null, "CAPADO")]
        [InlineData(ANA, ANA_PASSWORD, "TLF")]
        public async Task ACardShowsContactDataOnlyAfterALogin(string user, string password, string phoneType)
        {
            await LogIn(user, password);
            var nif = await OnlyMatch("robótica");

            var card = await Services.CompanyDetailService.GetCardInfo(nif);

            Assert.Equal(phoneType, AllValues(card.Etiqueta.Agrupacion).Single(v => v.Literal == "Teléfono").Tipo);
        }

        [Fact]
        public async Task ABookmarkAddedIsListedAndOneRemovedIsGone()
        {
            await LogIn(CARLOS, CARLOS_PASSWORD);
            var nif = await OnlyMatch("cerámicas");

            Assert.Equal(1, (await Services.BookmarkService.AddCompanyBookmark(new CompanyListItem { NIF = nif })).Control.Resultado);
            var listed = (await Services.BookmarkService.LoadAsync()).Lista_Entidades.Entidad.Single(b => b.NIF == nif);
            Assert.Equal("CERAMICAS LEVANTE SA", listed.Razon_Social);

            Assert.Equal(1, (await Services.BookmarkService.DeleteCompanyBookmark(nif)).Control.Resultado);
            await Assert.ThrowsAsync<ListEmptyException>(() => Services.BookmarkService.LoadAsync());
        }

        [Fact]
        public async Task AnExpiredSessionIsRenewedWithItsReconnectToken()
        {
            await Services.RegisterService.SignInAsync(new RegisterModel
            {
                Nombre = "Prueba", Apellido = "Sesión", Email = $"prueba-{Guid.NewGuid():N}@example.com", Password = "Prueba1234"
            });
            var nif = await OnlyMatch("mazapanes");
            await Services.BookmarkService.AddCompanyBookmark(new CompanyListItem { NIF = nif });
            var expired = Services.SessionService.Session;
            await server.Expire(expired);

            var bookmarks = await Services.BookmarkService.LoadAsync();

            Assert.NotEqual(expired, Services.SessionService.Session);
            Assert.Equal(nif, bookmarks.Lista_Entidades.Entidad.Single().NIF);
        }

        [Fact]
        public async Task ASessionEndedOnTheServerTellsTheUserAndGoesBackToWelcome()
        {
            var ui = new Ui(server);
            await LogIn(ANA, ANA_PASSWORD);
            ui.OnMain(() => XForms.App.Current.GoToBrowser());
            await Services.UserService.LogOutAsync();

            await Assert.ThrowsAsync<SessionErrorException>(() => Services.BookmarkService.LoadAsync());

            var dialog = ui.WaitForPopup<OkDialog>();
            ui.Tap((Xamarin.Forms.Button)dialog.FindByName("OkButton"));
            ui.WaitForPage<WelcomePage>();
            Assert.Null(Services.SessionService.Session);
        }

        [Theory]
        [InlineData(null, null, PurchaseType.Company, new[] { Lint.TO_LOGIN })]
        [InlineData(ANA, ANA_PASSWORD, PurchaseType.Company, new[] { Lint.TO_CLI, Lint.TO_TPV })]
        [InlineData(CARLOS, CARLOS_PASSWORD, PurchaseType.Company, new[] { Lint.TO_TPV })]
        [InlineData(ANA, ANA_PASSWORD, PurchaseType.MicroBD, new[] { Lint.TO_CLI, Lint.TO_BDD_MKT })]
        public async Task PurchaseOptionsFollowTheUser(string user, string password, PurchaseType type, Lint[] expected)
        {
            await LogIn(user, password);

            var info = type == PurchaseType.Company
                ? await Services.PaymentService.GetCompanyReportPurchaseInfoAsync(await OnlyMatch("hornos"))
                : await Services.PaymentService.GetMicroDBPurchaseInfoAsync(40.3, -3.8, 40.5, -3.6, null);

            Assert.Equal(expected, info.Aviso_Consumo.Modalidades_Compra.Modos.Select(m => m.Lint));
        }

        [Fact]
        public async Task ACompanyReportStaysRestrictedUntilItsPaymentIsMarkedPaid()
        {
            await LogIn(ANA, ANA_PASSWORD);
            var nif = await OnlyMatch("aceitunas");
            var item = new PurchaseItem { Key = nif, PurchaseType = PurchaseType.Company, ContractType = "UNIDAD", Lint = Lint.TO_TPV };
            var payment = (await Services.PaymentService.GetPaymentReference(item, PaymentMethod.Card)).ReferenciaPago;

            Assert.NotEqual(1, (await Services.PaymentService.VerifyPaymentAsync(payment.IdPago)).VerificaPago.EstadoPago);
            var restricted = AllValues((await Services.CompanyDetailService.GetReportInfo(nif, item)).Etiqueta.Agrupacion);
            Assert.Contains(restricted, v => v.Tipo == "CAPADO" && v.Lint == Lint.TO_INF_EMP);
            await Assert.ThrowsAsync<HttpNotAcceptableException>(() => Services.CompanyDetailService.DownloadReport(nif));

            await server.MarkPaid(payment.IdPago);

            Assert.Equal(1, (await Services.PaymentService.VerifyPaymentAsync(payment.IdPago)).VerificaPago.EstadoPago);
            Assert.Equal(Lint.TO_CONTINUE, (await Services.PaymentService.GetCompanyReportPurchaseInfoAsync(nif)).Aviso_Consumo.Modalidades_Compra.Modos.Single().Lint);
            var report = AllValues((await Services.CompanyDetailService.GetReportInfo(nif, item)).Etiqueta.Agrupacion);
            Assert.DoesNotContain(report, v => v.Tipo == "CAPADO");
            Assert.Contains(report, v => v.Tipo == "GRAFICO" && v.Valores.Count > 1);
            await Services.CompanyDetailService.DownloadReport(nif);
            Assert.StartsWith("%PDF-", File.ReadAllText(Path.Combine(server.DownloadFolder, nif + ".pdf")));
        }

        [Fact]
        public async Task APaidMicroDatabaseDownloadsAsACsvOfTheArea()
        {
            await LogIn(ANA, ANA_PASSWORD);
            var offer = (await Services.PaymentService.GetMicroDBPurchaseInfoAsync(37.3, -6.1, 37.5, -5.9, null)).Aviso_Consumo;
            await Assert.ThrowsAsync<HttpNotAcceptableException>(() => Services.MicroDBService.GetMicroBDId(offer.Id));
            var item = new PurchaseItem { PurchaseType = PurchaseType.MicroBD, MicroDBKey = offer.MicroDBKey, ContractType = "UNIDAD", Lint = Lint.TO_BDD_MKT };
            await server.MarkPaid((await Services.PaymentService.GetPaymentReference(item, PaymentMethod.Card)).ReferenciaPago.IdPago);

            var list = (await Services.MicroDBService.GetMicroBDId(offer.Id)).IdListado;
            await Services.MicroDBService.DownloadMicroDB(list);

            var rows = File.ReadAllLines(Path.Combine(server.DownloadFolder, list)).Skip(1).ToList();
            Assert.Equal(3, rows.Count);
            Assert.All(rows, r => Assert.Contains(";Sevilla;", r));
        }
    }
}
