/*
 * Shows a filter list. Picking a row stores it as the view model's selected company filter and
 * raises ApplyClicked, and the cancel handler raises the same event. A label is shown while the
 * list has no rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoVik.XForms.Pages.Browser
{
    public partial class TwinsFilterPage : TwinsFilterPageXaml
	{
        public event EventHandler<EventArgs> ApplyClicked;

        public TwinsFilterPage()
		{
			InitializeComponent();


            GestureRecognizers.Add(new TapGestureRecognizer
            {
                NumberOfTapsRequired = 1,
                Command = new Command(() =>
                {
                })
            });

            TwinFilterList.ItemSelected += this.Results_ItemSelected;

            // PropertyChanged fires for any list property, including ItemsSource, so the empty
            // label follows source replacements.
            TwinFilterList.PropertyChanged += TwinFilterList_PropertyChanged;
        }

        void TwinFilterList_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var list = sender as ListView;

            if (list != null)
            {
                var items = list.ItemsSource as IEnumerable<CyvoVik.XForms.ViewModels.Browser.LocationBrowserResultViewModel>;
                // A source of any other element type counts as empty, so the label shows.
                this.emptyResultLabel.IsVisible = items == null || !items.Any();
            }
        }

        async void Results_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection below re-fires ItemSelected with nothing selected, and this
            // check skips that second call.
            if (this.TwinFilterList.SelectedItem != null)
            {
                ViewModel.SelectedCompanyFilter = (CyvoVik.XForms.ViewModels.Browser.LocationBrowserResultViewModel)e.SelectedItem;
                this.TwinFilterList.SelectedItem = null;
                this.ApplyClicked?.Invoke(sender, e);
            }
        }

        private void cancelarClicked(object sender, EventArgs e)
        {
            this.ApplyClicked?.Invoke(sender, e);
        }
	}
}
