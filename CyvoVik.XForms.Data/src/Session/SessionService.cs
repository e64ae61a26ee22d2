/*
 * Holds the app's current session, loads it from preferences when constructed and writes it back
 * on every successful update or logout. The public Update overloads take login, partner and
 * registration results and pass them to a private Update. That method applies a result only when
 * Resultado is 1, stores the session and partner under two preference keys and raises
 * OnDataChanged. LoginSessionAsync signs in again with the stored reconnection value, and
 * Relog_Session wraps it to report a password-change suggestion once.
 */
using System;
using System.Threading.Tasks;
using CyvoVik.XForms.Data.Exceptions;
using CyvoVik.XForms.Data.Interfaces.Common.Model;
using CyvoVik.XForms.Data.Interfaces.Session;
using CyvoVik.XForms.Data.Interfaces.User;
using CyvoVik.XForms.Data.Interfaces.User.Model;
using CyvoVik.XForms.Data.Interfaces.Register.Model;

namespace CyvoVik.XForms.Data.Session
{
  public class SessionService: BaseService, ISessionService
  {

   	/// <summary>
   	/// Set by the private Update when Cod_Retorno is 2008, then read and cleared by Relog_Session,
   	/// so each suggestion is reported only once.
   	/// </summary>
   	private bool SUGEST_CHANGE_PASSWORD;

	private const string LOGINSESSION_URI = "usuario/loginsess";
	private const string LOGIN_PREFERENCES = "Login.preferences";
	private const string PARTNER_PREFERENCES = "Partner.preferences";

	public Task<string> GetDeviceUid()
	{
		return  Services.PlatformService.GetDeviceUid ();
	}

	public string Session
	{
	  get { return SessionData?.ID_SESS; }
	}

	public SessionDataModel SessionData { get; private set; }

	public PartnerDataModel PartnerData
	{
		get { return SessionData?.Partner; }
	}

  /// <summary>
  /// Reads through Services.PreferencesService, so that service must exist before this one; if
  /// nothing is stored, SessionData stays null and Session and PartnerData both return null.
  /// </summary>
  public SessionService()
	{
		var sessionDataModel = Services.PreferencesService.GetKey<SessionDataModel>(LOGIN_PREFERENCES);
		SessionData = sessionDataModel;
	}

	/// <summary>
	/// A result whose Resultado is not 1 changes nothing: no state, no stored keys and no
	/// OnDataChanged event.
	/// </summary>
	private void Update(ControlData control, SessionDataModel session)
	{
		if (control.Resultado == 1)
		{
		    SessionData = session;
		    Services.PreferencesService.SetKey(LOGIN_PREFERENCES, session);
		    Services.PreferencesService.SetKey(PARTNER_PREFERENCES, session.Partner);
		    OnDataChanged?.Invoke(this, null);

		    if (control.Cod_Retorno == 2008)
		    {
		        SUGEST_CHANGE_PASSWORD = true;
		    }
		}
	}

    /// <summary>
    /// Partner data is merged into the existing session object, or into a new empty model if nobody
    /// is signed in, so a user session keeps its login while gaining a partner.
    /// </summary>
    public void Update(LoginPartnerResult partner)
    {
      if (partner.Control.Resultado != 1)
      {
        return;
      }
      var sessionData = SessionData ?? new SessionDataModel();
      sessionData.Partner = partner.Partner;
      Update(partner.Control, sessionData);
    }

    public void Update(LoginResult user)
    {
		Update(user.Control, user.User);
    }	

    /// <summary>
    /// A registration result with no user is ignored, even when its control data reports success.
    /// </summary>
    public void Update(RegisterResult user)
    {
		if (user.User != null)
		{
			Update(user.Control, user.User);
		}        
    }
    /// <summary>
    /// Clears memory and both preference keys and notifies listeners, without calling the server.
    /// </summary>
    public void LogOut()
    {
		SessionData = null;
		Services.PreferencesService.SetKey(LOGIN_PREFERENCES, null);
		Services.PreferencesService.SetKey(PARTNER_PREFERENCES, null);
		OnDataChanged?.Invoke(this, null);
    }

    /// <summary>
    /// Does nothing when there is no session id, and sends RECONEC rather than ID_SESS as "s"; the
    /// reply passes through Update, so only a Resultado of 1 replaces the stored session.
    /// </summary>
    public async Task<ISessionService> LoginSessionAsync()
    {
		if (!string.IsNullOrEmpty(this.Session))
		{
			UrlParameters parameters = new UrlParameters();
			parameters.Add("s", SessionData.RECONEC);
			parameters.Add("uid", await GetDeviceUid());
			LoginResult result = await GetAsyncWithSessionErrorRaising<LoginResult>(LOGINSESSION_URI, parameters);
			Update(result); 
		}
      	return this;
    }

	/// <summary>
	/// Any failure, whatever its type, becomes an HttpInternalServerErrorException with Resultado
	/// -1 and status code 500.
	/// </summary>
	public async Task<bool> Relog_Session()
	{		
		try
		{
			bool sugest = false;
			await LoginSessionAsync();

			sugest = SUGEST_CHANGE_PASSWORD;
		    SUGEST_CHANGE_PASSWORD = false;
			return sugest;
		}
		catch
		{
			throw new HttpInternalServerErrorException(new ControlData { Des_Retorno = "No se ha podido recuperar la sesion.", Resultado = -1, Cod_Retorno = (int)System.Net.HttpStatusCode.InternalServerError });
		}
	}

	public event EventHandler OnDataChanged;
  }
}
