using System;
using System.Linq;
using System.Threading.Tasks;
using CyvoVik.XForms.ViewModels.Base;
using Xamarin.Forms;
using static CyvoVik.XForms.Data.Services;
using CyvoVik.XForms.Data.Interfaces;
using System.Text.RegularExpressions;
using CyvoVik.XForms.Data.Exceptions;
using xf.popups;
using CyvoVik.XForms.Popups;
using CyvoVik.XForms.Localization;
using CyvoVik.XForms.Data.Interfaces.User.Model;
using System.Threading;

namespace CyvoVik.XForms.Register
{
	/// <summary>
	/// Holds the sign-up fields and checks them before calling the registration service.
	/// </summary>
	public class RegisterViewModel : BaseViewModel
	{
		#region Propiedades

		public string mNombre = null;
		public string Nombre
		{
			get { return mNombre; }
			set
			{
				SetProperty(ref mNombre, value);
				// Each setter raises RegisterInfoCompleted too, so anything bound to it
				// re-evaluates as the user types.
				RaisePropertyChanged(() => RegisterInfoCompleted);
			}
		}

		public bool mIsNombreValid = false;
		public bool IsNombreValid
		{
			get { return mIsNombreValid; }
			set
			{
				SetProperty(ref mIsNombreValid, value);
				RaisePropertyChanged(() => RegisterInfoCompleted);
			}
		}

		public string mApellidos = null;
		public string Apellidos
		{
			get { return mApellidos; }
			set
			{
				SetProperty(ref mApellidos, value);
				RaisePropertyChanged(() => RegisterInfoCompleted);
			}
		}

		public string mIsApellidosValid = null;
		public string IsApellidosValid
		{
			get { return mIsApellidosValid; }
			set
			{
				SetProperty(ref mIsApellidosValid, value);
				RaisePropertyChanged(() => RegisterInfoCompleted);
			}
		}

		public string mEmail = null;
		public string Email
		{
			get { return mEmail; }
			set
			{
				SetProperty(ref mEmail, value);
				RaisePropertyChanged(() => RegisterInfoCompleted);
			}
		}

		public string mIsEmailValid = null;
		public string IsEmailValid
		{
			get { return mIsEmailValid; }
			set
			{
				SetProperty(ref mIsEmailValid, value);
				RaisePropertyChanged(() => RegisterInfoCompleted);
			}
		}

		public string mPassword = null;
		public string Password
		{
			get { return mPassword; }
			set
			{
				SetProperty(ref mPassword, value);
				RaisePropertyChanged(() => RegisterInfoCompleted);
			}
		}

		public string mIsPasswordValid = null;
		public string IsPasswordValid
		{
			get { return mIsPasswordValid; }
			set
			{
				SetProperty(ref mIsPasswordValid, value);
				RaisePropertyChanged(() => RegisterInfoCompleted);
			}
		}

		public bool mTermsAccepted = false;
		public bool TermsAccepted
		{
			get { return mTermsAccepted; }
			set
			{
				SetProperty(ref mTermsAccepted, value);
				RaisePropertyChanged(() => RegisterInfoCompleted);
			}
		}

		/// <summary>
		/// Gives a silent yes or no over the same rules that CheckInfoCompleted reports one at a
		/// time; the two must be kept in step.
		/// </summary>
		public bool RegisterInfoCompleted
		{
			get
			{
				Regex regex = new Regex(@"^[\w!#$%&'*+\-/=?\^_`{|}~]+(\.[\w!#$%&'*+\-/=?\^_`{|}~]+)*@((([\-\w]+\.)+[a-zA-Z]{2,4})|(([0-9]{1,3}\.){3}[0-9]{1,3}))$");

				//Comprobamos que se hayan completado todos los campos obligatorios ...
				if (string.IsNullOrEmpty(Nombre)
					|| string.IsNullOrEmpty(Apellidos)
					|| string.IsNullOrEmpty(Email)
					|| string.IsNullOrEmpty(Password)
					|| Password.Length < 8
					|| !regex.Match(Email).Success
					|| !mTermsAccepted
					) return false;

				return true;
			}
		}

