/*
 * Login screen state: username and password fields, validity flags computed from them that the
 * view binds to, and three ways to sign in (credentials, Google, Facebook). Each sign-in method
 * sets IsBusy on entry and clears it in a finally block, so it is reset on success and on error.
 * Failures write ErrorLoginMessage, and ErrorMessageShow is derived from that text.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CyvoVik.XForms.Localization;
using CyvoVik.XForms.Utils;
using CyvoVik.XForms.Data.Exceptions;
using CyvoVik.XForms.Data.Interfaces.User.Model;
using CyvoVik.XForms.Data.Interfaces.NativeSocial.Model;
using static CyvoVik.XForms.Data.Services;
using CyvoVik.XForms.ViewModels.Base;

namespace CyvoVik.XForms.ViewModels.Login
{
    public class LoginViewModel : BaseViewModel
    {
        string mUsername;
        string mPassword;
        string mErrorLoginMessage;
        
        #region Properties

        public string Username
        {
            get => mUsername;
            set
            {
                // IsUsernameValid and IsValid are computed from this field and have no setters, so
                // their change notifications must be raised here or bound controls stay stale.
                SetProperty(ref mUsername, value);

                RaisePropertyChanged(() => this.IsUsernameValid);
                RaisePropertyChanged(() => this.IsValid);
            }
        }

        public string Password
        {
            get => mPassword;
            set 
            {
                SetProperty(ref mPassword, value);

                RaisePropertyChanged(() => this.IsPasswordValid);
                RaisePropertyChanged(() => this.IsValid);
            }
        }

        public bool IsUsernameValid
        {
            get
            {
                // Null and "" are both invalid, but whitespace such as " " counts as valid.
                return (!string.IsNullOrEmpty(mUsername));
            }
        }

        public bool IsPasswordValid
        {
            get
            {
                return (!string.IsNullOrEmpty(mPassword));
            }
        }

        public bool IsValid
        {
            get 
            {
                // Example: Username "ana" with Password null gives true && false, so IsValid is
                // false until a password is typed.
                return (IsUsernameValid && IsPasswordValid);
            }
        }

        public string ErrorLoginMessage
        {
            get => mErrorLoginMessage;
            set
            {
                SetProperty(ref mErrorLoginMessage, value);

                // ErrorMessageShow has no setter of its own, so it is refreshed here whenever the
                // message text changes.
                RaisePropertyChanged(() => this.ErrorMessageShow);
            }
        }

        //ErrorMessage
        public bool ErrorMessageShow
        {
            get
            {
                return !string.IsNullOrEmpty(mErrorLoginMessage);
            }
        }
        #endregion
        public LoginViewModel() : base(null)
        {
            // Starts as "" so ErrorMessageShow is false before any login attempt.
            this.ErrorLoginMessage = "";
        }


        /// <summary>
        /// Sets ErrorLoginMessage for the view and also throws a new exception carrying the same
        /// localized text, so callers get a message instead of the original exception.
        /// </summary>
        public async Task Login(CancellationToken? cancellationToken = default(CancellationToken?))
        {
            this.IsBusy = true;

            try
            {
                // Clears the previous error so the message is hidden while this attempt runs.
                this.ErrorLoginMessage = "";

                await UserService.LoginAsync(mUsername, mPassword, cancellationToken);
            }
            catch (PasswordErrorException)
            {
                // This catch must stay above the general one, because a wrong password gets its
                // own text.
                this.ErrorLoginMessage = TextResources.Login_Incorrect_Password;

                throw new Exception(TextResources.Login_Incorrect_Password);
            }
            catch (Exception)
            {
                // Any other failure, including a cancelled token, ends up here with the generic
                // service message.
                this.ErrorLoginMessage = TextResources.Login_Unable_Service;

                throw new Exception(TextResources.Login_Unable_Service);
            }
            finally
            {
                this.IsBusy = false;
            }
        }

        /// <summary>
        /// Errors whose toast was already shown are rethrown without setting the inline message, so
        /// the user sees one notice; any other error sets the generic service message before
        /// rethrowing.
        /// </summary>
        public async Task<NativeLoginResult> GoogleNativeLogin()
        {
            this.IsBusy = true;

            try
            {
                return await GoogleNativeLoginService.Login();
            }
            catch (BaseWebServiceException e) when (e.HasToast)
            {
                // A bare throw keeps the original exception and stack, and ErrorLoginMessage is
                // left unchanged.
                throw;
            }
            catch (Exception)
            {
                // Unlike Login, the original exception is rethrown, so callers see the real error
                // type while the view shows the generic text.
                this.ErrorLoginMessage = TextResources.Login_Unable_Service;

                throw;
            }
            finally
            {
                this.IsBusy = false;
            }
        }

        /// <summary>
        /// Same error handling as GoogleNativeLogin.
        /// </summary>
        public async Task<NativeLoginResult> FacebookNativeLogin()
        {
            this.IsBusy = true;

            try
            {
                return await FacebookNativeLoginService.Login();
            }
            catch (BaseWebServiceException e) when (e.HasToast)
            {
                throw;
            }
            catch (Exception)
            {
                this.ErrorLoginMessage = TextResources.Login_Unable_Service;

                throw;
            }
            finally
            {
                this.IsBusy = false;
            }
        }
    }
}
