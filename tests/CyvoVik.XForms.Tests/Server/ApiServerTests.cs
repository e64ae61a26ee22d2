/*
 * Calls the app's data services directly, without the UI, and checks what a company card carries.
 * The constructor logs out, so each test starts without a session. OnlyMatch finds the NIF of the
 * single company a search term names, and the card fetched for that NIF must arrive with its
 * InfoExtra fields filled for the same company.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CyvoVik.XForms.Data;
using CyvoVik.XForms.Data.Interfaces.Common.Model;
using CyvoVik.XForms.Data.Interfaces.GenericValueStructure;
using Xunit;

namespace CyvoVik.XForms.Tests.Server
{
    /// <summary>CyvoVik.XForms.Data's own rules on what the API stand-in answers: a card's InfoExtra is decoded.</summary>
    [Collection("App")]
    public class ApiServerTests
    {
        public ApiServerTests(AppHost app)
        {
            Services.SessionService.LogOut();
        }

        /// <summary>The NIF of the one company a search names (the server answers 301 with it).</summary>
        static async Task<string> OnlyMatch(string term) => (await Services.CompanyBrowseService.SearchAsync(term, null, 0)).Control.CIF;

        /// <summary>
        /// The recursion flattens the tree: each group gives its ParsedData plus the values of its
        /// nested Agrupacion groups, and a null Agrupacion counts as empty.
        /// </summary>
        static List<Value> AllValues(IEnumerable<ValueGroup> groups) =>
            groups.SelectMany(g => g.Valores.ParsedData.Concat(AllValues(g.Valores.Agrupacion ?? new List<ValueGroup>()))).ToList();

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
            // At least one value anywhere in the card's groups must have Lint TO_FICHA_ADM and a
            // non-empty Lint_Key.
            Assert.Contains(AllValues(card.Etiqueta.Agrupacion), v => v.Lint == Lint.TO_FICHA_ADM && !string.IsNullOrEmpty(v.Lint_Key));
        }
    }
}
