/*
 * Turns taps on the page into changes to the view model. Tapping the master switch flips
 * SelectAll, and tapping a location row flips that filter's IsActive. The apply handler passes the
 * click on to whoever listens to ApplyClicked.
 */
using System;
using Xamarin.Forms;
using CyvoVik.XForms.ViewModels.Browser;

namespace CyvoVik.XForms.Pages.Browser
{
	public partial class FilterPage : FilterPageXaml
	{
		public FilterPage ()
		{
			InitializeComponent ();
		
			GestureRecognizers.Add (new TapGestureRecognizer { 
				NumberOfTapsRequired = 1, 
                Command = new Command (() => {
                    
                }) 
			});

			masterSwitch.GestureRecognizers.Add (new TapGestureRecognizer { 
				NumberOfTapsRequired = 1, 
                Command = new Command (() => {
                    ViewModel.SelectAll = !ViewModel.SelectAll;
                }) 
			});
            
			LocationFilterList.ItemSelected += Results_ItemSelected;
		}

		async void Results_ItemSelected(object sender, SelectedItemChangedEventArgs e) 
		{
			// Setting SelectedItem to null below fires ItemSelected again with no item, and this
			// return stops that second call.
			if (LocationFilterList.SelectedItem == null)
				return;

            LocationFilter item = (LocationFilter)e.SelectedItem;
			item.IsActive = !item.IsActive;
            
			// Clearing the selection lets the same row be tapped again to toggle it back.
			LocationFilterList.SelectedItem = null;

		}
        
        public event EventHandler<EventArgs> ApplyClicked;

        public void onAplicarClicked (object sender, EventArgs e) {
            // With no subscribers the event is null, so the click is dropped.
            if (ApplyClicked != null) {
                ApplyClicked(sender, e);
            }
        }

	}
}
