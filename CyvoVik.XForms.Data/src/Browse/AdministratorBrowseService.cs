/*
 * Sends an administrator search to buscador/admin and returns the typed result. SearchAsync builds
 * the query from its arguments and from shared SessionService state (session, device uid, partner
 * code), then calls the inherited GetAsync. The response passes through the ProcessResult
 * override, which turns a no-content reply into ListEmptyException.
 */
using System;
using System.Threading.Tasks;
using System.Threading;
using System.Net.Http;
using static CyvoVik.XForms.Data.Services;
using CyvoVik.XForms.Data.Interfaces.Common.Model;
using CyvoVik.XForms.Data.Interfaces.Browser.AdministratorBrowse;
using CyvoVik.XForms.Data.Interfaces.Browser.AdministratorBrowse.Model;
using CyvoVik.XForms.Data.Exceptions;

namespace CyvoVik.XForms.Data.Browse
{
	public class AdministratorBrowseService : BaseService, IAdministratorBrowseService
	{
		private const string SEARCH_URI = "buscador/admin";

		public async Task<AdministratorBrowseResult> SearchAsync(string searchTerm, int position, CancellationToken? cancellationToken)
		{
			var parameters = new UrlParameters();
			parameters.Add("q", searchTerm ?? string.Empty);
			// Only a positive position adds f. For example, 20 sends f=20, while 0 or a negative
			// value sends nothing.
			if (position > 0)
			{
				parameters.Add("f", position.ToString());
			}

			if (SessionService.Session != null)
			{
				parameters.Add("s", SessionService.Session.ToString());
			}

			parameters.Add("uid", await SessionService.GetDeviceUid());
			if (SessionService.PartnerData?.Cod_Partner != null)
			{
				parameters.Add("id_p", SessionService.PartnerData.Cod_Partner);
			}

			return await GetAsync<AdministratorBrowseResult>(SEARCH_URI, parameters, cancellationToken);
		}

        protected override async Task<TResult> ProcessResult<TResult>(HttpResponseMessage response, string urlPattern, UrlParameters parameters = null)
        {
            try
            {
                return await base.ProcessResult<TResult>(response, urlPattern, parameters);
            }
            catch(HttpNoContentException ex)
            {
                // The no-content reply reaches callers as ListEmptyException, with the original
                // exception kept as its inner exception.
                throw new ListEmptyException(ex);
            }
        }
	}
}
