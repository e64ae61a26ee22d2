/*
 * Sends the signed-in user's company bookmark requests to a single endpoint: a paged list with
 * GET, adding a company with PUT and removing one with DELETE, where the HTTP verb is the only
 * difference. Each call builds its query from the session id "s" and device id "uid" held by the
 * shared SessionService. The ProcessResult override turns an HttpNoContentException into a
 * ListEmptyException, so an empty bookmark list reaches callers as that exception.
 */
using CyvoVik.XForms.Data.Exceptions;
using CyvoVik.XForms.Data.Interfaces;
using CyvoVik.XForms.Data.Interfaces.Bookmark;
using CyvoVik.XForms.Data.Interfaces.Common.Model;
using CyvoVik.XForms.Data.Interfaces.Company;
using CyvoVik.XForms.Data.Utils;
using System;
using System.Threading;
using System.Threading.Tasks;




namespace CyvoVik.XForms.Data.Bookmark
{
  public class BookmarkService: BaseService, IBookmarkService
	{
	  private const string Bookmark_URI = "usuario/favoritos" ;

    /// <summary>
    /// Expects an active session, because Session is read and converted without a null check; the
    /// company is identified only by its NIF in "q".
    /// </summary>
    public async Task<BookmarkResult> DeleteCompanyBookmark(string NIF)
    {
      UrlParameters parameters = new UrlParameters();
      parameters.Add("q", NIF);
      parameters.Add ("s", Services.SessionService.Session.ToString());
	  parameters.Add("uid", await Services.SessionService.GetDeviceUid());
      return await DeleteAsync<BookmarkResult>(Bookmark_URI, parameters);

    }

    /// <summary>
    /// Unlike the add and delete calls, "s" and "uid" are added only when present, so a first page
    /// can be requested with no session; ini is the paging offset sent as text.
    /// </summary>
    public async Task<BookmarkResult> LoadAsync(int ini,CancellationToken? cancellationToken)
    {
		
      	UrlParameters parameters = new UrlParameters();
      	parameters.Add("ini", ini.ToString());
      	if (Services.SessionService.Session != null) {
    	    parameters.Add ("s", Services.SessionService.Session.ToString());
        }
        if (await Services.SessionService.GetDeviceUid() != null) {
          parameters.Add("uid", await Services.SessionService.GetDeviceUid());
        }
		return await GetAsync<BookmarkResult>(Bookmark_URI, parameters, cancellationToken);
    }

    public async Task<BookmarkResult> AddCompanyBookmark(CompanyListItem empresa)
    {
      UrlParameters parameters = new UrlParameters();
      parameters.Add("q", empresa.NIF);
      parameters.Add ("s", Services.SessionService.Session.ToString());
	  parameters.Add("uid", await Services.SessionService.GetDeviceUid());
      return await PutAsync<BookmarkResult>(Bookmark_URI, parameters);
    }

	/// <summary>
	/// Only the no-content case is remapped; every other exception from the base processing
	/// propagates unchanged.
	/// </summary>
	protected override async Task<TResult> ProcessResult<TResult>(System.Net.Http.HttpResponseMessage response, string urlPattern, UrlParameters parameters = null)
	{
		try
		{
			return await base.ProcessResult<TResult> (response, urlPattern, parameters);
		}
		catch (HttpNoContentException ex)
		{
			throw new ListEmptyException (ex);
		}
	}
	}
}