		/// <summary>
		/// Checks the fields in order and shows a popup only for the first one that fails.
		/// </summary>
		public async Task<bool> CheckInfoCompleted()
		{
			bool infoIsCorrect = true;
			Regex regex = new Regex(@"^[\w!#$%&'*+\-/=?\^_`{|}~]+(\.[\w!#$%&'*+\-/=?\^_`{|}~]+)*@((([\-\w]+\.)+[a-zA-Z]{2,4})|(([0-9]{1,3}\.){3}[0-9]{1,3}))$");

			//Comprobamos que se hayan completado todos los campos obligatorios y sino mostramos por qué no son correctos ...
			if (string.IsNullOrEmpty(Nombre))
			{
				//Mostramos "Pop-up" indicando que el campo no puede estar vacio ...
				await XfPopups.ShowPopup(App.Current.MainPage, new OkDialog("Error", "Register_Error_Name_Empty", "Accept"));

				infoIsCorrect = false;
			}
			else if (string.IsNullOrEmpty(Apellidos))
			{
				//Mostramos "Pop-up" indicando que el campo no puede estar vacio ...
				await XfPopups.ShowPopup(App.Current.MainPage, new OkDialog("Error", "Register_Error_LastName_Empty", "Accept"));

				infoIsCorrect = false;
			}
			else if (string.IsNullOrEmpty(Email))
			{
				//Mostramos "Pop-up" indicando que el campo no puede estar vacio ...
				await XfPopups.ShowPopup(App.Current.MainPage, new OkDialog("Error", "Register_Error_Email_Empty", "Accept"));

				infoIsCorrect = false;
			}
			else if (!regex.Match(Email).Success)
			{
				//Mostramos "Pop-up" indicando que el correo electrónico no es válido ...
				await XfPopups.ShowPopup(App.Current.MainPage, new OkDialog("Error", "Register_Error_Email_Invalid", "Accept"));

				//Ponemos a nulo el campo de email
				Email = null;

				infoIsCorrect = false;
			}
			else if (string.IsNullOrEmpty(Password))
			{
				//Mostramos "Pop-up" indicando que el campo no puede estar vacio ...
				await XfPopups.ShowPopup(App.Current.MainPage, new OkDialog("Error", "Register_Error_Password_Empty", "Accept"));

				infoIsCorrect = false;
			}
			else if (Password.Length < 8)
			{
				//Mostramos "Pop-up" indicando que la contraseña no es válida ...
				await XfPopups.ShowPopup(App.Current.MainPage, new OkDialog("Error", "Register_Error_Password_Invalid", "Accept"));

				//Ponemos a nulo el contenido del campo ...
				Password = null;

				infoIsCorrect = false;
			}
			else if (!mTermsAccepted)
			{
				//Mostramos "Pop-up" indicando que no se han aceptado los términos legales ...
				await XfPopups.ShowPopup(App.Current.MainPage, new OkDialog("Error", "Register_Error_Terms_NotAccepted", "Accept"));

				infoIsCorrect = false;
			}

			return infoIsCorrect;
		}

		#endregion

		#region constructor

		public RegisterViewModel() : base() { }

		public RegisterViewModel(string nombre, string apellidos, string email, string password) : base()
		{
			this.Nombre = nombre;
			this.Apellidos = apellidos;
			this.Email = email;
			this.Password = password;
		}

		#endregion

		#region Métodos

		/// <summary>
		/// Returns false when the fields fail validation or the service fails. Only a bad-request
		/// error is shown to the user, and any other exception is swallowed.
		/// </summary>
		public async Task<bool> SignIn(CancellationToken? cancellationToken = null)
		{
			if (await this.CheckInfoCompleted())
			{
				bool success = false;
				this.IsBusy = true;
				try
				{
					//Llamamos al servicio pasando los datos del registro y esperamos una respuesta ...
					success = await RegisterService.SignInAsync(new RegisterModel() { Nombre = Nombre, Apellido = Apellidos, Email = Email, Password = Password }, cancellationToken);
				}
				catch (HttpBadRequestException e)
				{
					// The dialog goes on the top page of the navigation stack, or on MainPage when
					// there is no stack.
					Page page = App.Current.Navigation?.NavigationStack?.LastOrDefault() ?? App.Current.MainPage;
					page.DisplayOkDialog(TextResources.Global_Error, e.Message, "Global_Ok_Caps");
				}
				catch (Exception)
				{
				}
				finally
				{
					// IsBusy is reset in finally so that it is cleared on every path out of the
					// call.
					this.IsBusy = false;
				}

				return success;
			}

			return false;
		}

		#endregion
	}
}
