/*
 * A toggle control that shows one image and label for the checked state and another pair for the
 * unchecked state. A single tap on the container flips IsChecked, whose change callback redraws
 * the pair through Update and then raises OnStatusChanged with the new value. Setting any of the
 * four text or image properties redraws at once, so they can be set in any order, before or after
 * IsChecked.
 */
using System;
using Xamarin.Forms;
using CyvoVik.XForms.Statics;

namespace CyvoVik.XForms.Controls
{
	public partial class ImageSwitchControl : ContentView
	{
		string mActiveText, mInactiveText;
		string activeImage, inactiveImage;

		public EventHandler<bool> OnStatusChanged;

		public string ActiveText 
		{
			get {
				return mActiveText;
			}
			set {
				mActiveText = value;
				Update ();
			}
		}

		public string InactiveText {
			get {
				return mInactiveText;
			}
			set {
				mInactiveText = value;
				Update ();
			}
		}

		public string ActiveImage {
			get {
				return activeImage;
			}
			set {
				activeImage = value;
				Update ();
			}
		}

		public string InactiveImage {
			get {
				return inactiveImage;
			}
			set {
				inactiveImage = value;
				Update ();
			}
		}

		public static readonly BindableProperty IsCheckedProperty
			= BindableProperty.Create ("IsChecked", typeof(bool), typeof(ImageSwitchControl), false, BindingMode.TwoWay, propertyChanged: OnIsCheckedChanged);

		static void OnIsCheckedChanged(BindableObject sender, object oldValue, object newValue)
		{
			var Switch = (ImageSwitchControl)sender;
			Switch.Update();
			// The redraw happens before subscribers are told, so they see the control already
			// showing the new state.
			if (oldValue != newValue && Switch.OnStatusChanged!= null) {
				Switch.OnStatusChanged(sender, (bool)newValue);
			}
		}

		public bool IsChecked
		{
			get { return (bool)GetValue(IsCheckedProperty); }
			set { SetValue(IsCheckedProperty, value); }
		}

		public ImageSwitchControl ()
		{
			InitializeComponent ();

			container.GestureRecognizers.Add(new TapGestureRecognizer { 
				NumberOfTapsRequired = 1,
				Command = new Command (() => { Action(); })
			});
		}

		protected override void LayoutChildren (double x, double y, double width, double height)
		{
			base.LayoutChildren (x, y, width, height);
		}

		void Update()
		{
			// The image name string converts implicitly to an ImageSource.
			image.Source = IsChecked ? ActiveImage : InactiveImage;
			label.Text = IsChecked ? ActiveText : InactiveText;
		}

		void Action()
		{
			IsChecked = !IsChecked;
		}
	}
}
