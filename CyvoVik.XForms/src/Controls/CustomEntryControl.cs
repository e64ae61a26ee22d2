/*
 * Wraps a CustomEntry together with a tappable clear icon in a two-column grid and exposes the
 * entry's main settings as bindable properties of the wrapper. Build, which both constructors run,
 * puts the entry in the star column and the hidden clear button in the auto column. It forwards
 * the entry's text, focus and completion events to this control's own handler properties. Last, it
 * binds each inner Entry property to the matching property here, so values set on the wrapper
 * reach the entry. The clear icon empties the entry's text, and the Text setter shows or hides
 * that icon.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using CyvoVik.XForms.Statics;

namespace CyvoVik.XForms.Controls {
	/// <summary>
	/// control que implementa una caja de texto personalizada
	/// </summary>
	public class CustomEntryControl : Grid {
		/// <summary>
		/// Receives the inner entry's TextChanged with the inner entry as sender; while this is
		/// null the event is dropped.
		/// </summary>
		public EventHandler<TextChangedEventArgs> TextChanged { get; set; }
		/// <summary>
		/// Raised for both the inner entry's KeyButtonPressed and its Completed events.
		/// </summary>
		public EventHandler Completed { get; set; }
		/// <summary>
		/// Forwarded from the inner entry's Focused event.
		/// </summary>
		public EventHandler<FocusEventArgs> BarFocused { get; set; }
		Image iconButton;
		ContentView clearButton;

		/// <summary>
		/// Chosen by the constructor and handed to the inner entry when Build creates it; DEFAULT
		/// when no value is given.
		/// </summary>
		CustomReturnButtonEnum returnButton;
		CustomEntry customEntry;

		/// <summary>
		/// Gets or sets the behaviors.
		/// </summary>
		/// <value>The behaviors.</value>
		public IList<Behavior> Behaviors {
			get { return (IList<Behavior>)GetValue(BehaviorsProperty); }
			set { SetValue(BehaviorsProperty, value); }
		}

		/// <summary>
		/// Gets or sets the color of the text.
		/// </summary>
		/// <value>The color of the text.</value>
		public Color TextColor {
			get { return (Color)GetValue(TextColorProperty); }
			set { SetValue(TextColorProperty, value); }
		}

		/// <summary>
		/// Gets or sets the font attributes.
		/// </summary>
		/// <value>The font attributes.</value>
		public FontAttributes FontAttributes {
			get { return (FontAttributes)GetValue(FontAttributesProperty); }
			set { SetValue(FontAttributesProperty, value); }
		}

		/// <summary>
		/// Gets or sets the keyboard.
		/// </summary>
		/// <value>The keyboard.</value>
		public Keyboard Keyboard {
			get { return (Keyboard)GetValue(KeyboardProperty); }
			set { SetValue(KeyboardProperty, value); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="CyvoVik.XForms.Controls.CustomEntryControl"/> is password.
		/// </summary>
		/// <value><c>true</c> if is password; otherwise, <c>false</c>.</value>
		public bool IsPassword {
			get { return (bool)GetValue(IsPasswordProperty); }
			set { SetValue(IsPasswordProperty, value); }
		}

		/// <summary>
		/// Gets or sets the size of the font.
		/// </summary>
		/// <value>The size of the font.</value>
		public double FontSize {
			get { return (double)GetValue(FontSizeProperty); }
			set { SetValue(FontSizeProperty, value); }
		}

		/// <summary>
		/// Gets or sets the text.
		/// </summary>
		/// <value>The text.</value>
		public string Text {
			get { return (string)GetValue(TextProperty); }
			// Besides storing the value, shows the clear button for any non-empty text and hides
			// it for null or empty text. For example, "ab" shows it and "" hides it.
			set {
				SetValue(TextProperty, value);
				if (String.IsNullOrEmpty(value)) {
					clearButton.IsVisible = false;
				} else {
                    clearButton.IsVisible = true;
				}
			}
		}

		/// <summary>
		/// Gets or sets the placeholder.
		/// </summary>
		/// <value>The placeholder.</value>
		public string Placeholder {
			get { return (string)GetValue(PlaceholderProperty); }
			set { SetValue(PlaceholderProperty, value); }
		}

		#region Statics

		/// <summary>
		/// Propiedad donde se rellena el Placeholder
		/// </summary>
		public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create(
																	"Placeholder",
																	typeof(string), 
																	typeof(CustomEntryControl), 
																	null,
																	BindingMode.OneWay, 
																	propertyChanged:OnPlaceHolder);
		public static readonly BindableProperty TextProperty = BindableProperty.Create(
																	"Text",
																	typeof(string), 
																	typeof(CustomEntryControl), 
																	null,
																	BindingMode.TwoWay, 
																	propertyChanged:OnTextChanged);

		public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(
																	"FontSize", 
																	typeof(double), 
																	typeof(CustomEntryControl), 
																	-1.0,
																	BindingMode.TwoWay);

		public static readonly BindableProperty IsPasswordProperty = BindableProperty.Create(
																	"IsPassword", 
																	typeof(bool), 
																	typeof(CustomEntryControl), 
																	false,
																	BindingMode.TwoWay);

		public static readonly BindableProperty KeyboardProperty = BindableProperty.Create(
																	"Keyboard", 
																	typeof(Keyboard), 
																	typeof(CustomEntryControl), 
																	Keyboard.Default,
																	BindingMode.TwoWay);

		public static readonly BindableProperty BehaviorsProperty = BindableProperty.Create(
																	"Behaviors", 
																	typeof(IList<Behavior>), 
																	typeof(CustomEntryControl), 
																	default(IList<Behavior>),
																	BindingMode.TwoWay);

		public static readonly BindableProperty FontAttributesProperty = BindableProperty.Create(
																	"FontAttributes", 
																	typeof(FontAttributes), 
																	typeof(CustomEntryControl), 
																	FontAttributes.None,
																	BindingMode.TwoWay);

		public static readonly BindableProperty TextColorProperty = BindableProperty.Create(
																	"TextColor", 
																	typeof(Color), 
																	typeof(CustomEntryControl), 
																	Color.Default,
																	BindingMode.TwoWay);
		static void OnFontSizeChanged(BindableObject bindable, object oldValue, object newValue) {} 
		static void OnIsPasswordChanged(BindableObject bindable, object oldValue, object newValue) {} 
		/// <summary>
		/// Registered as the change callback of TextProperty, as OnPlaceHolder is for
		/// PlaceholderProperty. Both bodies are empty, so new values reach the entry only through
		/// the bindings set in Build.
		/// </summary>
		public static void OnTextChanged(BindableObject bindable, object oldValue, object newValue) {}
		public static void OnPlaceHolder(BindableObject bindable, object oldValue, object newValue) {}
		#endregion

		#region Constructor
		/// <summary>
		/// The field is stored before Build runs because Build reads it when creating the inner
		/// entry.
		/// </summary>
		public CustomEntryControl(CustomReturnButtonEnum returnButton) {
			this.returnButton = returnButton;
			Build ();
		}

		public CustomEntryControl() {
			returnButton = CustomReturnButtonEnum.DEFAULT;
			Build ();
		}
		#endregion


		public void Build() {
			Padding = new Thickness (5);
			HorizontalOptions = LayoutOptions.FillAndExpand;
			VerticalOptions = LayoutOptions.FillAndExpand;

			ColumnDefinitions = new ColumnDefinitionCollection {
				new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) },
				new ColumnDefinition { Width = GridLength.Auto },
			};

			customEntry = new CustomEntry (returnButton) {
				HeightRequest = 30,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand
			};
			// Each forwarder reads its handler when the event fires, so handlers may be set after
			// Build. The original sender and arguments are passed through unchanged.
			customEntry.TextChanged += (s, e) => {
				if (TextChanged != null) {
					TextChanged (s, e);
				}
			};
			customEntry.Focused += (s, e) => {
				if (BarFocused != null) {
					BarFocused (s, e);
				}
			};
			customEntry.KeyButtonPressed += (s, e) => {
				if (Completed != null) {
					Completed (s, e);
				}
			};
			customEntry.Completed += (s, e) => {
				if (Completed != null) {
					Completed (s, e);
				}
			};
			SetColumn (customEntry, 0);
			Children.Add (customEntry);

			// Starts hidden; the Text setter and SetDefaultPadding adjust it later.
			clearButton  = new ContentView{

				Padding = new Thickness (0,5,5,5),
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				IsVisible = false
			};
			iconButton = new Image {
				Source = ImageNames.CLEAR_ICON,
				WidthRequest = 20,
				HeightRequest = 20,
			};
			clearButton.Content = iconButton;
			SetColumn (clearButton, 1);
			Children.Add (clearButton);

			// Runs before the bindings below are attached, so the entry's text at this point is
			// whatever the new entry held.
			if (!String.IsNullOrEmpty (customEntry.Text)) {
				iconButton.IsVisible = true;
			}

			// Both the container and the image get a recognizer, so a tap on either the padding or
			// the icon clears the text.
			clearButton.GestureRecognizers.Add (new TapGestureRecognizer {
				NumberOfTapsRequired = 1,
				Command = new Command (() => ClearButtonClickHandler ())
			});

			iconButton.GestureRecognizers.Add(new TapGestureRecognizer {
				NumberOfTapsRequired = 1,
				Command = new Command (() => ClearButtonClickHandler ())
			});
			// The bindings are attached last, once the entry exists. Each uses this control as its
			// source, so setting Placeholder here, for example, sets the entry's Placeholder.
			customEntry.SetBinding (Entry.TextProperty, new Binding ("Text", source: this));
			customEntry.SetBinding (Entry.PlaceholderProperty, new Binding ("Placeholder",source: this));
			customEntry.SetBinding (Entry.FontSizeProperty, new Binding("FontSize", source: this));		
			customEntry.SetBinding (Entry.IsPasswordProperty, new Binding("IsPassword", source: this));		
			customEntry.SetBinding (Entry.KeyboardProperty, new Binding("Keyboard", source: this));		
			customEntry.SetBinding (Entry.BehaviorsProperty, new Binding("Behaviors", source: this));		
			customEntry.SetBinding (Entry.FontAttributesProperty, new Binding("FontAttributes", source: this));		
			customEntry.SetBinding (Entry.TextColorProperty, new Binding("TextColor", source: this));		
		}

		/// <summary>
		/// true restores the padding Build set: 5 on every side, and 0,5,5,5 on the clear button.
		/// false keeps only a 5-unit left inset and removes the clear button's padding.
		/// </summary>
		public void SetDefaultPadding(Boolean ShouldHavePadding) {
			if (ShouldHavePadding) {
				Padding = new Thickness (5);
				this.clearButton.Padding = new Thickness (0, 5, 5, 5);
			} else {
				Padding = new Thickness (5, 0, 0, 0);
				this.clearButton.Padding = new Thickness (0);
			}
		}

		/// <summary>
		/// Focus requests go to the inner entry, which stays private to this control.
		/// </summary>
		public void SetEntryFocus() {
			customEntry.Focus ();
		}

		public void SetEntryUnfocus() {
			customEntry.Unfocus ();
		}

		/// <summary>
		/// Setting the inner entry's Text raises its TextChanged, which Build forwards to
		/// TextChanged subscribers.
		/// </summary>
		private void ClearButtonClickHandler() {
			customEntry.Text = "";
		}
	}
}
