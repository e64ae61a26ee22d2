/*
 * Routes navigation actions named by a Lint value. FollowLink first raises the static OnLink event
 * so a subscriber can take over the action by setting Handled. If no subscriber does, it marks the
 * view model of the top page busy, builds and pushes the page for the action, and writes the
 * earlier busy value back in finally. Exceptions are caught here and not passed to the caller;
 * most end in a toast.
 */
using CyvoVik.XForms.Data.Interfaces.Common.Model;
using CyvoVik.XForms.Pages.Browser;
using CyvoVik.XForms.Pages.Login;
using CyvoVik.XForms.Pages.Welcome;
using CyvoVik.XForms.Popups;
using CyvoVik.XForms.ViewModels.Admin;
using CyvoVik.XForms.ViewModels.Base;
using CyvoVik.XForms.ViewModels.Browser;
using CyvoVik.XForms.ViewModels.Company;
using CyvoVik.XForms.ViewModels.Login;
using CyvoVik.XForms.ViewModels.Welcome;
using System;
using System.CodeDom.Compiler;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using CyvoVik.XForms.Data.Interfaces.Platform;
using static CyvoVik.XForms.Data.Services;
using CyvoVik.XForms.Localization;
using CyvoVik.XForms.Data.Exceptions;


namespace CyvoVik.XForms.Utils.Enum
{
    public class Linker
    {
        /// <summary>
        /// Handlers return a Task so FollowLink can await them before it reads Handled.
        /// </summary>
        public delegate Task OnLinkDelegate(LinkerEventArgs args);
        /// <summary>
        /// Static, so subscribers stay attached across pages until they unsubscribe. With several
        /// subscribers, invoking the event awaits only the Task returned by the last one.
        /// </summary>
        public static event OnLinkDelegate OnLink;

           

