/*
 * Holds a partner code and an email typed on the login screen, reports whether each is filled in,
 * and calls the user service either to log in with the partner code or to ask for a password reset
 * for the email. Both calls set IsBusy while they run and show a pop-up on failure instead of
 * throwing.
 */
using CyvoVik.XForms.Localization;
using CyvoVik.XForms.ViewModels.Base;
using System;
using System.Threading;
using System.Threading.Tasks;
using CyvoVik.XForms.Data.Exceptions;
using static CyvoVik.XForms.Data.Services;

namespace CyvoVik.XForms.ViewModels.Login
{
	public class LoginPartnerViewModel : BaseViewModel
	{
		string mPartnerCode;
		string mEmail;

		public LoginPartnerViewModel() : base(null)
		{
		}

		public string PartnerCode 
		{
			get => mPartnerCode; 
			set
			{
				// Each change re-raises IsValid, because that getter reads the same field.
				SetProperty(ref mPartnerCode, value);

				RaisePropertyChanged(() => IsValid);
			}
		}

		public string Email
		{
			get => mEmail;
			set
			{
				SetProperty(ref mEmail, value);

				RaisePropertyChanged(() => IsEmailValid);
			}
		}

		public bool IsValid
		{
			get
			{
				return (!string.IsNullOrEmpty(mPartnerCode));
			}
		}

		public bool IsEmailValid
		{
			get
			{
				return (!string.IsNullOrEmpty(mEmail));
			}
		}

		/// <summary>
		/// A PasswordErrorException gets the incorrect-password pop-up; any other exception gets
		/// the service-unavailable pop-up.
		/// </summary>
		public async Task LoginPartner(CancellationToken? cancellationToken = default(CancellationToken?))
		{
			IsBusy = true;
			try
			{
				await UserService.LoginPartnerAsync(PartnerCode, cancellationToken);
			}
			catch (PasswordErrorException)
			{
				App.Current.ShowPopUp("Error", TextResources.Login_Incorrect_Password, "Aceptar");
			}
			catch (Exception)
			{
				App.Current.ShowPopUp("Error", TextResources.Login_Unable_Service, "Aceptar");
			}
			finally
			{
				IsBusy = false;
			}
		}

		/// <summary>
		/// Returns the service's Toast text only when the result and its Control are non-null,
		/// Resultado is 1 and Toast is non-empty. Every other outcome, including a caught
		/// exception, returns an empty string.
		/// </summary>
		public async Task<string> ResetPassword(CancellationToken? cancellationToken = default(CancellationToken?))
		{
			IsBusy = true;
			try
			{
				var result = await UserService.ResetPassword(Email, cancellationToken);

				if (result != null)
				{
					if (result.Control != null)
					{
						if (result.Control.Resultado == 1)
						{
							if (!string.IsNullOrEmpty(result.Control.Toast))
							{
								return result.Control.Toast;
							}
						}
					}
				}
			}
			catch (Exception)
			{
				App.Current.ShowPopUp("Error", TextResources.Login_Incorrect_Password, "Aceptar");
			}
			finally
			{
				IsBusy = false;
			}

			return "";
		}
	}
}
