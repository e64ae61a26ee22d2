/*
 * Registers a new account by sending name, surname, email, password and device uid as a PUT to the
 * registration endpoint. On success the result is passed to SessionService.Update, which stores
 * the returned user as the current session.
 */
using CyvoVik.XForms.Data.Interfaces.Common.Model;
using CyvoVik.XForms.Data.Interfaces.Register;
using CyvoVik.XForms.Data.Utils;
using System;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

using CyvoVik.XForms.Data.Interfaces.Register.Model;
using CyvoVik.XForms.Data.Interfaces.User.Model;


namespace CyvoVik.XForms.Data.Register
{
    public class RegisterService : BaseService, IRegisterService
	{
	  private const string Register_URI = "usuario/registro" ;
	  private const string LOGIN_PREFERENCES = "Login.preferences";

    public async Task<bool> SignInAsync(RegisterModel model, CancellationToken? cancellationToken)
    {
		
      	UrlParameters parameters = new UrlParameters();
      	parameters.Add("n", model.Nombre);
      	parameters.Add("a", model.Apellido);
      	parameters.Add("e", model.Email);
		parameters.Add("p", model.Password);
		parameters.Add("uid", await Services.SessionService.GetDeviceUid());
		RegisterResult result = await PutAsync<RegisterResult>(Register_URI, parameters, cancellationToken);
		// A null result or a failed registration returns false and leaves the stored session
		// untouched.
		if (result != null && result.RegisterSucess)
		{
			Services.SessionService.Update(result);
			return true;
		}
		return false;
    }
	}
}
