/*
 * Base page for social-network login, where each sign-in attempt reports back through
 * RaiseLoginCompleted, RaiseLoginCancelled or RaiseLoginError. A completed login sends the token
 * and network to UserService, and if a session then exists it opens the browser or pops the page
 * before running the success callback. Cancellation and errors pop the page, errors show a dialog,
 * and both run the fail callback, though a failed completion does not. AwaitClosed waits on the
 * same event that Close sets.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CyvoVik.XForms.Data.Exceptions;
using static CyvoVik.XForms.Data.Services;
using CyvoVik.XForms.Localization;
using CyvoVik.XForms.Statics;
using CyvoVik.XForms.Utils.Enum;
using Xamarin.Forms;
using xf.popups;

namespace CyvoVik.XForms.Pages.Login
{
    public class BaseSocialLoginPage : ContentPage
	{
		private bool mGotoBrowserOnSuccess;
		private Action mSuccessAction;
		private Action mFailAction;
		/// <summary>
		/// Starts unset; AwaitClosed waits on it until Close sets it, and because nothing resets
		/// it, later waits return at once.
		/// </summary>
		private ManualResetEventSlim mEvt;

		public BaseSocialLoginPage(bool goToBrowerOnSuccess = true, Action successAction = null, Action failAction = null)
		{
			mGotoBrowserOnSuccess = goToBrowerOnSuccess;
			mSuccessAction = successAction;
			mFailAction = failAction;
			mEvt = new ManualResetEventSlim();
		}

		public async Task AwaitClosed()
		{
			// Wait blocks, so it runs on a pool thread to leave the caller's thread free while
			// awaiting.
			await Task.Run(() => { mEvt.Wait(); });
		}

		protected void Close()
		{
			mEvt.Set();
		}
			
		public async void RaiseLoginCompleted(string token, SocialMedia media)
		{
			try
			{
				await UserService.LoginRRSSAsync(token, (int)media);

				// Reached only when the service call did not throw; without a session nothing
				// happens and the page stays open.
				HandleResult();
			}
			catch (BaseWebServiceException ex)
			{	
			    await Navigation.PopAsync();
				// Uses the exception's toast text when it has one, otherwise the generic social
				// error filled with the network's name.
				await this.DisplayOkDialog(TextResources.Global_Error, ex.HasToast ? ex.ToastMessage :
				                           string.Format(TextResources.Social_Media_Error, GetMediaError(media)), TextResources.back_Btn);
			}
			catch (Exception)
			{
			    await Navigation.PopAsync();
				await this.DisplayOkDialog(TextResources.Global_Error, TextResources.Login_Unable_Service, TextResources.back_Btn);
			}
		}

		private async void HandleResult()
		{
			if (UserInfo.HasSession)
			{
				if (mGotoBrowserOnSuccess)
				{
					App.Current.GoToBrowser();
				}
				else
				{
					await Navigation.PopAsync();
				}

				if (mSuccessAction != null)
				{
					mSuccessAction.Invoke();
				}
			}
		}

		public async void RaiseLoginCancelled()
		{
			await Navigation.PopAsync();

			if (mFailAction != null)
			{
				mFailAction.Invoke();
			}
		}

		public async void RaiseLoginError(SocialMedia media)
		{
		    await Navigation.PopAsync();
			await this.DisplayOkDialog(TextResources.Global_Error, 
			                           string.Format(TextResources.Social_Media_Error, GetMediaError(media)), TextResources.back_Btn);

			if (mFailAction != null)
			{
				mFailAction.Invoke();
			}
		}

		private string GetMediaError(SocialMedia media)
		{
			switch (media)
			{
				case SocialMedia.Google:
                    return TextResources.Google_Social_Media_Name;
				case SocialMedia.Facebook:
                    return TextResources.Facebook_Social_Media_Name;
				case SocialMedia.LinkedIn:
                    return TextResources.LinkedIn_Social_Media_Name;
				// Any other SocialMedia value gets this fixed text rather than a localized
				// resource.
				default: 
                    return "Unknown Media";
			}
		}
	}
}
