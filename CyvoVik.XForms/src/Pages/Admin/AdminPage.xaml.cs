/*
 * Shows an admin's information in two tabs, a card and a report, swapped by a segmented control
 * and drawn into one scrollable stack. The constructor draws the card first and sets up the header
 * and toolbar, which depend on the user's type. Picking the report tab checks the session, asks
 * the view model whether the user must register or buy, and may push a purchase page before
 * fetching the report. Any failure or refusal selects the card tab and draws the card again. While
 * the page is navigated in, it listens for links that ask it to open either tab.
 */
using System;
using Xamarin.Forms;
using System.Threading.Tasks;
using System.Collections.Generic;
using CyvoVik.XForms.ViewModels.Admin;
using CyvoVik.XForms.Controls.InfoBlocks;
using CyvoVik.XForms.ViewModels.InfoBlocks;
using CyvoVik.XForms.Statics;
using CyvoVik.XForms.ViewModels.Base;
using CyvoVik.XForms.Controls;
using CyvoVik.XForms.Controls.Admin;
using System.Threading;
using CyvoVik.XForms.Utils.Enum;
using CyvoVik.XForms.Pages.Base;

using CyvoVik.XForms.Localization;
using CyvoVik.XForms.Data.Interfaces.Company.Model;

using xf.popups;
using CyvoVik.XForms.Pages.Payment;
using CyvoVik.XForms.Data.Interfaces.Payment.Model;
using CyvoVik.XForms.ViewModels.Payment;
using CyvoVik.XForms.Data.Interfaces.Payment;
using CyvoVik.XForms.Pages.Menu;

namespace CyvoVik.XForms.Pages.Admin
{
	public partial class AdminPage : AdminPageXaml, INavigationEventReceiver
    {
        /// <summary>
        /// Tab ids are used both as the options' TabId and in comparisons against SelectedValue, so
        /// each value must match in both places.
        /// </summary>
        const string SEGMENTEDCONTROL_TAB_CARD_ID = "CardId";
        const string SEGMENTEDCONTROL_TAB_REPORT_ID = "ReportId";

        /// <summary>
        /// Created once by AppendSegmentedControl, which the constructor's RenderTopOptions reaches
        /// for every handled user type, and then reused.
        /// </summary>
        SwapPageControl segmentedControl = null;
        /// <summary>
        /// Holds the user type the header was last built for; null means the header has not been
        /// built yet.
        /// </summary>
        UserInfo.UserType? userType = null;

        public AdminPage(AdminViewModel admin)
        {
            InitializeComponent();
            BindingContext = admin;
            RenderTopOptions();
            DrawCard();
            RenderToolbar();
        }

