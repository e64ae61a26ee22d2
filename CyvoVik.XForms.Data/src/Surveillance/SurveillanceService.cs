/*
 * Manages the user's company watch list on the "vigilancia" endpoint: paged loading, adding and
 * removing a NIF for a given SurveillanceTypeEnum, and turning push notifications on or off. Every
 * request carries the session id, device uid and, when a partner is logged in, the partner code as
 * "id_p", all read from the shared SessionService. ProcessResult turns an HttpNoContentException
 * into a ListEmptyException, so an empty watch list reaches callers as that exception rather than
 * as an empty result.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using CyvoVik.XForms.Data.Exceptions;
using CyvoVik.XForms.Data.Interfaces;
using CyvoVik.XForms.Data.Interfaces.Common.Model;
using CyvoVik.XForms.Data.Interfaces.Surveillance;




namespace CyvoVik.XForms.Data.Surveillance
{
  public class SurveillanceService: BaseService, ISurveillanceService
	{
	  private const string VIGILANCIA_URI = "vigilancia";
	  private const string SURVEILLANCE_URI = "surveillance/empresa";
	  private const string SURVEILLANCENOTIFICATIONS_URI = "usuario/cambio";
	  private const string USER_CHANGE_PUSH = "usuario/cambiopush";

    /// <summary>
    /// Sends the setting as "p" to the push-change endpoint with a GET and returns the Success flag
    /// from the reply.
    /// </summary>
    public async Task<bool> EditNotifications(bool enableNotifications)
    {
		
      UrlParameters parameters = new UrlParameters();
      parameters.Add("p", GetExpectedParameterForNotifications(enableNotifications));
      
		if (Services.SessionService.Session != null) {
      	    parameters.Add ("s", Services.SessionService.Session.ToString());
            }
		parameters.Add("uid", await Services.SessionService.GetDeviceUid());
		SurveillanceSettingsResult result = await GetAsync<SurveillanceSettingsResult>(USER_CHANGE_PUSH, parameters, null);

		return result.Success;
    }

	/// <summary>
	/// Maps true to "1" and false to "2", so the value "0" is never sent.
	/// </summary>
	private static string GetExpectedParameterForNotifications(bool enableNotifications)
	{
		if (enableNotifications)
		{
			return "1";
		}
		return "2";
	}

	/// <summary>
	/// The type goes out as its underlying integer, so an enum member with value 2 becomes "t" =
	/// "2"; Session is read without a null check, so a signed-in session is required.
	/// </summary>
	public async Task<SurveillanceResult> LoadAsync(SurveillanceTypeEnum type, int ini, CancellationToken? cancellationToken)
	{
		UrlParameters parameters = new UrlParameters();
		parameters["ini"] = ini.ToString();
		parameters["t"] = ((int)type).ToString();
		parameters["s"] = Services.SessionService.Session.ToString();
		parameters["uid"] = await Services.SessionService.GetDeviceUid();
		// "id_p" is added only when a partner code exists, so users without a partner send no
		// partner parameter.
		if (Services.SessionService.PartnerData?.Cod_Partner != null)
		   {
		       parameters.Add("id_p", Services.SessionService.PartnerData.Cod_Partner);
		   }
		SurveillanceResult result = await GetAsync<SurveillanceResult>(VIGILANCIA_URI, parameters, cancellationToken);
		return result;
	    }

	/// <summary>
	/// Builds the same parameters as AddAsync but sends them with DELETE, so both calls name the
	/// entry by NIF and type.
	/// </summary>
	public async Task<SurveillanceResult> DeleteAsync(string NIF, SurveillanceTypeEnum type)
	{
	  	UrlParameters parameters = new UrlParameters();
	  	parameters["q"] = NIF;
	  	parameters["t"] = ((int)type).ToString();
	  	parameters["s"] = Services.SessionService.Session.ToString();
		parameters["uid"] = await Services.SessionService.GetDeviceUid();
		if (Services.SessionService.PartnerData?.Cod_Partner != null)
		   {
		       parameters.Add("id_p", Services.SessionService.PartnerData.Cod_Partner);
		   }
		return await DeleteAsync<SurveillanceResult>(VIGILANCIA_URI, parameters);
	}

	/// <summary>
	/// Sends the same query as DeleteAsync with PUT to add the NIF under the given type.
	/// </summary>
	public async Task<SurveillanceResult> AddAsync(string NIF, SurveillanceTypeEnum type)
	{
	  	UrlParameters parameters = new UrlParameters();
	  	parameters["q"] = NIF;
	  	parameters["t"] = ((int)type).ToString();
	  	parameters["s"] = Services.SessionService.Session.ToString();
		parameters["uid"] = await Services.SessionService.GetDeviceUid();
		if (Services.SessionService.PartnerData?.Cod_Partner != null)
		   {
		       parameters.Add("id_p", Services.SessionService.PartnerData.Cod_Partner);
		   }
		return await PutAsync<SurveillanceResult>(VIGILANCIA_URI, parameters);
	}

	protected override async Task<TResult> ProcessResult<TResult>(HttpResponseMessage response, string urlPattern, UrlParameters parameters = null)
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
