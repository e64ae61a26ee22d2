/*
 * Fetches the companies inside a map rectangle from the server and labels each one with sector,
 * employee-range and sales-range text. GetCompanyPins builds the query and calls GetAsync. It then
 * gets the three decoder tables from GetFilters and copies the matching literals onto each
 * company. GetFilters reads each table from the Akavache LocalMachine cache and fetches it only
 * when absent. It then starts a refresh that overwrites the cached tables.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Akavache;
using CyvoVik.XForms.Data.Interfaces.Browser.LocationBrowse;
using CyvoVik.XForms.Data.Interfaces.Browser.LocationBrowse.Model;
using CyvoVik.XForms.Data.Interfaces.Common.Model;
using static CyvoVik.XForms.Data.Services;
using Newtonsoft.Json;
using System.Reactive.Linq;
using System.Globalization;

namespace CyvoVik.XForms.Data.Browse
{
    public class LocationBrowseService : BaseService, ILocationBrowseService
    {
        /// <summary>
        /// Each path serves twice: as the relative endpoint passed to GetAsync and as the
        /// LocalMachine cache key for that response.
        /// </summary>
        private const string COMPANY_LIST = "marketing/listadoEmpresas";
        private const string SECTOR_FILTERS = "decoder/listadocnae";
        private const string WORKERS_FILTERS = "decoder/rangoe";
        private const string SELLS_FILTERS = "decoder/rangov";
        public async Task<LocationBrowseResult> GetCompanyPins(double TopCornerLatitude, double TopCornerLongitude, double BotCornerLatitude, double BotCornerLongitude, string Sells_Filters, string Workers_Filters, string CNAES_Filters, CancellationToken? cancellationToken)
        {
            LocationBrowseResult result = null;

            // Waits 250 ms and then checks the token, so a call cancelled during the wait throws
            // OperationCanceledException before any request is sent.
            await Task.Delay(250);

            cancellationToken?.ThrowIfCancellationRequested();

            UrlParameters parameters = new UrlParameters();
            // Invariant culture keeps a dot as the decimal separator, e.g. 40.4168 rather than
            // 40,4168 under a Spanish culture. The bottom corner fills the DL pair and the top
            // corner fills the UR pair.
            parameters.Add("DLLon", BotCornerLongitude.ToString(System.Globalization.CultureInfo.InvariantCulture));
            parameters.Add("DLLat", BotCornerLatitude.ToString(System.Globalization.CultureInfo.InvariantCulture));
            parameters.Add("URLon", TopCornerLongitude.ToString(System.Globalization.CultureInfo.InvariantCulture));
            parameters.Add("URLat", TopCornerLatitude.ToString(System.Globalization.CultureInfo.InvariantCulture));
            
            // Filter codes pass through unchanged, and a null or empty filter leaves its parameter
            // out entirely.
            if (!string.IsNullOrEmpty(Sells_Filters))
            {
                parameters.Add("RANGOV", Sells_Filters);
            }

            if (!string.IsNullOrEmpty(Workers_Filters))
            {
                parameters.Add("RANGOE", Workers_Filters);
            }

            if (!string.IsNullOrEmpty(CNAES_Filters))
            {
                parameters.Add("CNAE", CNAES_Filters);
            }

            // The session token and partner code are optional, while the device uid awaited below
            // is always added.
            if (SessionService.Session != null)
            {
                parameters.Add("s", SessionService.Session.ToString());
            }

            var userIdentifyingKey = await SessionService.GetDeviceUid();

            parameters.Add("uid", userIdentifyingKey);

            if (SessionService.PartnerData?.Cod_Partner != null)
            {
                parameters.Add("id_p", SessionService.PartnerData.Cod_Partner);
            }

            LocationBrowseResult response = await GetAsync<LocationBrowseResult>(COMPANY_LIST, parameters, cancellationToken);

            result = response;

            // Any exception here is swallowed, including the one from dereferencing a null
            // returned by GetFilters. The server result is then still returned, just without
            // labels.
            try {
                var filters = await GetFilters();
            
                if(result?.Listado_Empresas?.Lista_Empresas_Sencillo?.Empresa_Encontrada != null)
                {
                    foreach(var emp in result.Listado_Empresas.Lista_Empresas_Sencillo.Empresa_Encontrada)
                    {
                        // The first range whose ContainsValue accepts the company code supplies
                        // the label, and with no match the label becomes null.
                        emp.Actividad = filters.Sector.Rangos.Where(x => x.ContainsValue(emp.CodActividad)).FirstOrDefault()?.Literal;
                        emp.RangoEmpleados = filters.Workers.Rangos.Where(x => x.ContainsValue(emp.Rng_Empleados)).FirstOrDefault()?.Literal;
                        emp.RangoVentas = filters.Sells.Rangos.Where(x => x.ContainsValue(emp.Rng_Ventas)).FirstOrDefault()?.Literal;
                    }
                }

                // Companies inside groups get the same labelling as the ungrouped list.
                if(result?.Listado_Empresas?.Lista_Empresas_Grupo?.Grupo_Empresa != null)
                {
                    foreach (var grp in result.Listado_Empresas.Lista_Empresas_Grupo.Grupo_Empresa)
                    {
                        if (grp.Empresa_Encontrada != null)
                        {
                            foreach (var emp in grp.Empresa_Encontrada)
                            {
                                emp.Actividad = filters.Sector.Rangos.Where(x => x.ContainsValue(emp.CodActividad)).FirstOrDefault()?.Literal;
                                emp.RangoEmpleados = filters.Workers.Rangos.Where(x => x.ContainsValue(emp.Rng_Empleados)).FirstOrDefault()?.Literal;
                                emp.RangoVentas = filters.Sells.Rangos.Where(x => x.ContainsValue(emp.Rng_Ventas)).FirstOrDefault()?.Literal;
                            }
                        }
                    }
                }
            }
            catch
            {
                //no se consiguio filtro
            }

            return result;
        }
                      
        public async Task<LocationFilterResult> GetFilters()
        {
            try
            {
                var result = new LocationFilterResult();

                // GetOrFetchObject returns the cached table when present and otherwise runs the
                // fetcher and caches its result. A fetcher exception reaches the catch below, and
                // GetFilters returns null.
                var responseS = await BlobCache.LocalMachine.GetOrFetchObject<FilterSectorResult>(SECTOR_FILTERS, GetSectorFilters);
                // The sector response keeps its ranges in CNAES, so it is reshaped into the same
                // FilterResult form as the other two tables.
                result.Sector = new FilterResult()
                {
                    Control = responseS.Control,
                    Rangos = responseS.CNAES
                };

                var responseV = await BlobCache.LocalMachine.GetOrFetchObject<FilterResult>(SELLS_FILTERS, GetSellsFilters);
                result.Sells = responseV;

                var responseW = await BlobCache.LocalMachine.GetOrFetchObject<FilterResult>(WORKERS_FILTERS, GetWorkersFilters);
                result.Workers = responseW;

                // The task is not awaited, so the cached values are returned while fresh copies
                // are fetched and written for later calls.
                RefreshCachedFilters().ConfigureAwait(false);

                return result;
            }
            catch
            {

            }
            return null;
        }

        private async Task<FilterSectorResult> GetSectorFilters()
        {
            var response = await GetAsync<FilterSectorResult>(SECTOR_FILTERS, null);

            // Only Cod_Retorno 2000 is accepted. Throwing instead of returning keeps a rejected
            // response out of the cache.
            if (response != null && response.Control != null && response.Control.Cod_Retorno == 2000)
            {
                return response;
            }
            else
            {
                throw new Exception("No se ha podido recuperar el filtro de sectores");
            }
        }

        private async Task<FilterResult> GetSellsFilters()
        {
            var response = await GetAsync<FilterResult>(SELLS_FILTERS, null);

            if (response != null && response.Control != null && response.Control.Cod_Retorno == 2000)
            {
                return response;
            }
            else
            {
                throw new Exception("No se ha podido recuperar el filtro de facturación");
            }
        }

        private async Task<FilterResult> GetWorkersFilters()
        {
            var response = await GetAsync<FilterResult>(WORKERS_FILTERS, null);


            if (response != null && response.Control != null && response.Control.Cod_Retorno == 2000)
            {
                return response;
            }
            else
            {
                throw new Exception("No se ha podido recuperar el filtro de trabajadores");
            }
        }

        /// <summary>
        /// All three tables are fetched in sequence before any write, so if one fetch throws, none
        /// of the cached tables is replaced.
        /// </summary>
        private async Task RefreshCachedFilters()
        {
            var sectorFilters = await GetSectorFilters();
            var sellsFilters = await GetSellsFilters();
            var workersFilters = await GetWorkersFilters();

            if (sectorFilters != null)
                await BlobCache.LocalMachine.InsertObject(SECTOR_FILTERS, sectorFilters);

            if (sellsFilters != null)
                await BlobCache.LocalMachine.InsertObject(SELLS_FILTERS, sellsFilters);

            if (workersFilters != null)
                await BlobCache.LocalMachine.InsertObject(WORKERS_FILTERS, workersFilters);
        }
    }
}