        void RenderToolbar()
        {
            // Only customers get the surveillance toggle. Its starting state comes from
            // IsInSurveillance, and each switch passes the new checked state to
            // ChangeSurveillanceStatus.
            switch (UserInfo.Type)
            {
                case UserInfo.UserType.CUSTOMER:
                    {
                        // A login from the card runs this again: the watch is added only once.
                        if (ToolbarItems.Count == 0)
                        {
                            ToolbarItems.Add(new ImageSwitchToolbarItem(
                                TextResources.VigilanciaPage_Title,
                                ImageNames.SURVEILLANCE_WHITE_REMOVE,
                                ImageNames.SURVEILLANCE_WHITE,
                                ViewModel.IsInSurveillance,
                                (isChecked) => ViewModel.ChangeSurveillanceStatus(isChecked)
                            ));
                        }
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        public override void OnNavigateIn(NavigationSource source)
        {
            base.OnNavigateIn(source);
            // The link listener is attached only while the page is shown, and OnNavigateOut
            // detaches it, so a hidden page does not react to links.
            SubscribeEvents();
        }

        public override void OnNavigateOut(NavigationSource source, INavigationEventReceiver target = null)
        {
            base.OnNavigateOut(source);
            UnSubscribeEvents();
        }

        void SubscribeEvents()
        {
            Linker.OnLink += OnLink;
        }

        void UnSubscribeEvents()
        {
            Linker.OnLink -= OnLink;
        }

        Task OnLink(LinkerEventArgs args)
        {
            // A link already marked handled passes through untouched.
            if (!args.Handled)
            {
                var param = args.Parameter as IAdminResultViewModel;

                // Acts only when the parameter is an admin result whose Source has a null or empty
                // Nombre.
                if (param != null && param.Source != null
                                  && string.IsNullOrEmpty(param.Source.Nombre))
                {
                    var lint = args.Lint;

                    switch (lint)
                    {
                        case Data.Interfaces.Common.Model.Lint.TO_FICHA_ADM:
                            {
                                // Selecting the tab is posted to the main thread because the link
                                // event may arrive elsewhere.
                                Device.BeginInvokeOnMainThread(delegate ()
                                {
                                    segmentedControl.SelectedValue = SEGMENTEDCONTROL_TAB_CARD_ID;
                                });
                                // Marking the link handled makes any later check of the flag,
                                // including the one above, skip it.
                                args.Handled = true;
                                break;
                            }
                        case Data.Interfaces.Common.Model.Lint.TO_INF_ADM:
                            {
                                Device.BeginInvokeOnMainThread(delegate ()
                                {
                                    segmentedControl.SelectedValue = SEGMENTEDCONTROL_TAB_REPORT_ID;
                                });
                                args.Handled = true;
                                break;
                            }
                        default:
                            {
                                break;
                            }
                    }

                }
            }

            // Always completes at once with true, whether or not the link was handled.
            return Task.FromResult(true);
        }

        void BtnGoToReport_OnClick()
        {
            segmentedControl.SelectedValue = SEGMENTEDCONTROL_TAB_REPORT_ID;
        }

        async void SegmentedControl_ValueChanged(object sender, EventArgs e)
        {
            // The busy flag covers the whole tab switch, including the purchase flow, and the
            // outer finally clears it even after an exception.
            IsBusy = true;

            try
            {
                if (segmentedControl != null)
                {
                    // Choosing the card tab just redraws the card; every other value is treated as
                    // the report tab.
                    if (SEGMENTEDCONTROL_TAB_CARD_ID.Equals(segmentedControl.SelectedValue))
                    {
                        await DrawCard();
                        RenderTopOptions();
                    }
                    else
                    {
                        if (UserInfo.HasSession)
                        {
                            // The same token is passed to the purchase-info request and is
                            // dismissed in the finally below, whatever branch runs.
                            CancellationToken cancellationToken = AcquireCancellationTokenForRequest();

                            try
                            {
                                var purchaseInfoViewModel = await ViewModel.GetPurchaseInfoViewModelAsync(cancellationToken);

                                // A user who must register cannot see the report, so the selection
                                // returns to the card.
                                if (purchaseInfoViewModel.MustRegister)
                                {
                                    segmentedControl.SelectedValue = SEGMENTEDCONTROL_TAB_CARD_ID;
                                    await DrawCard();
                                    RenderTopOptions();
                                }
                                else if (purchaseInfoViewModel.MustPerformPurchase)
                                {
                                    var purchaseItemPage = new PurchaseItemPage(new PurchaseItemData(ViewModel.Name, ViewModel.Name,
                                                                                                     PurchaseType.Administrator,
                                                                                                     purchaseInfoViewModel));
                                    // The purchase page reports its outcome through GetResult,
                                    // which is awaited after the push.
                                    Navigation.PushAsync(purchaseItemPage);
                                    var result = await purchaseItemPage.GetResult();

                                    if (result.Status == PurchaseResultStatus.Succeeded)
                                    {
                                        // The bought item is passed on so the report request can
                                        // use it. The other branch, with nothing to buy, passes
                                        // null.
                                        await DrawReport(result.Item);
                                        RenderTopOptions();
                                    }
                                    else
                                    {
                                        segmentedControl.SelectedValue = SEGMENTEDCONTROL_TAB_CARD_ID;
                                        await DrawCard();
                                        RenderTopOptions();
                                    }
                                }
                                else
                                {
                                    await DrawReport(null);
                                    RenderTopOptions();
                                }
                            }
                            catch (Exception)
                            {
                                // Any error while getting purchase info, buying or loading the
                                // report falls back to the card tab.
                                segmentedControl.SelectedValue = SEGMENTEDCONTROL_TAB_CARD_ID;
                                await DrawCard();
                                RenderTopOptions();
                            }
                            finally
                            {
                                DismissCancellationTokenForRequest(cancellationToken);
                            }
                        }
                        else
                        {
                            await this.DisplayOkDialog(null, "LoginRequiredMessage", "Accept");
                            // After a successful login the handler runs again with the same
                            // arguments and so retries the report path with a session. A failed
                            // login returns to the card on the main thread.
                            App.Current.GoToLogin(false,
                                successAction: async () => { SegmentedControl_ValueChanged(sender, e); },
                                failAction: async () => { Device.BeginInvokeOnMainThread(async () => { segmentedControl.SelectedValue = SEGMENTEDCONTROL_TAB_CARD_ID; await DrawCard(); RenderTopOptions(); }); });
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }

        async Task DrawReport(PurchaseItem purchaseItem)
        {
            // RenderReportTab rethrows its errors, so a failed report load reaches the caller's
            // catch and nothing is drawn.
            IList<View> views = await RenderReportTab(purchaseItem);
            DrawInUI(infoStackScroll, infoStack, views);
        }

        async Task DrawCard()
        {
            IList<View> views = await RenderCardTab();
            DrawInUI(infoStackScroll, infoStack, views);
        }

        void DrawInUI(ScrollView scroll, StackLayout layout, IList<View> views)
        {
            // The stack is cleared first, so each draw fully replaces the other tab's views. Null
            // views leave it empty.
            layout.Children.Clear();

            if (views != null)
            {
                foreach (View view in views)
                {
                    layout.Children.Add(view);
                }
            }

            // Layout and the jump back to the top are posted to the main thread after the new
            // children are in place. Each new tab therefore starts scrolled to the top without
            // animation.
            Device.BeginInvokeOnMainThread(async delegate ()
            {
                ForceLayout();

                await scroll.ScrollToAsync(0, 0, false);
            });
        }

        void RenderTopOptions()
        {
            // The header is rebuilt only when the user type differs from the cached one. For
            // example, a guest who logs in as CUSTOMER gets one rebuild on the next call, and
            // later calls do nothing until the type changes again.
            if (userType == null || userType.Value != UserInfo.Type)
            {
                switch (UserInfo.Type)
                {
                    case UserInfo.UserType.GUEST:
                        {
                            RenderLogInOrRegisterToSeeMoreInfo();
                            break;
                        }
                    case UserInfo.UserType.CUSTOMER:
                        {
                            RenderCardReportOptionsOnly();
                            break;
                        }
                    case UserInfo.UserType.REGISTERED:
                        {
                            RenderCardReportOptionsAndBecomeAClientForMoreInfo();
                            break;
                        }
                    default:
                        {
                            // Any type other than guest, customer or registered stops here, so the
                            // cached type is not updated.
                            throw new NotImplementedException("This user type has no configuration available.");
                        }
                }

                userType = UserInfo.Type;
            }
        }

        void RenderLogInOrRegisterToSeeMoreInfo()
        {
            AppendSegmentedControl();

            headerStack.Children.Clear();
            AppendLabel(TextResources.RegisterToSeeMoreInfo, async delegate ()
            {
                await this.DisplayOkDialog(null, "LoginRequiredMessage", "Accept");
                // On successful login the header is rebuilt for the new user type, the card
                // redrawn and the toolbar set up, all on the main thread.
                App.Current.GoToLogin(false,
                                      successAction: async () => { Device.BeginInvokeOnMainThread(async () => { RenderTopOptions(); await DrawCard(); RenderToolbar(); }); },
                                      failAction: null);
            });
        }

        void RenderCardReportOptionsOnly()
        {
            AppendSegmentedControl();
            headerStack.Children.Clear();
        }

        void RenderCardReportOptionsAndBecomeAClientForMoreInfo()
        {
            AppendSegmentedControl();

            headerStack.Children.Clear();
            // Tapping the prompt selects the report tab through SwitchToReport.
            AppendLabel(TextResources.BecomeAClientToSeeMoreInfo, delegate ()
            {
                SwitchToReport();
            });
        }

        void AppendSegmentedControl()
        {
            // The control is built and wired to SegmentedControl_ValueChanged only once, starting
            // on the card tab.
            if (segmentedControl == null)
            {
                segmentedControl = new SwapPageControl(new List<SegmentedControlOption>{new SegmentedControlOption {
                                                                                            Text = TextResources.Card,
                                                                                            TabId = SEGMENTEDCONTROL_TAB_CARD_ID
                                                                                        },
                                                                                        new SegmentedControlOption {
                                                                                            Text = TextResources.Report,
                                                                                            TabId = SEGMENTEDCONTROL_TAB_REPORT_ID
                                                                                        }});

                segmentedControl.HorizontalOptions = LayoutOptions.FillAndExpand;
                segmentedControl.ValueChanged += SegmentedControl_ValueChanged;

                segmentedControl.SelectedValue = SEGMENTEDCONTROL_TAB_CARD_ID;

                segmentedControlWrapper.Children.Clear();
                segmentedControlWrapper.Children.Add(segmentedControl);
            }

            // Every call re-adds the same control to an emptied wrapper and shows it, so repeated
            // header rebuilds never add it twice.
            segmentedControlWrapper.Children.Clear();
            segmentedControlWrapper.IsVisible = true;
            segmentedControlWrapper.Children.Add(segmentedControl);
        }

        void AppendLabel(string text, Action action)
        {
            UnderlinedLabel label = new UnderlinedLabel {
                                            Text = text,
                                            TextColor = Palette.TextColor,
                                            HorizontalOptions = LayoutOptions.Center };

            // A single tap runs the given action through a Command wrapper.
            TapGestureRecognizer tapGesture = new TapGestureRecognizer {
                                                NumberOfTapsRequired = 1,
                                                Command = new Command(delegate () { action(); }) };

            label.GestureRecognizers.Add(tapGesture);

            // The label is centred inside a stack with 10 units of horizontal padding and appended
            // to the header, which callers clear beforehand.
            StackLayout stackLayout = new StackLayout { Padding = new Thickness(10, 0) };
            stackLayout.Children.Add(label);
            headerStack.Children.Add(stackLayout);
        }

        public void SwitchToReport()
        {
            // Does nothing before the control exists.
            if (segmentedControl != null)
            {
                segmentedControl.SelectedValue = SEGMENTEDCONTROL_TAB_REPORT_ID;
            }
        }

        async Task<IList<View>> RenderCardTab()
        {
            List<View> views = new List<View>();

            var blocks = ViewModel.Blocks;

            foreach (TitledInfoGroup infoGroup in blocks)
            {
                // Groups without elements are skipped. For example, three blocks with one empty
                // group yield two controls.
                if (infoGroup.InfoElements.Count > 0)
                {
                    views.Add(new TitledInfoGroupControl(infoGroup));
                }
            }

            return views;
        }

        async Task<IList<View>> RenderReportTab(PurchaseItem purchaseItem)
        {
            // The token limits the report request and is always dismissed in the finally, even
            // when the request throws.
            CancellationToken cancellationToken = AcquireCancellationTokenForRequest();

            try
            {
                return new List<View> {
                    new AdminReportControl(await ViewModel.GetAdminReportAsync(purchaseItem, cancellationToken))
                };
            }
            catch (Exception)
            {
                // The exception is rethrown unchanged so the caller can fall back to the card.
                throw;
            }
            finally
            {
                DismissCancellationTokenForRequest(cancellationToken);
            }
        }
    }
}
