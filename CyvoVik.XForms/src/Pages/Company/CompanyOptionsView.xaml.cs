/*
 * Shows a full-screen panel that slides down from the top with actions for one company, and passes
 * each tap on to the page that hosts it through its own events. The constructor sets the size from
 * the platform and user type, copies the favourites and surveillance states from the view model,
 * and then wires the handlers. The toggle states stay in sync both ways: view model changes update
 * the buttons, and button changes are raised as OnFavouritesClicked or OnSurveillanceClicked. The
 * view only raises events and does not change the view model itself.
 */
using CyvoVik.XForms.Controls;
using CyvoVik.XForms.Statics;
using CyvoVik.XForms.ViewModels.Company;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoVik.XForms.Pages.Company
{
    public partial class CompanyOptionsView : CompanyOptionsViewXaml
    {
        /// <summary>
        /// Used for both the iOS top padding and the extra height, so the space left for content
        /// stays the same on iOS.
        /// </summary>
        private const int TOP_MARGIN = 40;

        /// <summary>
        /// Must be set before the toggle states are read and before SubscribeEvents attaches to its
        /// change events.
        /// </summary>
        private CompanyViewModel ViewModel;

        #region Events
        public event EventHandler<EventArgs> OnCloseRequested;
        /// <summary>
        /// The bool is the button's new checked state, passed on unchanged.
        /// </summary>
        public event EventHandler<bool> OnFavouritesClicked;
        public event EventHandler<bool> OnSurveillanceClicked;
        public event EventHandler<EventArgs> OnTwinsSearchClicked;
        public event EventHandler<EventArgs> OnShareClicked;
        public event EventHandler<EventArgs> OnDownloadClicked;
        public event EventHandler<EventArgs> OnAddToAddressClicked;
        #endregion

        public CompanyOptionsView(CompanyViewModel viewModel)
        {
            InitializeComponent();
            ViewModel = viewModel;
            // The Thickness arguments are in the order iOS, Android, Windows Phone, so only iOS
            // gets the 40-unit top padding.
            Padding = Device.OnPlatform(new Thickness(0, TOP_MARGIN, 0, 0), new Thickness(0, 0, 0, 0), new Thickness(0, 0, 0, 0));
            HeightRequest = 210;
            // Guests do not get the second row of actions, so the panel shrinks from 210 to 120.
            if (UserInfo.Type == UserInfo.UserType.GUEST)
            {
                secondRow.IsVisible = false;
                HeightRequest = 120;
            }
            if (Device.OS == TargetPlatform.iOS)
            {
                // Makes up for the iOS top padding: 210 becomes 250 for other users and 120
                // becomes 160 for guests.
                HeightRequest += TOP_MARGIN;
            }
            IsFullScreen = true;
            MenuOrientations = SlideOverKit.MenuOrientation.TopToBottom;
            BackgroundColor = Palette.NavigationBarColor;
            // Gray at 40% opacity.
            BackgroundViewColor = Color.FromRgba(Color.Gray.R, Color.Gray.G, Color.Gray.B, 0.4);

            favouritesButton.IsChecked = ViewModel.IsInFavourites;
            surveillanceButton.IsChecked = ViewModel.IsInSurveillance;
            SubscribeEvents();
        }

        #region Public methods
        /// <summary>
        /// Shows or hides the download action.
        /// </summary>
        internal void ToggleDownloadButton(bool isVisible)
        {
            downloadButton.IsVisible = isVisible;
        }

        /// <summary>
        /// Shows or hides the address book action.
        /// </summary>
        public void EnableAddress(bool enabled)
        {
            addressBookButton.IsVisible = enabled;
        }
        #endregion

        #region Private methods
        private void SubscribeEvents()
        {
            // The command on this tap recognizer does nothing; each button gets its own recognizer
            // below.
            GestureRecognizers.Add(new TapGestureRecognizer
            {
                NumberOfTapsRequired = 1,
                Command = new Command(() => { })
            });
            SubscribeDownloadClick();
            SubscribeAddressBookClick();
            SubscribeShareClick();
            SubscribeSearchClick();
            SubscribeSurveillanceClick();
            SubscribeFavouritesClick();
            SubscribeCloseClick();

            // Keeps the toggles in sync when the company's status changes elsewhere.
            ViewModel.IsInFavouritesChanged += OnIsOnFavouritesChanged;
            ViewModel.IsInSurveillanceChanged += OnIsOnSurveillanceChanged;
        }

        private void OnIsOnFavouritesChanged(object sender, bool newFavouritesStatus)
        {
            favouritesButton.IsChecked = newFavouritesStatus;
        }

        private void OnIsOnSurveillanceChanged(object sender, bool newSurveillanceStatus)
        {
            surveillanceButton.IsChecked = newSurveillanceStatus;
        }

        private void SubscribeCloseClick()
        {
            closeButton.GestureRecognizers.Add(new TapGestureRecognizer
            {
                NumberOfTapsRequired = 1,
                Command = new Command(() =>
                {
                    OnCloseRequested?.Invoke(this, new EventArgs());
                })
            });
        }

        private void SubscribeFavouritesClick()
        {
            // Relays each status change from the favourites toggle to subscribers of
            // OnFavouritesClicked.
            favouritesButton.OnStatusChanged += (sender, status) =>
            {
                OnFavouritesClicked?.Invoke(this, status);
            };
        }

        private void SubscribeSurveillanceClick()
        {
            surveillanceButton.OnStatusChanged += (sender, status) =>
            {
                OnSurveillanceClicked?.Invoke(this, status);
            };
        }

        private void SubscribeSearchClick()
        {
            // A single tap on the search button raises OnTwinsSearchClicked; nothing happens if no
            // handler is attached.
            searchButton.GestureRecognizers.Add(new TapGestureRecognizer
            {
                NumberOfTapsRequired = 1,
                Command = new Command(() =>
                {
                    OnTwinsSearchClicked?.Invoke(this, new EventArgs());
                })
            });
        }

        private void SubscribeShareClick()
        {
            shareButton.GestureRecognizers.Add(new TapGestureRecognizer
            {
                NumberOfTapsRequired = 1,
                Command = new Command(() =>
                {
                    OnShareClicked?.Invoke(this, new EventArgs());
                })
            });
        }

        private void SubscribeDownloadClick()
        {
            downloadButton.GestureRecognizers.Add(new TapGestureRecognizer
            {
                NumberOfTapsRequired = 1,
                Command = new Command(() =>
                {
                    OnDownloadClicked?.Invoke(this, new EventArgs());
                })
            });
        }

        private void SubscribeAddressBookClick()
        {
            // A single tap raises OnAddToAddressClicked, which can only happen while EnableAddress
            // has left the button visible.
            addressBookButton.GestureRecognizers.Add(new TapGestureRecognizer
            {
                NumberOfTapsRequired = 1,
                Command = new Command(() =>
                {
                    OnAddToAddressClicked?.Invoke(this, new EventArgs());
                })
            });
        }
        #endregion
    }
}
