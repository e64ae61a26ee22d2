/*
 * Runs a full-screen filter panel that slides in from the right over a dimmed backdrop. Tapping
 * one of four filter buttons swaps the panel's Content for a sub-page bound to part of the
 * ViewModel. Applying in a sub-page swaps the stored base view back in. Only the three FilterPage
 * sub-pages also pass ApplyClicked on to subscribers.
 */
using System;
using SlideOverKit;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoVik.XForms.Pages.Browser
{
    public partial class LocationFilterPage : LocationFilterPageXaml
    {
        /// <summary>
        /// The XAML-built content, kept so the panel can swap back to it after a sub-page has
        /// replaced Content.
        /// </summary>
        View mFilterBaseView;
        FilterPage mSectorFilterPage;
        FilterPage mFacturacionFilterPage;
        FilterPage mEmpleadosFilterPage;
        TwinsFilterPage mGemelasFilterPage;

        public event EventHandler<EventArgs> ApplyClicked;

        public LocationFilterPage()
        {
            InitializeComponent();

            IsFullScreen = true;
            WidthRequest = 300.0f;
            MenuOrientations = MenuOrientation.RightToLeft;
            BackgroundColor = Color.White;
            BackgroundViewColor = Color.FromRgba(0, 0, 0, 0.5f);


			// Must run after InitializeComponent, because it reads the named buttons and the
			// initial Content.
			ViewBuilder();
        }

		public void ViewBuilder()
		{
            viewContainer.GestureRecognizers.Add(new TapGestureRecognizer
            {
                NumberOfTapsRequired = 1,
                Command = null
            });

            sectorFilterBtn.GestureRecognizers.Add(new TapGestureRecognizer
			{
				NumberOfTapsRequired = 1,
                Command = new Command(SectorTapped)
			});

		    facturacionFilterBtn.GestureRecognizers.Add(new TapGestureRecognizer
			{
				NumberOfTapsRequired = 1,
                Command = new Command(FacturacionTapped)
			});

			empleadosFilterBtn.GestureRecognizers.Add(new TapGestureRecognizer
			{
				NumberOfTapsRequired = 1,
                Command = new Command(EmpleadosTapped)
			});
	
            gemelasFilterBtn.GestureRecognizers.Add(new TapGestureRecognizer
			{
				NumberOfTapsRequired = 1,
                Command = new Command(GemelasTapped)
            });

            // Captured here while Content is still the XAML view; any later call, made while a
            // sub-page is showing, would store that sub-page instead.
            mFilterBaseView = Content;
            // The three FilterPage instances share one apply handler, so each of them restores the
            // base view and forwards the event.
            mSectorFilterPage = new FilterPage();
            mSectorFilterPage.ApplyClicked += FilterPage_ApplyClicked;

            mFacturacionFilterPage = new FilterPage();
            mFacturacionFilterPage.ApplyClicked += FilterPage_ApplyClicked;

            mEmpleadosFilterPage = new FilterPage();
            mEmpleadosFilterPage.ApplyClicked += FilterPage_ApplyClicked;

            mGemelasFilterPage = new TwinsFilterPage();
            mGemelasFilterPage.ApplyClicked += TwinsFilterPage_ApplyClicked;
		}

        public void aplicarClicked(object sender, EventArgs e)
		{
            // Subscribers are notified before the panel is hidden.
            ApplyClicked?.Invoke(sender, e);
            HideWithoutAnimations();
		}

		public void limpiarClicked(object sender, EventArgs e)
		{
            ViewModel.CleanAllFilters();
		}

        public void SectorTapped()
        {
            // Each FilterPage binds to its own filter collection, while the twins page binds to
            // the whole ViewModel.
            mSectorFilterPage.BindingContext = ViewModel.SectorFilters;
            Content = mSectorFilterPage;
        }

		public void FacturacionTapped()
		{
            mFacturacionFilterPage.BindingContext = ViewModel.FacturacionFilters;
			Content = mFacturacionFilterPage;
		}

		public void EmpleadosTapped()
		{
            mEmpleadosFilterPage.BindingContext = ViewModel.EmpleadosFilters;
			Content = mEmpleadosFilterPage;
		}

        public void GemelasTapped()
		{
            mGemelasFilterPage.BindingContext = ViewModel;
			Content = mGemelasFilterPage;
		}

        void FilterPage_ApplyClicked(object sender, EventArgs e)
        {
            Content = mFilterBaseView;

            // Forwards with the sub-page as sender, so subscribers can tell which filter was
            // applied.
            ApplyClicked?.Invoke(sender, e);
        }

        void TwinsFilterPage_ApplyClicked(object sender, EventArgs e)
		{
			// Only restores the base view; unlike FilterPage_ApplyClicked, it does not raise
			// ApplyClicked.
			Content = mFilterBaseView;
        }
    }
}
