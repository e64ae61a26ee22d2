/*
 * Shows one company in a page with two tabs: a card built from the view model's info groups, and a
 * report that the view model fetches, sometimes only after a purchase. Every tab switch goes
 * through SegmentedControl_ValueChanged. It builds a list of views, DrawInUI puts them into
 * infoStack, and the header options above the tabs are then redrawn for the current user type. A
 * slide-out options menu and the toolbar forward their actions to the view model. Navigating in
 * and out adds and removes the handlers for view model status changes and for Linker links. Each
 * server request takes a cancellation token from the base page and hands it back in a finally
 * block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Internals;
using xf.popups;

using CyvoVik.XForms.Controls;
using CyvoVik.XForms.Controls.InfoBlocks;
using CyvoVik.XForms.Statics;
using CyvoVik.XForms.ViewModels.Company;
using CyvoVik.XForms.ViewModels.InfoBlocks;
using CyvoVik.XForms.ViewModels.Payment;
using CyvoVik.XForms.Data.Interfaces.Payment;
using CyvoVik.XForms.Data.Interfaces.Payment.Model;
using CyvoVik.XForms.Popups;
using CyvoVik.XForms.Utils.Enum;
using CyvoVik.XForms.Pages.Base;
using CyvoVik.XForms.Pages.Utils;
using CyvoVik.XForms.Localization;
using CyvoVik.XForms.Pages.Payment;
using SlideOverKit;
using CyvoVik.XForms.ViewModels.Browser;

namespace CyvoVik.XForms.Pages.Company
{
    public partial class CompanyMasterPage : CompanyMasterPageXaml, IMenuContainerPage
    {
        /// <summary>
        /// Tab ids stored as SelectedValue; the header renderers and the value-changed handler
        /// compare against them to decide which tab is showing.
        /// </summary>
        private const string SEGMENTEDCONTROL_TAB_CARD_ID = "CardId";
        private const string SEGMENTEDCONTROL_TAB_REPORT_ID = "ReportId";

        private const double SegmentedOptionsHeight = 58;

        /// <summary>
        /// Created once by AppendSegmentedControl and reused after every re-render. The header
        /// renderers read its SelectedValue, so it must exist before they run.
        /// </summary>
        private SwapPageControl segmentedControl;
        /// <summary>
        /// Still null while the constructor draws the first card, which is why RenderCardTab checks
        /// it; RenderReportTab uses it without a check.
        /// </summary>
        private CompanyOptionsView companyOptions;

        /// <summary>
        /// Its Checked state follows the view model through OnIsOnFavouritesChanged while the page
        /// is subscribed; RenderToolbar adds only the menu button to ToolbarItems.
        /// </summary>
        public ImageSwitchToolbarItem FavouritesToolbar { get; private set; }

        public ImageSwitchToolbarItem SurveillanceToolbar { get; private set; }

        /// <summary>
        /// GoToReport opens the page on the report tab by changing the selected tab after the card
        /// is already drawn.
        /// </summary>
        public CompanyMasterPage(CompanyViewModel company, bool GoToReport = false)
        {
            InitializeComponent();

            BindingContext = company;

            // Creates the segmented control with the card tab selected, then the header options
            // that depend on that selection.
            RenderTopOptions();

            // RenderCardTab contains no await, so its task has already completed and Result
            // returns the list without blocking.
            DrawInUI(RenderCardTab().Result);

            RenderToolbar();

            companyOptions = new CompanyOptionsView(company)
            {
                AnimationDurationMillisecond = 500
            };
            // The first card was drawn before the options existed, so the address book option is
            // set here; later tab changes refresh it.
            companyOptions.EnableAddress(company.ContactIsValid);

            // Each menu handler below hides the menu through HideMenuAction before acting.
            companyOptions.OnCloseRequested += CompanyOptions_OnCloseRequested;
            companyOptions.OnAddToAddressClicked += CompanyOptions_OnAddToAddressClicked;
            companyOptions.OnDownloadClicked += CompanyOptions_OnDownloadClicked;
            companyOptions.OnFavouritesClicked += CompanyOptions_OnFavouritesClicked;
            companyOptions.OnShareClicked += CompanyOptions_OnShareClicked;
            companyOptions.OnSurveillanceClicked += CompanyOptions_OnSurveillanceClicked;
            companyOptions.OnTwinsSearchClicked += CompanyOptions_OnTwinsSearchClicked;
            // HideMenuAction and ShowMenuAction are never assigned in this page and are always
            // invoked with ?., so they do nothing until the menu host sets them.
            SlideMenu = companyOptions;

            // Records whether the slide menu is visible, so the menu toolbar button can toggle it.
            VisibilityChanged = (slideOverKitViewVisibility) =>
            {
                OnSlideOverKitVisibilityChanged(slideOverKitViewVisibility);
            };

            if (GoToReport)
            {
                // The report itself is loaded by SegmentedControl_ValueChanged, which
                // AppendSegmentedControl subscribed to the control.
                segmentedControl.SelectedValue = SEGMENTEDCONTROL_TAB_REPORT_ID;
            }
        }

        private void RenderToolbar()
        {
            // The callback receives the new checked state and passes it on to the view model; the
            // two images are the checked and unchecked looks.
            SurveillanceToolbar = new ImageSwitchToolbarItem(
                TextResources.VigilanciaPage_Title,
                ImageNames.SURVEILLANCE_WHITE_REMOVE,
                ImageNames.SURVEILLANCE_WHITE,
                ViewModel.IsInSurveillance,
                (isChecked) => ViewModel.ChangeSurveillanceStatus(isChecked)
            );

            FavouritesToolbar = new ImageSwitchToolbarItem(
                TextResources.FavouritesPage_Title,
                ImageNames.FAVOURITES_WHITE_REMOVE,
                ImageNames.FAVOURITES_WHITE,
                ViewModel.IsInFavourites,
                (isChecked) => ViewModel.ChangeFavouritesStatus(isChecked)
            );

            // The only toolbar entry added here; it opens or closes the slide menu through
            // OnMenuButtonClick.
            ToolbarItems.Add(
                    new ToolbarItem(
                        TextResources.Menu_Title,
                        ImageNames.MENU_VERTICAL_LINES_WHITE,
                        () => { OnMenuButtonClick(); },
                        ToolbarItemOrder.Default,
                        0
                    )
                );
        }

        /// <summary>
        /// Handlers are added on each navigate-in and removed on each navigate-out, so that
        /// returning to the page several times does not stack duplicate handlers.
        /// </summary>
        public override void OnNavigateIn(NavigationSource source)
        {
            base.OnNavigateIn(source);

            SubscribeEvents();
        }

        public override void OnNavigateOut(NavigationSource source, INavigationEventReceiver target = null)
        {
            base.OnNavigateOut(source);

            UnSubscribeEvents();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        private void SubscribeEvents()
        {
            ViewModel.IsInFavouritesChanged += OnIsOnFavouritesChanged;
            ViewModel.IsInSurveillanceChanged += OnIsOnSurveillanceChanged;

            Linker.OnLink += OnLink;
        }

        private void UnSubscribeEvents()
        {
            ViewModel.IsInFavouritesChanged -= OnIsOnFavouritesChanged;
            ViewModel.IsInSurveillanceChanged -= OnIsOnSurveillanceChanged;

            Linker.OnLink -= OnLink;
        }

        /// <summary>
        /// Links already handled by another receiver are ignored, and so are links heard while
        /// this page is not the one showing (a card left behind when the app replaced its main
        /// page never navigated out, so it is still subscribed). Setting Handled stops later
        /// receivers from acting on the same link.
        /// </summary>
        private async Task OnLink(LinkerEventArgs args)
        {
            if (args.Handled || App.Current.Navigation?.NavigationStack.LastOrDefault() != this)
            {
                return;
            }

            Data.Interfaces.Common.Model.Lint lint = args.Lint;
            ICompanyResultViewModel item;

            // Link kinds not listed here leave Handled false for other receivers.
            switch (lint)
            {
                case Data.Interfaces.Common.Model.Lint.TO_LOGIN:
                    // After a login succeeds, the card data is refreshed under the busy flag. The
                    // finally clears IsBusy even if UpdateCard throws, and in that case the redraw
                    // below is skipped.
                    App.Current.GoToLogin(false, async () =>
                        {
                            try
                            {
                                ViewModel.IsBusy = true;

                                await ViewModel.UpdateCard();
                            }
                            finally
                            {
                                ViewModel.IsBusy = false;
                            }

                            // If the card tab is already selected, a new segmented control, the
                            // card and the header for the new user type are drawn directly here.
                            // Otherwise, selecting the card tab hands the redraw to
                            // SegmentedControl_ValueChanged.
                            if (segmentedControl.SelectedValue == SEGMENTEDCONTROL_TAB_CARD_ID)
                            {
                                IList<View> tabViews = await RenderCardTab();

                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    RenderSegmentedControl();

                                    DrawInUI(tabViews);

                                    RenderAditionalOptions();
                                });
                            }
                            else
                            {
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    segmentedControl.SelectedValue = SEGMENTEDCONTROL_TAB_CARD_ID;
                                });
                            }
                        },
                        async () =>
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                segmentedControl.SelectedValue = SEGMENTEDCONTROL_TAB_CARD_ID;
                            });
                        });

                    // Set as soon as the login flow starts, before either callback runs.
                    args.Handled = true;
                    break;
                // A company link without an NIF (null or empty) is taken as a request for this
                // page's card tab. A link with an NIF leaves Handled false.
                case Data.Interfaces.Common.Model.Lint.TO_FICHA_EMP:
                    item = args.Parameter as ICompanyResultViewModel;

                    // A parameter of another type returns without marking the link handled.
                    if (item == null)
                    {
                        return;
                    }

                    if (string.IsNullOrEmpty(item.CompanyItem?.NIF))
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            segmentedControl.SelectedValue = SEGMENTEDCONTROL_TAB_CARD_ID;
                        });

                        args.Handled = true;
                    }

                    break;
                // Same rule as above, but a link without an NIF selects the report tab.
                case Data.Interfaces.Common.Model.Lint.TO_INF_EMP:
                    item = args.Parameter as ICompanyResultViewModel;

                    if (item == null)
                    {
                        return;
                    }

                    if (string.IsNullOrEmpty(item.CompanyItem?.NIF))
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            segmentedControl.SelectedValue = SEGMENTEDCONTROL_TAB_REPORT_ID;
                        });

                        args.Handled = true;
                    }

                    break;
            }
        }

        /// <summary>
        /// Keeps the toolbar switch in step when the favourites status changes elsewhere, for
        /// example from the slide menu.
        /// </summary>
        private void OnIsOnFavouritesChanged(object sender, bool newFavouritesStatus)
        {
            FavouritesToolbar.Checked = newFavouritesStatus;
        }

        private void OnIsOnSurveillanceChanged(object sender, bool newSurveillanceStatus)
        {
            SurveillanceToolbar.Checked = newSurveillanceStatus;
        }

        private void BtnGoToReport_OnClick()
        {
            segmentedControl.SelectedValue = SEGMENTEDCONTROL_TAB_REPORT_ID;
        }

        /// <summary>
        /// The busy flag covers the whole switch. The card tab is built directly. The report tab
        /// with a session first asks for purchase info, which leads to one of three outcomes: the
        /// card, a purchase, or the report. The report tab without a session sends the user to
        /// login. Whatever was built is then drawn and the header is refreshed. Any exception falls
        /// back to the card tab.
        /// </summary>
        private async void SegmentedControl_ValueChanged(object sender, EventArgs e)
        {
            IsBusy = true;

            try
            {
                if (segmentedControl != null)
                {
                    IList<View> tabViews = null;

                    // Equals on the constant also copes with a null SelectedValue, which is not
                    // the card id and so goes to the report path.
                    if (SEGMENTEDCONTROL_TAB_CARD_ID.Equals(segmentedControl.SelectedValue))
                    {
                        tabViews = await RenderCardTab();
                    }
                    else if (UserInfo.HasSession)
                    {
                        // The token is dismissed in the finally block, whether the purchase info
                        // request succeeds or fails.
                        CancellationToken cancellationToken = AcquireCancellationTokenForRequest();

                        PurchaseInfoViewModel result = null;

                        try
                        {
                            result = await this.ViewModel.GetPurchaseInfoViewModelAsync(cancellationToken);
                        }
                        catch
                        {
                            throw;
                        }
                        finally
                        {
                            DismissCancellationTokenForRequest(cancellationToken);
                        }

                        // A user who must register cannot see the report, so the control goes back
                        // to the card and the card is built.
                        if (result.MustRegister)
                        {
                            segmentedControl.SelectedValue = SEGMENTEDCONTROL_TAB_CARD_ID;

                            tabViews = await RenderCardTab();
                        }
                        else if (result.MustPerformPurchase)
                        {
                            var page = new PurchaseItemPage(new PurchaseItemData(ViewModel.NIF, ViewModel.Name, PurchaseType.Company, result));

                            Navigation.PushAsync(page);

                            PurchaseItemResultViewModel purchaseResult = await page.GetResult();

                            if (purchaseResult.Status == PurchaseResultStatus.Succeeded)
                            {
                                tabViews = await RenderReportTab(purchaseResult.Item);
                            }
                            else
                            {
                                segmentedControl.SelectedValue = SEGMENTEDCONTROL_TAB_CARD_ID;

                                tabViews = await RenderCardTab();
                            }
                        }
                        else
                        {
                            // The user already has access to the report, so no purchase item is
                            // passed.
                            tabViews = await RenderReportTab(null);
                        }
                    }
                    else
                    {
                        // After a successful login the card is refreshed and redrawn, then this
                        // handler is called again with the same arguments, so the report path is
                        // retried with a session. While the login page is up, tabViews stays null,
                        // and the drawing below leaves infoStack empty.
                        await this.DisplayOkDialog(null, "LoginRequiredMessage", "Accept");
                        App.Current.GoToLogin(false, async () =>
                        {
                            await ViewModel.UpdateCard();

                            await RenderCardTab();

                            Device.BeginInvokeOnMainThread(() =>
                            {
                                RenderSegmentedControl();

                                DrawInUI(tabViews);

                                RenderAditionalOptions();

                                SegmentedControl_ValueChanged(sender, e);
                            });
                        }, async () =>
                        {
                            // A cancelled login goes back to the card tab and enables the address
                            // option for the current contact.
                            segmentedControl.SelectedValue = SEGMENTEDCONTROL_TAB_CARD_ID;

                            tabViews = await RenderCardTab();

                            Device.BeginInvokeOnMainThread(() =>
                            {
                                DrawInUI(tabViews);

                                RenderAditionalOptions();
                            });

                            companyOptions.EnableAddress(ViewModel.ContactIsValid);
                        });
                    }

                    // The redraw is posted to the main thread; the address option is then enabled
                    // only when the company's contact is valid.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        DrawInUI(tabViews);

                        RenderAditionalOptions();
                    });

                    companyOptions.EnableAddress(ViewModel.ContactIsValid);
                }
            }
            catch (Exception)
            {
                // Any failure in the branches above, such as a failed purchase info or report
                // request, falls back to the card tab. Errors during the fallback are discarded so
                // that nothing escapes this async void handler.
                try
                {
                    segmentedControl.SelectedValue = SEGMENTEDCONTROL_TAB_CARD_ID;

                    IList<View> cardViews = await RenderCardTab();

                    DrawInUI(cardViews);

                    RenderAditionalOptions();
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Fetches the companies returned by GetTwins and shows them in a popup. A failed request
        /// leaves result null, and then nothing is shown.
        /// </summary>
        private async void CompanyOptions_OnTwinsSearchClicked(object sender, EventArgs e)
        {
            HideMenuAction?.Invoke();

            IEnumerable<LocationBrowserResultViewModel> result = null;
            var token = AcquireCancellationTokenForRequest();

            try
            {
                result = await ViewModel.GetTwins(token);
            }
            catch { }
            finally
            {
                DismissCancellationTokenForRequest(token);
            }

            if (result != null)
            {
                var dialog = new TwinsDialog(result);

                await XfPopups.ShowPopup(this, dialog);

                // A chosen company is opened through a TO_FICHA_EMP link. OnLink on this page
                // handles such a link only when the company has no NIF.
                if (dialog.Result != null)
                {
                    token = AcquireCancellationTokenForRequest();

                    try
                    {
                        Linker.FollowLink(Data.Interfaces.Common.Model.Lint.TO_FICHA_EMP, dialog.Result, token);
                    }
                    finally
                    {
                        DismissCancellationTokenForRequest(token);
                    }
                }
            }
        }

        /// <summary>
        /// Hides the menu, then passes the chosen state to the view model, which raises
        /// IsInSurveillanceChanged so the toolbar switch follows.
        /// </summary>
        private void CompanyOptions_OnSurveillanceClicked(object sender, bool isChecked)
        {
            HideMenuAction?.Invoke();

            ViewModel.ChangeSurveillanceStatus(isChecked);
        }

        private void CompanyOptions_OnShareClicked(object sender, EventArgs e)
        {
            HideMenuAction?.Invoke();

            ViewModel.Share();
        }

        private void CompanyOptions_OnFavouritesClicked(object sender, bool isChecked)
        {
            HideMenuAction?.Invoke();

            ViewModel.ChangeFavouritesStatus(isChecked);
        }

        private void CompanyOptions_OnDownloadClicked(object sender, EventArgs e)
        {
            HideMenuAction?.Invoke();

            DownloadReport();
        }

        /// <summary>
        /// App.AvoidDissapearingIfNativeWindowIsShown is true only while AddToAddressBook is called
        /// and the menu hides, and is set back to false right after.
        /// </summary>
        private void CompanyOptions_OnAddToAddressClicked(object sender, EventArgs e)
        {
            App.AvoidDissapearingIfNativeWindowIsShown = true;

            this.ViewModel.AddToAddressBook();

            HideMenuAction?.Invoke();

            App.AvoidDissapearingIfNativeWindowIsShown = false;
        }

        private void CompanyOptions_OnCloseRequested(object sender, EventArgs e)
        {
            HideMenuAction?.Invoke();
        }

        public Action HideMenuAction { get; set; }

        public Action ShowMenuAction { get; set; }

        public SlideMenuView SlideMenu { get; set; }
        private bool SlideMenuIsVisible { get; set; }

        public Action<bool> VisibilityChanged { get; set; }

        /// <summary>
        /// Toggles the menu using the visibility last reported through VisibilityChanged.
        /// </summary>
        private void OnMenuButtonClick()
        {
            if (SlideMenuIsVisible)
            {
                HideMenuAction?.Invoke();
            }
            else
            {
                ShowSlideOverKitMenu();
            }
        }

        private void OnSlideOverKitVisibilityChanged(bool slideOverKitViewVisibility)
        {
            SlideMenuIsVisible = slideOverKitViewVisibility;
        }

        private void ShowSlideOverKitMenu()
        {
            ShowMenuAction?.Invoke();
        }

        /// <summary>
        /// The segmented control is rendered before the additional options, because the options
        /// read its SelectedValue.
        /// </summary>
        private void RenderTopOptions()
        {
            headerStack.Children.Clear();

            RenderSegmentedControl();
            RenderAditionalOptions();
        }

        /// <summary>
        /// Chooses the header content below the tabs from the user type; any type outside the three
        /// listed throws.
        /// </summary>
        private void RenderAditionalOptions()
        {
            switch (UserInfo.Type)
            {
                case UserInfo.UserType.GUEST:
                    RenderLogInOrRegisterToSeeMoreInfo();
                    break;
                case UserInfo.UserType.CUSTOMER:
                    RenderCardReportOptionsForClient();
                    break;
                case UserInfo.UserType.REGISTERED:
                    RenderCardReportOptionsForRegistered();
                    break;
                default:
                    throw new NotImplementedException("This user type has no configuration available.");
            }
        }

        /// <summary>
        /// All three known user types get the same segmented control; any other type throws.
        /// </summary>
        private void RenderSegmentedControl()
        {
            switch (UserInfo.Type)
            {
                case UserInfo.UserType.GUEST:
                    AppendSegmentedControl();
                    break;
                case UserInfo.UserType.CUSTOMER:
                case UserInfo.UserType.REGISTERED:
                    AppendSegmentedControl();
                    break;
                default:
                    throw new NotImplementedException("This user type has no configuration available.");
            }
        }

        /// <summary>
        /// Guests get a link that asks them to log in. After a successful login, the card is
        /// refreshed, and the segmented control and header are redrawn for the new user type.
        /// Nothing happens if login is cancelled.
        /// </summary>
        private void RenderLogInOrRegisterToSeeMoreInfo()
        {
            headerStack.Children.Clear();

            AppendLabel(TextResources.RegisterToSeeMoreInfo, async () =>
            {
                await this.DisplayOkDialog(null, "LoginRequiredMessage", "Accept");

                App.Current.GoToLogin(false, async () =>
                {
                    await ViewModel.UpdateCard();

                    IList<View> tabViews = await RenderCardTab();

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        RenderSegmentedControl();

                        DrawInUI(tabViews);

                        RenderAditionalOptions();
                    });


                }, null);
            }
            );
        }

        /// <summary>
        /// Customers get header options only on the report tab: email and download buttons and a
        /// web link. On the card tab the header stays empty.
        /// </summary>
        private void RenderCardReportOptionsForClient()
        {
            headerStack.Children.Clear();

            if (SEGMENTEDCONTROL_TAB_REPORT_ID.Equals(segmentedControl.SelectedValue))
            {
                BlockDownloadReportButtons reportOptionsView = new BlockDownloadReportButtons();

                reportOptionsView.EmailReportBtn = async () =>
                {
                    // A failure to email is shown as a dialog instead of being thrown; the token
                    // is released either way.
                    CancellationToken cancellationToken = AcquireCancellationTokenForRequest();

                    try
                    {
                        await ViewModel.EmailReport(cancellationToken);

                        await this.DisplayOkDialog("ReportEmailedDialogTitle", "ReportEmailedDialogText", "Accept");
                    }
                    catch
                    {
                        await this.DisplayOkDialog("ReportEmailedDialogTitle", "ReportNotEmailedDialogText", "Accept");
                    }
                    finally
                    {
                        DismissCancellationTokenForRequest(cancellationToken);
                    }
                };

                reportOptionsView.DownloadReportBtn = async () =>
                {
                    DownloadReport();
                };

                headerStack.Children.Add(reportOptionsView);

                // The page URL is a fixed prefix followed by the company's NIF, and the page's
                // close callback pops it from the navigation stack.
                AppendLabel(TextResources.QueryOtherReportsOnWeb, () =>
                    Navigation.PushAsync(
                        new WebPage(
                        "https://www.company-reports.example/servlet/app/prod/ETIQUETA_EMPRESA/nif/" + ViewModel.CompanyItem.NIF,
                        () => Navigation.PopAsync()
                    )));
            }
        }

        /// <summary>
        /// Called both from the menu and from the header button. It shows a success or failure
        /// dialog, releases the token, and hides the menu in every case.
        /// </summary>
        private async void DownloadReport()
        {
            CancellationToken cancellationToken = AcquireCancellationTokenForRequest();

            try
            {
                await ViewModel.DownloadReport(cancellationToken);

                await this.DisplayOkDialog("ReportDownloadedDialogTitle", "ReportDownloadedDialogText", "Accept");
            }
            catch
            {
                await this.DisplayOkDialog("ReportDownloadedDialogTitle", "ReportNotDownloadedDialogText", "Accept");
            }
            finally
            {
                DismissCancellationTokenForRequest(cancellationToken);

                HideMenuAction?.Invoke();
            }
        }

        /// <summary>
        /// Registered users see a become-a-client link on the card tab, which switches to the
        /// report tab and so enters the purchase flow. On the report tab they get the same buttons
        /// and web link as customers.
        /// </summary>
        private void RenderCardReportOptionsForRegistered()
        {
            headerStack.Children.Clear();

            if (SEGMENTEDCONTROL_TAB_CARD_ID.Equals(segmentedControl.SelectedValue))
            {
                AppendLabel(TextResources.BecomeAClientToSeeMoreInfo, () => BtnGoToReport_OnClick());
            }
            else if (SEGMENTEDCONTROL_TAB_REPORT_ID.Equals(segmentedControl.SelectedValue))
            {
                BlockDownloadReportButtons reportOptionsView = new BlockDownloadReportButtons();

                reportOptionsView.EmailReportBtn = async () =>
                {
                    CancellationToken cancellationToken = AcquireCancellationTokenForRequest();

                    try
                    {
                        await ViewModel.EmailReport(cancellationToken);

                        await this.DisplayOkDialog("ReportEmailedDialogTitle", "ReportEmailedDialogText", "Accept");
                    }
                    catch
                    {
                        await this.DisplayOkDialog("ReportEmailedDialogTitle", "ReportNotEmailedDialogText", "Accept");
                    }
                    finally
                    {
                        DismissCancellationTokenForRequest(cancellationToken);
                    }
                };

                // Unlike DownloadReport, this download does not hide the slide menu afterwards.
                reportOptionsView.DownloadReportBtn = async () =>
                {
                    CancellationToken cancellationToken = AcquireCancellationTokenForRequest();

                    try
                    {
                        await ViewModel.DownloadReport(cancellationToken);

                        await this.DisplayOkDialog("ReportDownloadedDialogTitle", "ReportDownloadedDialogText", "Accept");
                    }
                    catch
                    {
                        await this.DisplayOkDialog("ReportDownloadedDialogTitle", "ReportNotDownloadedDialogText", "Accept");
                    }
                    finally
                    {
                        DismissCancellationTokenForRequest(cancellationToken);
                    }
                };

                headerStack.Children.Add(reportOptionsView);

                AppendLabel(TextResources.QueryOtherReportsOnWeb, () =>
                    Navigation.PushAsync(
                        new WebPage(
                        "https://www.company-reports.example/servlet/app/prod/ETIQUETA_EMPRESA/nif/" + ViewModel.CompanyItem.NIF,
                        () => Navigation.PopAsync()
                    )));
            }
        }

        /// <summary>
        /// Builds the two-tab control only on the first call and subscribes it to the change
        /// handler. Each later call puts the same instance back into the wrapper and makes the
        /// wrapper visible, so after a re-render the current selection and the handler are kept.
        /// </summary>
        private void AppendSegmentedControl()
        {
            if (segmentedControl == null)
            {
                segmentedControl = new SwapPageControl(new List<SegmentedControlOption> {
                    new SegmentedControlOption {
                        Text = TextResources.Card,
                        TabId = SEGMENTEDCONTROL_TAB_CARD_ID
                    },
                    new SegmentedControlOption {
                        Text = TextResources.Report,
                        TabId = SEGMENTEDCONTROL_TAB_REPORT_ID
                    }
                })
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                segmentedControl.ValueChanged += SegmentedControl_ValueChanged;

                segmentedControl.SelectedValue = SEGMENTEDCONTROL_TAB_CARD_ID;

                segmentedControlWrapper.Children.Clear();

                segmentedControlWrapper.Children.Add(segmentedControl);
            }

            segmentedControlWrapper.Children.Clear();

            segmentedControlWrapper.IsVisible = true;

            segmentedControlWrapper.Children.Add(segmentedControl);
        }

        /// <summary>
        /// Adds a centred, underlined label to headerStack that runs the action on a single tap. It
        /// does not clear headerStack, so callers clear it first.
        /// </summary>
        private void AppendLabel(string text, Action action)
        {
            var urlLabel = new UnderlinedLabel()
            {
                Text = text,
                TextColor = Palette.TextColor,
                HorizontalTextAlignment = TextAlignment.Center
            };

            urlLabel.GestureRecognizers.Add(
                new TapGestureRecognizer()
                {
                    NumberOfTapsRequired = 1,
                    Command = new Command(() => action.Invoke())
                }
            );

            var stackLayout = new StackLayout()
            {
                Padding = new Thickness(5, 10),
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };

            stackLayout.Children.Add(urlLabel);

            headerStack.Children.Add(stackLayout);
        }

        /// <summary>
        /// Does nothing until the segmented control exists; otherwise the report loads through the
        /// usual change handler.
        /// </summary>
        public void SwitchToReport()
        {
            if (segmentedControl != null)
            {
                segmentedControl.SelectedValue = SEGMENTEDCONTROL_TAB_REPORT_ID;
            }
        }

        /// <summary>
        /// Replaces infoStack's content with the given views; a null list leaves it empty. The page
        /// is then laid out again and scrolled to the top without animation.
        /// </summary>
        private void DrawInUI(IList<View> views)
        {
            infoStack.Children.Clear();

            if (views != null)
            {
                foreach (View view in views)
                {
                    infoStack.Children.Add(view);
                }
            }

            ForceLayout();

            viewContainer.ScrollToAsync(0, 0, false);
        }

        /// <summary>
        /// Groups with no elements are skipped: groups with 2, 0 and 5 elements give two controls.
        /// infoStack is cleared before the list returns, and the download option is turned off
        /// because the card has nothing to download.
        /// </summary>
        private async Task<IList<View>> RenderCardTab()
        {
            List<View> views = new List<View>();

            foreach (TitledInfoGroup group in ViewModel.InfoElements)
            {
                if (group.InfoElements.Count > 0)
                    views.Add(new TitledInfoGroupControl(group));
            }

            ClearTab();

            if (companyOptions != null)
            {
                companyOptions.ToggleDownloadButton(false);
            }

            return views;
        }

        private void ClearTab()
        {
            infoStack.Children.Clear();
        }

        /// <summary>
        /// purchaseItem is the item just bought, or null when the user already has access. Each
        /// report element becomes one control through InfoElementFactory, and the menu's download
        /// option is enabled.
        /// </summary>
        private async Task<IList<View>> RenderReportTab(PurchaseItem purchaseItem)
        {
            CancellationToken cancellationToken = AcquireCancellationTokenForRequest();

            CompanyReportViewModel result = null;

            try
            {
                result = await ViewModel.GetCompanyReportAsync(purchaseItem, cancellationToken);
            }
            catch
            {
                throw;
            }
            finally
            {
                DismissCancellationTokenForRequest(cancellationToken);
            }

            List<View> views = new List<View>();

            foreach (var infoElement in result.InfoElements)
            {
                views.Add(InfoElementFactory.GetInfoBlockControl(infoElement, false));
            }

            ClearTab();

            companyOptions.ToggleDownloadButton(true);

            return views;
        }
    }
}
