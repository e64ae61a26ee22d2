/*
 * Shows companies as pins on a map, with a result list that can be toggled and a slide-over filter
 * menu. Map slides, applied filters and binding-context changes all run GetAndSetCompanyPins. It
 * starts a 20-second timer, asks the view model for pins inside the map's corners, and merges them
 * into the map on the main thread while keeping the active pin. It then refreshes the result list.
 * The loading frame is shown when the map searches, and hidden when a fetch fails, when the timer
 * fires, or when the pin list gains entries not in lastPins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CyvoVik.XForms.Data.Interfaces.Platform;
using CyvoVik.XForms.Localization;
using CyvoVik.XForms.Pages.Base;
using CyvoVik.XForms.Statics;
using CyvoVik.XForms.ViewModels;
using Xamarin.Forms;
using Button = Xamarin.Forms.Button;
using CyvoVik.XForms.Controls;

namespace CyvoVik.XForms.Pages.Browser
{
    public partial class LocationTabbedPage : LocationTabbedPageXaml, INavigationEventReceiver
    {
        ITimerService timerService = DependencyService.Resolve<ITimerService>();

        public override SlideOverKit.SlideMenuView SlideMenu { get; set; }

        public override Action ShowMenuAction { get; set; }

        public override Action HideMenuAction { get; set; }

        public override Action<bool> VisibilityChanged { get; set; }

        public LocationTabbedPage()
        {
            // The filters' active-changed notification is raised again only when a false
            // visibility value arrives.
            VisibilityChanged += (visibility) =>
            {
                if (!visibility)
                {
                    this.ViewModel.Filters.RaiseFilterActiveChanged();
                }
            };

            InitializeComponent();

            // Each slide refetches pins, because GetCompanyPins reads the map's current Corners.
            ResultMap.OnMapSlide += (sender, args) =>
            {
                GetAndSetCompanyPins();
            };

            ResultMap.Searched += (sender, args) =>
            {
                // loadingFrame is a UI element, so the change is posted to the main thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    this.loadingFrame.IsVisible = true;
                });
            };
        
            FilterMenu.ApplyClicked += (s, e) =>
            {
                FiltersChanged();
            };

            ResultMap.CallOutOnDetailTapped += (sender, args) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // The sender is cast to bool and becomes the frame's visibility, so a non-bool
                    // sender throws InvalidCastException.
                    this.loadingFrame.IsVisible = (bool)sender;
                });
            };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        public void ShowLoading()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                this.loadingFrame.IsVisible = true;
            });
        }

        public void FiltersChanged()
        {
            ViewModel.IsBusy = true;
            ViewModel.Filters.RaiseFilterActiveChanged();
            // The three filter sets are copied to the map before the refetch, so the map holds the
            // same filters as the request.
            ResultMap.Sells_Filters = ViewModel.Sells_Filters;
            ResultMap.Workers_Filters = ViewModel.Workers_Filters;
            ResultMap.CNAES_Filters = ViewModel.CNAES_Filters;
            GetAndSetCompanyPins();
        }

        private List<CustomPin> lastPins = new List<CustomPin>();

        public void SetPins()
        {
            try
            {
                if (ViewModel.MapPins != null)
                {
                    // Keeps the user's selected pin across the refresh: a new pin with the same Id
                    // is marked active, otherwise the old pin object is appended.
                    var currentSelectedPin = ResultMap?.CustomPins?.FirstOrDefault(_ => _.IsActive);

                    var newCustomPins = ViewModel.MapPins.ToList();

                    if (currentSelectedPin != null)
                    {
                        var pin = newCustomPins.FirstOrDefault(x => x.Id == currentSelectedPin.Id);

                        if (pin != null)
                        {
                            pin.IsActive = true;
                        }
                        else
                            newCustomPins.Add(currentSelectedPin);
                    }

                    // Device.OnPlatform runs its first action only on iOS, so the native Pins
                    // collection is rebuilt there. The other platforms get only CustomPins.
                    Device.OnPlatform(() =>
                    {
                        ResultMap.Pins.Clear();
                        foreach (var pin in newCustomPins)
                        {
                            ResultMap.Pins.Add(pin.Pin);
                        }
                    }, () =>
                    {
                    }, () =>
                    {
                    },() => {
                     
                    });

                    ResultMap.CustomPins = newCustomPins;

                    // True when the new list holds an element not in lastPins by Except's
                    // equality. For example, lastPins [A,B] and new [A,B] give false, so the
                    // loading frame stays. New [A,C] gives true, which hides the frame and stops
                    // the timer.
                    bool result = newCustomPins.Except(lastPins).Any();

                    if (newCustomPins.Count > 0 & result)
                    {
                        this.loadingFrame.IsVisible = false;
                        timerService.StopTimer();
                    }

                    // lastPins now refers to the same list object that was assigned to CustomPins.
                    lastPins = ResultMap.CustomPins;
                }
            }
            catch (Exception)
            {
                // Any failure while merging pins hides the loading frame.
                this.loadingFrame.IsVisible = false;

            }
        }

        /// <summary>
        /// async void, so callers such as OnBindingContextChanged continue without waiting for the
        /// filters to load.
        /// </summary>
        public async void LoadFilters()
        {
            await ViewModel.Filters.GetFilters();
            this.ViewModel.Filters.RaiseFilterActiveChanged();
        }

        public async Task<bool> GetCompanyPins()
        {
            // Converts any exception from the view model fetch into a false result.
            try
            {
                await ViewModel.GetCompanyPins(ResultMap.Corners);
                return true;
            }
            catch
            {
                return false;
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // An open slide menu is closed and the press is consumed. If the navigation page is a
            // CustomNavigationPage with BackButtonEnabled false, the press is also consumed.
            // Otherwise default back handling runs.
            if (SlideMenu.IsShown)
            {
                HideMenu(this, new EventArgs());
            }
            else
                if (App.Current.NavigationPage is CustomNavigationPage page)
                {
                if (page.BackButtonEnabled)
                {
                    return base.OnBackButtonPressed();
                }
            }
            else
            {
                return base.OnBackButtonPressed();
            }
            return true;
        }

        public async Task GetAndSetCompanyPins()
        {
            try
            {
                // Fallback that hides the loading frame after 20 seconds; SetPins stops this timer
                // when new pins arrive.
                timerService.StartTimer(TimeSpan.FromSeconds(20), () =>
                {
                    this.loadingFrame.IsVisible = false;
                    return false;
                });
                bool correct = await GetCompanyPins();
                if (!correct) this.loadingFrame.IsVisible = false;
                // BeginInvokeOnMainThread only queues SetPins, so this await can finish and
                // SetResultList can start before the pins are applied.
                await Task.Run(() =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        SetPins();
                    });
                });

                await ViewModel.SetResultList();
            }
            catch
            {

            }
        }

        protected override async void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // When BindingContext changes, the map gets the same context and the page's
            // binding-context handling is run directly.
            if (propertyName == BindingContextProperty.PropertyName)
            {
                ResultMap.BindingContext = this.BindingContext;
                this.OnBindingContextChanged();
            }
        }

        protected override void OnBindingContextChanged()
        {
            // The menu is bound to the filters before they load, so it shows them once GetFilters
            // completes.
            this.FilterMenu.BindingContext = this.ViewModel.Filters;
            LoadFilters();
            base.OnBindingContextChanged();
            GetAndSetCompanyPins();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Clears the handlers held by the filters when the page leaves the screen.
            ViewModel.Filters.ClearEvents();
        }

        private void ShowMenu(object sender, EventArgs args)
        {
            ShowMenuAction?.Invoke();
        }

        private void HideMenu(object sender, EventArgs args)
        {
            HideMenuAction?.Invoke();
        }

        private void ToggleView(object sender, EventArgs args)
        {
            // Header and list flip together, and the button text follows the header state.
            this.ResultMap.IsHeaderVisible = !this.ResultMap.IsHeaderVisible;
            this.ResultList.IsVisible = !this.ResultList.IsVisible;
            this.ToggleButtonText.Text = this.ResultMap.IsHeaderVisible ? TextResources.MapBtn_List : TextResources.MapBtn_Map;
        }

        public void OnNavigateIn(NavigationSource source)
        {

        }

        public override void OnNavigateOut(NavigationSource source, INavigationEventReceiver target = null)
        {
            base.OnNavigateOut(source, target);
            // OnReturn is raised only for a pop, with null event args.
            if (source == NavigationSource.Pop)
            {
                OnReturn?.Invoke(this, null);
            }
        }

        public event EventHandler OnReturn;
    }
}
