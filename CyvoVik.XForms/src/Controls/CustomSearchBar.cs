/*
 * Builds a search field as a two-column grid: a text entry fills the star-sized first column, and
 * an action button, hidden at first, sits in the auto-sized second column. The entry's Text and
 * Placeholder are bound to this control's properties. Its text-change, focus and completion events
 * are forwarded through the public handler properties. Depending on the constructor flag and the
 * platform, the button either raises CancelClick or submits the search. Both the keyboard's
 * completion and the search button go through CompletionHandler, which raises SearchCommand only
 * for non-empty text.
 */
using System;
using CyvoVik.XForms.Localization;
using CyvoVik.XForms.Statics;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace CyvoVik.XForms.Controls
{
	public class CustomSearchBar : Grid
	{
		ContentView labelContainer;
		CustomEntryControl textEntry;
		StackLayout cancelButton;
		Label buttonText;
		BoxView separator;
		StackLayout buttonLabelContainer;
		public EventHandler<TextChangedEventArgs> TextChanged { get; set; }
		public EventHandler<FocusEventArgs> BarFocused { get; set; }

		public void FocusBar()
		{
			textEntry.Focus ();
		}

		public EventHandler CancelClick { get; set; }
		public EventHandler SearchCommand { get; set; }

		public System.String Text
		{
			get { return (System.String)GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}

		public static readonly BindableProperty TextProperty = BindableProperty.Create ("Text",  
			typeof (System.String), typeof (CustomSearchBar), null, BindingMode.TwoWay, propertyChanged: OnTextChanged);
      
		public System.String Placeholder
		{
			get { return (System.String)GetValue(PlaceholderProperty); }
			set { SetValue(PlaceholderProperty, value); }
		}

		public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create ("Placeholder",  
			typeof (System.String), typeof (CustomSearchBar), null, BindingMode.TwoWay, propertyChanged: OnPlaceHolder);

		public static void OnTextChanged (BindableObject bindable, object oldValue, object newValue)
		{
		}

		public static void OnPlaceHolder (BindableObject bindable, object oldValue, object newValue)
		{
		}

		public bool CancelButtonIsVisible
		{
			get { return cancelButton.IsVisible; }
			set { HasCancelButtonAndPadding(value); }
		}

		/// <summary>
		/// Showing the button cuts the gap to 5 on one side of each element, while hiding it
		/// restores 5 on both sides; the entry is given the inverse flag.
		/// </summary>
		void HasCancelButtonAndPadding(bool Set)
		{
			if (textEntry != null) {
				textEntry.SetDefaultPadding (!Set);
			}

			if (cancelButton != null) {
				cancelButton.IsVisible = Set;
				if (Set) {
					cancelButton.Padding = new Thickness (0, 0, 5, 0);
					labelContainer.Padding = new Thickness (5, 0, 0, 0);
				} else {
					cancelButton.Padding = new Thickness (5, 0);
					labelContainer.Padding = new Thickness (5, 0);				
				}
			}
		}

		/// <summary>
		/// Default entry font size; Build lowers it to 12 on iOS before creating the entry, and
		/// this must happen first because the entry initializer reads it.
		/// </summary>
		int fontSize = 14;

		public CustomSearchBar ()
		{
			Build (false);
		}

		public CustomSearchBar (bool isSearch)
		{
			Build (isSearch);
		}

		public void Build(bool isSearch)
		{
			Device.OnPlatform (
				iOS: () => {
					fontSize = 12;
				},
				Android :() => {
				},
				WinPhone :() =>{
				}
			);

			ColumnDefinitions = new ColumnDefinitionCollection () {
				new ColumnDefinition{ 
					Width = new GridLength (1, GridUnitType.Star) 
				}, new ColumnDefinition { 
					Width = GridLength.Auto
				}
			}; 

			RowDefinitions = new RowDefinitionCollection () {
				new RowDefinition () {
					Height = new GridLength (1, GridUnitType.Star)
				}
			}; 
			VerticalOptions = LayoutOptions.FillAndExpand;
			HorizontalOptions = LayoutOptions.FillAndExpand;

			separator = new BoxView () {
				WidthRequest = .7,
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.Start,
				BackgroundColor = Palette.GroupTitlesBackgroundColor,
			};

			// Hidden until CancelButtonIsVisible is set; its 90 width request is what the
			// auto-sized column makes room for.
			cancelButton = new StackLayout {
				IsVisible = false,
				WidthRequest = 90,
				Padding = new Thickness (5, 0),
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand
			};

			buttonLabelContainer = new StackLayout {
				Padding = new Thickness(0),
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand
			};

			buttonText = new Label { 
				Text = TextResources.Global_Cancel,
				VerticalTextAlignment = TextAlignment.Center,
				VerticalOptions = LayoutOptions.FillAndExpand,
				FontSize = 16
			};

			buttonLabelContainer.Children.Add (buttonText);

			// isSearch forces the search action. Otherwise iOS gets the cancel action, Android the
			// search action and Windows Phone none, while any other platform falls back to the
			// fourth, default argument, which is also the search action.
			if (isSearch) {
				SetSearchButtonAction ();
			} else {
				Device.OnPlatform (SetCancelButtonAction, SetSearchButtonAction, ()=>{}, SetSearchButtonAction);
			}

			cancelButton.Children.Add (separator);
			cancelButton.Children.Add (buttonLabelContainer);

			labelContainer = new ContentView {
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,	
				Padding = new Thickness (5, 0)
			};

			textEntry = new CustomEntryControl(CustomReturnButtonEnum.SEARCH) {
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				FontSize = fontSize
			};
			// Forwarded with the inner entry as sender, not this control.
			textEntry.TextChanged += (s, e) => {
				if(TextChanged!=null) TextChanged(s, e);
			};
			// Pressing the keyboard's search key submits through the same non-empty check as the
			// button.
			textEntry.Completed += (s,e) => {
				CompletionHandler(s,e);
			};
			textEntry.BarFocused += (s, e) => {
				if(BarFocused!=null) BarFocused(s,e);
			};
			labelContainer.Content = textEntry; 

			SetColumn (labelContainer, 0);
			SetRow (labelContainer, 0);
			Children.Add (labelContainer);

			SetColumn (cancelButton, 1);
			SetRow (cancelButton, 0);
			Children.Add (cancelButton);

			textEntry.SetBinding (CustomEntryControl.TextProperty, new Binding { Path = "Text", Source = this });
			textEntry.SetBinding (CustomEntryControl.PlaceholderProperty, new Binding { Path = "Placeholder", Source = this });
		}

		void SetCancelButtonAction ()
		{
			buttonText.Text = TextResources.Global_Cancel;
			buttonText.TextColor = Palette.GroupTitlesTextColor;
			cancelButton.BackgroundColor = Palette.FrameColor;

			// The tap is attached to the label container, not the whole button stack, so the
			// separator strip and the outer padding do not raise CancelClick.
			buttonLabelContainer.GestureRecognizers.Add(new TapGestureRecognizer { 
				NumberOfTapsRequired = 1,
				Command = new Command (() => {CancelButtonClickHandler();})
			});
		}

		void SetSearchButtonAction ()
		{			
			buttonText.Text = TextResources.Search_Btn;
			buttonText.TextColor = Color.White;
			cancelButton.BackgroundColor = Palette.ButtonBlue;

			// Submits the current text with the entry as sender, taking the same path as the
			// keyboard's completion.
			buttonLabelContainer.GestureRecognizers.Add(new TapGestureRecognizer { 
				NumberOfTapsRequired = 1,
				Command = new Command (() => {CompletionHandler(textEntry, new EventArgs());})
			});
		}

		void CompletionHandler (object sender, EventArgs e)
		{
			// Null or empty text is ignored, so SearchCommand never fires for an empty query;
			// whitespace-only text still passes.
			if (textEntry.Text != null && textEntry.Text.Length > 0) {
				if (SearchCommand != null) {
					SearchCommand (sender, e);
				}
			}
		}

		void CancelButtonClickHandler ()
		{
			if (CancelClick != null) {
				CancelClick (this, new EventArgs ());
			}
		}
	}
}
