/*
 * Looks up similar companies for a cif in two steps. GetTwinsFilter asks marketing/gemelas for the
 * company's filter values. GetTwinsList then sends those values as CNAE, RANGOV and RANGOE to
 * marketing/listadoEmpresas. The second GetTwinsList overload skips the first request and takes
 * the filter values directly from the caller. Each request also carries the session, device uid
 * and partner code from SessionService when they are present.
 */
using System;
using System.Threading.Tasks;
using System.Threading;
using static CyvoVik.XForms.Data.Services;
using CyvoVik.XForms.Data.Interfaces.Browser.Company;
using CyvoVik.XForms.Data.Interfaces.Company.Model;
using CyvoVik.XForms.Data.Interfaces.Browser.LocationBrowse.Model;

namespace CyvoVik.XForms.Data.Company
{
    public class LookingForTwinsService : BaseService, ILookingForTwinsService
    {
        #region Special methods

        public async Task<TwinsFilterResult> GetTwinsFilter(string cif, CancellationToken? cancellationToken)
        {
            var parameters = new UrlParameters();
            parameters.Add("q", cif);
            if (SessionService.Session != null)
            {
                parameters.Add("s", SessionService.Session.ToString());
            }

            parameters.Add("uid", await SessionService.GetDeviceUid());
            if (SessionService.PartnerData?.Cod_Partner != null)
            {
                parameters.Add("id_p", SessionService.PartnerData.Cod_Partner);
            }

            return await GetAsync<TwinsFilterResult>("marketing/gemelas", parameters, cancellationToken);
        }

        public async Task<LocationBrowseResult> GetTwinsList(string cif, CancellationToken? cancellationToken)
        {
            // This overload makes two round trips: the filter request finishes first, and the same
            // cancellation token covers both. It reads Etiqueta.Interno.Filtros without null
            // checks, so the filter response must contain them.
            var filter = await GetTwinsFilter(cif, cancellationToken);
            var parameters = new UrlParameters();
            parameters.Add("CNAE", filter.Etiqueta.Interno.Filtros.IdActividad);
            parameters.Add("RANGOV", filter.Etiqueta.Interno.Filtros.IdFacturacion);
            parameters.Add("RANGOE", filter.Etiqueta.Interno.Filtros.IdEmpleados);
            if (SessionService.Session != null)
            {
                parameters.Add("s", SessionService.Session.ToString());
            }

            parameters.Add("uid", await SessionService.GetDeviceUid());
            if (SessionService.PartnerData?.Cod_Partner != null)
            {
                parameters.Add("id_p", SessionService.PartnerData.Cod_Partner);
            }

            return await GetAsync<LocationBrowseResult>("marketing/listadoEmpresas", parameters, cancellationToken);
        }

        public async Task<LocationBrowseResult> GetTwinsList(CompanyTagData.Filter filters, CancellationToken? cancellationToken)
        {
            var parameters = new UrlParameters();
            // A null filters sends null for all three values, and how those are treated is left to
            // UrlParameters.Add.
            parameters.Add("CNAE", filters?.IdActividad);
            parameters.Add("RANGOV", filters?.IdFacturacion);
            parameters.Add("RANGOE", filters?.IdEmpleados);
            if (SessionService.Session != null)
            {
                parameters.Add("s", SessionService.Session.ToString());
            }

            parameters.Add("uid", await SessionService.GetDeviceUid());
            if (SessionService.PartnerData?.Cod_Partner != null)
            {
                parameters.Add("id_p", SessionService.PartnerData.Cod_Partner);
            }

            return await GetAsync<LocationBrowseResult>("marketing/listadoEmpresas", parameters, cancellationToken);
        }

        #endregion
    }
}