        public static async Task FollowLink(Lint lint, object args, System.Threading.CancellationToken? cancellationToken = null)
        {
            // Stays null unless a busy value was saved; the finally block restores the flag only
            // when it has a value.
            bool? currentIsBusy = null;
            BaseViewModel currentPageViewModel = null;
            try
            {
                var evtArgs = new LinkerEventArgs(lint, args);
                if (OnLink != null)
                {
                    await OnLink?.Invoke(evtArgs);
                }
                // A handler that sets Handled to true skips all the built-in navigation below,
                // including the busy flag.
                if (!evtArgs.Handled)
                {
                    // This is the BindingContext of the top page. It is null when the stack is
                    // empty or the context isn't a BaseViewModel, and then no busy flag is
                    // touched.
                    currentPageViewModel = App.Current.Navigation.NavigationStack.LastOrDefault()?.BindingContext as BaseViewModel;
                    if (currentPageViewModel != null)
                    {
                        currentIsBusy = currentPageViewModel.IsBusy;
                        currentPageViewModel.IsBusy = true;
                    }
                    switch (lint)
                    {
                        case Lint.TO_LOGIN:
                            await App.Current.Navigation.PushAsync(new LoginPage(true) { BindingContext = new LoginViewModel() });
                            break;
                        case Lint.NuevoUsuario:
                            {
                                // True only on iOS, where the welcome page then shows its
                                // navigation bar to go back.
                                var goBackToLoginOnBack = Device.OnPlatform(iOS: true, Android: false, WinPhone: false);

                                await App.Current.Navigation.PushAsync(new WelcomePage(hasNavigation: goBackToLoginOnBack, trackEvent: true) { BindingContext = new WelcomeViewModel() });
                            }
                            break;
                        case Lint.TO_FICHA_ADM:
                            {
                                // args must be an IAdminResultViewModel; any other object throws
                                // InvalidCastException, which ends in the generic error toast. The
                                // card is fetched before the push, while the current page shows
                                // busy.
                                var adminPage = await AdminPageBuilder.Build(Data.Services.AdminService, (IAdminResultViewModel)args, cancellationToken);
                                await App.Current.Navigation.PushAsync(adminPage);
                            }
                            break;
                        case Lint.TO_INF_ADM:
                            {
                                var adminPage = await AdminPageBuilder.Build(Data.Services.AdminService, (IAdminResultViewModel)args, cancellationToken);
                                await App.Current.Navigation.PushAsync(adminPage);
                                // The switch happens after the push, so the page is already on the
                                // stack when it changes to its report view.
                                adminPage.SwitchToReport();
                            }
                            break;
                        case Lint.TO_FICHA_EMP:
                            {
                                var companyPage = await CompanyDetailPageBuilder.Build(Data.Services.CompanyDetailService, (ICompanyResultViewModel)args, cancellationToken);
                                // The builder gives null when the card could not be loaded: the
                                // generic error below is shown instead of a push.
                                await App.Current.Navigation.PushAsync(companyPage ?? throw new InvalidOperationException("The company card could not be loaded."));
                            }
                            break;
                        case Lint.TO_INF_EMP:
                            {
                                var companyPage = await CompanyDetailPageBuilder.Build(Data.Services.CompanyDetailService, (ICompanyResultViewModel)args, cancellationToken);
                                await App.Current.Navigation.PushAsync(companyPage ?? throw new InvalidOperationException("The company card could not be loaded."));
                                // companyPage is non-null here, since a null result already threw
                                // on the line above.
                                companyPage.SwitchToReport();
                            }
                            break;
                        case Lint.TO_MAP_ADDR:
                            {
                                // args must be a string address; a null or empty one leaves the
                                // case without doing anything.
                                var loc = (string)args;

                                if (!string.IsNullOrEmpty(loc))
                                {
                                    // A lookup that fails with LocationNotFoundException goes to
                                    // the location-not-found toast.
                                    var location = await LocationService.GetFromLocationNameAsync(loc);

                                    if (currentPageViewModel != null)
                                    {
                                        // Busy is cleared before the popup is awaited; the finally
                                        // block still writes back the value saved at the start.
                                        currentPageViewModel.IsBusy = false;
                                    }

                                    var dialog = new MapSelectorDialog();

                                    // Only a true result goes on; false or null from the popup
                                    // means nothing else happens.
                                    if (await xf.popups.XfPopups.ShowPopup(App.Current.Navigation.NavigationStack.LastOrDefault(), dialog) == true)
                                    {
                                        switch (dialog.Result)
                                        {
                                            case MapSelectorDialogResult.Map:
                                                // The current view model is passed on as
                                                // CompanyViewModel, which is null when the link came
                                                // from any other page type.
                                                await App.Current.Navigation.PushAsync(new LocationTabbedPage() { BindingContext = new LocationTabbedViewModel(location, currentPageViewModel as CompanyViewModel) });
                                                break;
                                            case MapSelectorDialogResult.Route:
                                                Uri uri = null;
                                                // Coordinates use the invariant culture so the
                                                // decimal separator is a dot. Latitude 40.5 and
                                                // longitude -3.7 give daddr=40.5,-3.7, not a
                                                // comma-separated 40,5 that would break the pair. On
                                                // a platform other than iOS or Android, uri stays
                                                // null.
                                                Device.OnPlatform(iOS: () =>
                                                {
                                                    uri = new Uri("http://maps.apple.com/?daddr=" + location.Latitude.ToString(CultureInfo.InvariantCulture) + "," + location.Longitude.ToString(CultureInfo.InvariantCulture));
                                                },
                                                 Android: () =>
                                                {
                                                    uri = new Uri("http://maps.google.com/maps?daddr=@" + location.Latitude.ToString(CultureInfo.InvariantCulture) + "," + location.Longitude.ToString(CultureInfo.InvariantCulture));
                                                });
                                                Device.OpenUri(uri);
                                                break;
                                            default:
                                                break;
                                        }
                                    }

                                }
                            }
                            break;
                        default:
                            // Any Lint value without a case lands here and ends as a toast with
                            // this message.
                            throw new LinkNotRecognizedException("Can't follow this link, ensure that the action is registered.");
                    }
                }
            }
            catch (LinkNotRecognizedException ex)
            {
                Toast.ShowPopUp(ex.Message, true);
            }
            catch (LocationNotFoundException)
            {
                Toast.ShowPopUp(TextResources.LocationNotFound, true);

            }
            catch (SessionErrorException ex)
            {

            }
            catch (NullReferenceException ex)
            {
            }
            catch (Exception ex)
            {
                // Any other exception shows this generic message. That includes the
                // InvalidOperationException for a missing company card and failed casts of args.
                // Session errors and null references, caught above, end without a message.
                Toast.ShowPopUp("Error desconocido", true);
            }
            finally
            {
                // Runs after every path, so the page gets back the busy value it had before this
                // call.
                if (currentPageViewModel != null && currentIsBusy.HasValue)
                {
                    currentPageViewModel.IsBusy = currentIsBusy.Value;
                }
            }
        }
    }

    /// <summary>
    /// Passed to OnLink subscribers. Lint and Parameter are fixed at creation; Handled is the one
    /// value a subscriber writes back.
    /// </summary>
    public class LinkerEventArgs {
        public LinkerEventArgs(Lint lint, object parameter)
        {
            Lint = lint;
            Parameter = parameter;
        }

        public Lint Lint { get; private set; }
        public object Parameter { get; private set; }
        public bool Handled { get; set; }
    }

    /// <summary>
    /// Raised for link values with no navigation case, both here and by LinkRecognizer; FollowLink
    /// shows its message as a toast.
    /// </summary>
    public class LinkNotRecognizedException : Exception
    {
        public LinkNotRecognizedException()
        {
        }

        public LinkNotRecognizedException(string message) : base(message)
        {
        }

        public LinkNotRecognizedException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
