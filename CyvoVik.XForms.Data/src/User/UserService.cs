/*
 * Handles account operations against the "usuario" endpoints: password, social and partner login,
 * logout, password reset, profile and data editing, and billing sign-up. Login methods pass the
 * server result to SessionService.Update, which stores it only when Resultado is 1, and then
 * return that shared SessionService. Partner logins first download the partner's two logos into
 * "images". Other calls attach the session id, device uid and partner code from SessionService.
 * ProcessResult lets the login endpoints read a body out of an HttpAlreadyReportedException and
 * turns an unauthorized password login into a PasswordErrorException.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using CyvoVik.XForms.Data.Exceptions;
using CyvoVik.XForms.Data.Utils;
using Newtonsoft.Json;
using System.Text.RegularExpressions;

using CyvoVik.XForms.Data.Interfaces;
using CyvoVik.XForms.Data.Interfaces.Common.Model;
using CyvoVik.XForms.Data.Interfaces.GenericValueStructure;
using CyvoVik.XForms.Data.Interfaces.Session;
using CyvoVik.XForms.Data.Interfaces.User;
using CyvoVik.XForms.Data.Interfaces.User.Model;


namespace CyvoVik.XForms.Data.User
{
  public class UserService: BaseService, IUserService
	{
	  private const string LOGIN_URI = "usuario/login";
	  private const string LOGIN_RRSS = "usuario/loginrrss";
	  private const string LOGIN_PARTNER_URI = "usuario/loginpartner";
	  private const string LOGOUT_URI = "usuario/logout";
	  private const string EDITUSERINFO_URI = "usuario/editInfo";
	  private const string EDITEMAIL_URI = "usuario/editEmail";
	  private const string EDITPASSWORD_URI = "usuario/editPassword";
		   
	  private const string DATA_URI = "usuario/datos" ;
	  private const string SET_BILLING_INFO_URI = "usuario/alta";
	  private const string RESET_PASSWORD = "usuario/resetpass";

	  private const string LOGIN_PREFERENCES = "Login.preferences";
	  private const string PARTNER_PREFERENCES = "Partner.preferences";

    /// <summary>
    /// Null credentials are sent as empty strings, so the server decides the failure; the returned
    /// session service reflects the result only if Update accepted it.
    /// </summary>
    public async Task<ISessionService> LoginAsync(string username, string password, CancellationToken? cancellationToken)
    {
      UrlParameters parameters = new UrlParameters();
      parameters.Add("n", username ?? string.Empty);
      parameters.Add("p", password ?? string.Empty);
      parameters.Add("uid", await Services.SessionService.GetDeviceUid());
      LoginResult result = await GetAsync<LoginResult>(LOGIN_URI, parameters, cancellationToken);
      // When the login carries a partner, its logos are downloaded and Cod_Partner is replaced by
      // Desc_Partner, so later "id_p" parameters send that description.
      if (result.User.Partner != null) {
		await DownloadPartnerImages(result.User.Partner);
        result.User.Partner.Cod_Partner = result.User.Partner.Desc_Partner;
      }
	  Services.SessionService.Update(result);
      return Services.SessionService;
    }

    /// <summary>
    /// Needs no session, only the email as "q" and the device uid; the raw result is returned and
    /// the stored session is left unchanged.
    /// </summary>
    public async Task<LoginResult> ResetPassword(string email, CancellationToken? cancellationToken)
    {
      UrlParameters parameters = new UrlParameters();
      parameters.Add("q", email ?? string.Empty);
      parameters.Add("uid", (await Services.SessionService.GetDeviceUid()));
      return await PostAsync<LoginResult>(RESET_PASSWORD, parameters, cancellationToken);
    }

    public async Task<ISessionService> LoginPartnerAsync(string partnerCode, CancellationToken? cancellationToken)
    {
      UrlParameters parameters = new UrlParameters();
      parameters.Add("id_p", partnerCode ?? string.Empty);
      parameters.Add("uid", await Services.SessionService.GetDeviceUid());
      // The request runs through Task.Run, off the calling context; the await still waits for the
      // reply.
      LoginPartnerResult result = await Task.Run(() => GetAsync<LoginPartnerResult>(LOGIN_PARTNER_URI, parameters, cancellationToken));
      // Only a successful reply downloads logos and stores the partner, with Cod_Partner set to
      // the code the caller passed, which later calls send back as "id_p".
      if (result.Control.Resultado == 1) {
        await DownloadPartnerImages(result.Partner);
        result.Partner.Cod_Partner = partnerCode;
        Services.SessionService.Update(result);
      }
      return Services.SessionService;
    }

  /// <summary>
  /// Downloads the small and then the large partner logo one after the other into "images", under
  /// the names "partnerLogoSmall" and "partnerLogoBig".
  /// </summary>
  private static async Task DownloadPartnerImages(PartnerDataModel partnerInfo)
  {
      await new ImageDownloader().DownloadImage(partnerInfo.Ico_Part_Peque, "images", "partnerLogoSmall");
      await new ImageDownloader().DownloadImage(partnerInfo.Ico_Part_Grand, "images", "partnerLogoBig");
  }

    /// <summary>
    /// The token goes out as "id_r" and the network kind as its integer in "t"; the result goes to
    /// Update like a password login.
    /// </summary>
    public async Task<ISessionService> LoginRRSSAsync(string token, int media, CancellationToken? cancellationToken)
    {
		
      UrlParameters parameters = new UrlParameters();
      parameters.Add("id_r", token);
      parameters.Add("t", media.ToString());
      parameters.Add("uid", await Services.SessionService.GetDeviceUid());

      LoginResult result = await GetAsync<LoginResult>(LOGIN_RRSS, parameters, cancellationToken);
	  Services.SessionService.Update(result);
      return Services.SessionService;
    }

	  /// <summary>
	  /// Returns false without a request when there is no session; it never clears the local
	  /// session, which SessionService.LogOut does.
	  /// </summary>
	  public async Task<bool> LogOutAsync()
	  {
	      string session = Services.SessionService.Session;
	      LogOutResult result = null;
	      if (!string.IsNullOrEmpty(session))
	      {
			UrlParameters parameters = new UrlParameters();
			parameters.Add("s", Services.SessionService.Session);
			parameters.Add("uid", await Services.SessionService.GetDeviceUid());
			if (Services.SessionService.PartnerData?.Cod_Partner != null)
			    {
					parameters.Add("id_p",Services.SessionService.PartnerData.Cod_Partner);	 
				}
			result =	await GetAsync<LogOutResult>(LOGOUT_URI, parameters);
	      }
		  // True only when a reply arrived with both control data and a Success flag set.
		  return ( result != null && result.Control != null && result.Success);
	  }

		/// <summary>
		/// Sends name, surnames, phone and NIF with the device uid and any partner code, and
		/// returns only the reply's Success flag.
		/// </summary>
		public async Task<bool> EditInfoAsync(UserInfoModel model, CancellationToken? cancellationToken)
		{
			UrlParameters parameters = new UrlParameters();
			parameters.Add("n", model.Nombre);
			parameters.Add("a", model.Apellidos);
			parameters.Add("t", model.Tlf);
			parameters.Add("c", model.NIF);
			parameters.Add("uid", await Services.SessionService.GetDeviceUid());
		    if (Services.SessionService.PartnerData?.Cod_Partner != null)
		    {
		        parameters.Add("id_p", Services.SessionService.PartnerData.Cod_Partner);
		    }
		    EditUserInfoResult result = await GetAsync<EditUserInfoResult>(EDITUSERINFO_URI, parameters, cancellationToken);

			return result.Success;
		}

	/// <summary>
	/// Unlike the other calls, "id_p" is added whenever PartnerData exists, even if its Cod_Partner
	/// is null.
	/// </summary>
	public async Task<UserDataResult> GetUserData(CancellationToken? cancellationToken)
	{
		UrlParameters parameters = new UrlParameters();
		parameters.Add("s", Services.SessionService.Session);
        if (Services.SessionService.PartnerData != null)
        {
            parameters.Add("id_p", Services.SessionService.PartnerData.Cod_Partner);
        }
        parameters.Add("uid", await Services.SessionService.GetDeviceUid());


		UserDataResult result = await GetAsync<UserDataResult>(DATA_URI, parameters, cancellationToken);
		return result;
		}

	/// <summary>
	/// Validation runs first and any error is returned without a request; otherwise all parameters
	/// go out as JSON in "ar" with the action name in "ta", and SAVE_SUCCES is returned whatever
	/// the reply holds.
	/// </summary>
	public async Task<Error> EditUserData(ActionData action, CancellationToken? cancellationToken)
		{
			
			Error validationError = validateEditUserData (action);
			if (Error.NO_ERROR == validationError) 
			{
				UrlParameters parameters = new UrlParameters();
				parameters.Add ("s", Services.SessionService.Session);
				parameters.Add ("ar", JsonConvert.SerializeObject (action.Params));
				parameters.Add ("ta", action.Action);
				if (Services.SessionService.PartnerData != null) {
					parameters.Add ("id_p", Services.SessionService.PartnerData.Cod_Partner);
				}
				parameters.Add ("uid", await Services.SessionService.GetDeviceUid());

				await PostAsync<UserDataResult> (DATA_URI, parameters, cancellationToken);
				validationError = Error.SAVE_SUCCES;
			}
			return validationError;
		}

		/// <summary>
		/// Returns the error of the first failing parameter in list order; unknown codes are
		/// skipped, and an empty list gives NO_ERROR.
		/// </summary>
		private Error validateEditUserData(ActionData action)
		{
			Regex mailRegex = new Regex(@"^[\w!#$%&'*+\-/=?\^_`{|}~]+(\.[\w!#$%&'*+\-/=?\^_`{|}~]+)*@((([\-\w]+\.)+[a-zA-Z]{2,4})|(([0-9]{1,3}\.){3}[0-9]{1,3}))$");

			foreach (ActionParam param in action.Params)
			{
				switch (param.CODE)
				{
				case "EMAIL":
					if (string.IsNullOrEmpty(param.VALOR))
					{
						return Error.REQUIRED_EMAIL;
					}
					else if(!mailRegex.Match (param.VALOR).Success)
					{
						return Error.WRONG_EMAIL;
					}
					break;
				case "NOMBRE":
					if (string.IsNullOrEmpty(param.VALOR))
					{
						return Error.REQUIRED_NAME;
					}
					else if (param.VALOR.Length < 3 || param.VALOR.Length > 15)
					{
						return Error.WRONG_NAME;
					}
					break;
				case "APELL":
					if (string.IsNullOrEmpty(param.VALOR))
					{
						return Error.REQUIRED_SURNAME;
					}
					else if (param.VALOR.Length < 3 || param.VALOR.Length > 30)
					{
						return Error.WRONG_SURNAME;
					}
					break;
				case "TEL":
					if (string.IsNullOrEmpty(param.VALOR))
					{
						return Error.REQUIRED_TELEPHONE;
					} 
					else if (param.VALOR.Length < 9 || param.VALOR.Length > 12)
					{
						return Error.WRONG_TELEPHONE;
					}
					break;
				case "CIF":
					if (string.IsNullOrEmpty(param.VALOR))
					{
						return Error.REQUIRED_NIF;
					}
					else if (param.VALOR.Length < 9 || param.VALOR.Length > 18)
					{
						return Error.WRONG_NIF;
					}
					break;
				case "PASS_NEW":
					if (string.IsNullOrEmpty(param.VALOR)){
						return Error.REQUIRED_NEW_PASSWORD;
					}
					else if( !new Regex("^(?=.*[A-Za-z])(?=.*\\d)[A-Za-z\\d]{8,}$").Match( param.VALOR).Success ){
						return Error.WRONG_NEW_PASSWORD;
					}
					break;
				}
			}
			return Error.NO_ERROR;
		}       

		/// <summary>
		/// Sends the billing fields with PUT, then passes the result to SessionService.Update and
		/// returns it to the caller.
		/// </summary>
		public async Task<SetBillingInfoResult> SetBillingInfoAsync(BillingInfo billingInfo, CancellationToken? cancellationToken)
		{
			UrlParameters parameters = new UrlParameters();
			parameters.Add("n", billingInfo.FirstName);
			parameters.Add("a", billingInfo.LastName);
			parameters.Add("q", billingInfo.NIF);
			parameters.Add("t", billingInfo.PhoneNumber);
			parameters.Add("e", billingInfo.Email);
			parameters.Add("d", billingInfo.Address);
			parameters.Add("l", billingInfo.City);
			parameters.Add("pr", billingInfo.Province);
			parameters.Add("cp", billingInfo.PostCode);
			parameters.Add("c", billingInfo.Country);
			// The boolean flags are sent as .NET text, "True" or "False".
			parameters.Add ("c_c", billingInfo.AcceptConditions.ToString());
			parameters.Add ("c_a", billingInfo.AcceptMailing.ToString());
			parameters.Add ("c_cto", billingInfo.ContractType);
			// The business name is sent only when it is non-empty, and the session id only when
			// one exists.
			if (!string.IsNullOrEmpty ( billingInfo.BusinessName))
			{
				parameters.Add ("em", billingInfo.BusinessName);
			}
			if (Services.SessionService.Session != null) {
    		    parameters.Add ("s", Services.SessionService.Session.ToString());
            }
			parameters.Add("uid", await Services.SessionService.GetDeviceUid());
            if (Services.SessionService.PartnerData?.Cod_Partner != null)
            {
                parameters.Add("id_p", Services.SessionService.PartnerData.Cod_Partner);
            }
			SetBillingInfoResult result = await PutAsync<SetBillingInfoResult>(SET_BILLING_INFO_URI, parameters, cancellationToken);

    		Services.SessionService.Update(result);

    		return result;
		}

		protected override async Task<TResult> ProcessResult<TResult>(HttpResponseMessage response, string urlPattern,UrlParameters parameters = null)
		{
		    try
		    {
		        return await base.ProcessResult<TResult>(response, urlPattern, parameters);
		    }
		    catch (HttpAlreadyReportedException)
		    {
                if (urlPattern == LOGIN_URI || urlPattern == LOGIN_RRSS || urlPattern == LOGIN_PARTNER_URI)
				{
		            return await base.GetResult<TResult>(response);
				}
		        throw;
            }
		    catch (HttpUnauthorizedException e) when (urlPattern == LOGIN_URI)
		    {
		        throw new PasswordErrorException(e);
		    }
		}
	}
}
