/*
 * Runs the company search against buscador/empresa, with an optional province, paging and a
 * company-type filter. SearchAsync builds the query from its arguments and SessionService state,
 * and GetAsync sends it. The response goes through the ProcessResult override: no content becomes
 * ListEmptyException, and a moved-permanently reply is read as a normal result body instead of
 * failing.
 */
using System;
using System.Threading.Tasks;
using System.Threading;
using System.Net.Http;
using static CyvoVik.XForms.Data.Services;
using CyvoVik.XForms.Data.Interfaces.Common.Model;
using CyvoVik.XForms.Data.Interfaces.Browser.CompanyBrowse;
using CyvoVik.XForms.Data.Interfaces.Browser.CompanyBrowse.Model;
using CyvoVik.XForms.Data.Exceptions;

namespace CyvoVik.XForms.Data.Browse
{
	public class CompanyBrowseService : BaseService, ICompanyBrowseService
	{
		private const string SEARCH_URI = "buscador/empresa";

		public async Task<CompanyBrowseResult> SearchAsync(string searchTerm, string provinceCode, int companyTypeFilter, int position, CancellationToken? cancellationToken)
		{
            var parameters = new UrlParameters();
			parameters.Add("q", searchTerm ?? string.Empty);
			// A null, empty or whitespace-only province code is left out rather than sent as an
			// empty p.
			if (!string.IsNullOrWhiteSpace(provinceCode))
			{
				parameters.Add("p", provinceCode);
			}
			if (position > 0)
			{
				parameters.Add("f", position.ToString());
			}

			if (SessionService.Session != null)
			{
				parameters.Add("s", SessionService.Session.ToString());
			}

			// Unlike p and f, a is sent on every call, even when companyTypeFilter is 0.
			parameters.Add("a", companyTypeFilter.ToString());

			parameters.Add("uid", await SessionService.GetDeviceUid());
			if (SessionService.PartnerData?.Cod_Partner != null)
			{
				parameters.Add("id_p", SessionService.PartnerData.Cod_Partner);
			}

			return await GetAsync<CompanyBrowseResult>(SEARCH_URI, parameters, cancellationToken);
		}

        protected override async Task<TResult> ProcessResult<TResult>(HttpResponseMessage response, string urlPattern, UrlParameters parameters = null)
        {
            try
            {
                // Only the two exception types caught below are remapped; any other exception from
                // the base propagates unchanged.
                return await base.ProcessResult<TResult>(response, urlPattern, parameters);
            }
            catch (HttpNoContentException ex)
            {
                throw new ListEmptyException(ex);
            }
            catch (HttpMovedPermanentlyException)
            {
                // This is when the search returns one and only one result and it's the only CIF that matches
                // we have to convert this kind of response into a CompanyBrowseResult
                return await GetResult<TResult>(response);
            }
        }
	}
}
