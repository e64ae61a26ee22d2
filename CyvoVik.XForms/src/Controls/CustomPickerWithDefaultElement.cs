/*
 * Shows a province picker as a visible caption laid over a hidden, transparent inner picker, with
 * the inner picker's first entry treated as a default element. Items and the selected item flow
 * from this control's bindable properties into the inner picker through bindings, and ItemsSource
 * is also pushed directly whenever it changes. Tapping the caption focuses the hidden picker. A
 * new selection then updates the caption text and is re-raised through SelectedIndexChanged.
 * SelectedIndex is offset by one from the inner index, so callers never see the default element.
 */
using System.Collections;
using System.Collections.Generic;
using CyvoVik.XForms.Localization;
using CyvoVik.XForms.Statics;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace CyvoVik.XForms.Controls
{
	public class CustomPickerWithDefaultElement : Grid
	{
		ExtendedPickerWithDefaultElement ComboPicker;
		CustomComboPickerSkin FakeComboPicker;
		public System.EventHandler SelectedIndexChanged;

		/// <summary>
		/// Inner index that stands for the default element; public indexes start right after it.
		/// </summary>
		private const int DEFAULT_ELEMENT_INDEX = 0;
   

		public CustomPickerWithDefaultElement ()
		{
			 ComboPicker = new ExtendedPickerWithDefaultElement {
				Opacity = 0,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				DisplayProperty = "Literal",
				Title = TextResources.Province
			};

			ComboPicker.SelectedIndexChanged += (s,e) => OnSelectedIndexChanged(s,e);
 
			ComboPicker.SetBinding (ExtendedPickerWithDefaultElement.ItemsSourceProperty, new Binding { Path = "ItemsSource", Source = this });
			ComboPicker.SetBinding (ExtendedPickerWithDefaultElement.SelectedItemProperty, new Binding { Path = "SelectedItem", Source = this });

			FakeComboPicker = new CustomComboPickerSkin ();

			Children.Add (ComboPicker);
			// Added last, so the skin lies over the transparent picker in the same grid cell and
			// receives the taps.
			Children.Add (FakeComboPicker);

			FakeComboPicker.Tapped += () => {
				ComboPicker.Focus ();
			};
		}

        private void OnSelectedIndexChanged (object sender, System.EventArgs e)
		{
			// The caption shows the selected province's Literal; null, or any item that is not a
			// Province, restores the localized province title.
			if (ComboPicker.SelectedItem != null && ComboPicker.SelectedItem is CyvoVik.XForms.Data.Interfaces.Provinces.Model.Province) {
				FakeComboPicker.CurrentValue = ((CyvoVik.XForms.Data.Interfaces.Provinces.Model.Province)ComboPicker.SelectedItem).Literal;
			} else {
				FakeComboPicker.CurrentValue = TextResources.Province;
			}

			// Re-raised with this control as sender and fresh args, so subscribers never see the
			// inner picker.
			if (SelectedIndexChanged != null) {
				SelectedIndexChanged (this, new System.EventArgs ());
			}
		}

		public IList ItemsSource {
			get { return ToList (GetValue (ItemsSourceProperty)); }
			set { SetValue (ItemsSourceProperty, value); }
		}

		public object SelectedItem {
			get { return GetValue (SelectedItemProperty); }
			set { SetValue (SelectedItemProperty, value); }
		}

		public string DisplayProperty {
			get { return (string)GetValue (DisplayPropertyProperty); }
			set { SetValue (DisplayPropertyProperty, value); }
		}

		public int SelectedIndex {
			get{
				// Inner index 0 (the default element) and -1 both read as -1, and the getter also
				// writes -1 back to the inner picker; any other value is shifted down, e.g. inner
				// 3 returns 2.
				if (ComboPicker.SelectedIndex == DEFAULT_ELEMENT_INDEX || ComboPicker.SelectedIndex == -1) {
					return ComboPicker.SelectedIndex = -1;
				} else {
					return ComboPicker.SelectedIndex - 1;
				}	
			}

			// The value is shifted up by one past the placeholder, matching the getter.
			set { ComboPicker.SelectedIndex = value < 0 ? -1 : value + 1;}
		}

		public static readonly BindableProperty SelectedItemProperty =
			BindableProperty.Create ("SelectedItem", typeof(object), typeof(CustomPickerWithDefaultElement), 
				default(object), BindingMode.TwoWay, propertyChanged: OnSelectedItemChanged);

		public static readonly BindableProperty ItemsSourceProperty =
			BindableProperty.Create ("ItemsSource", typeof(IEnumerable), typeof(CustomPickerWithDefaultElement), 
				default(object), BindingMode.OneWay, propertyChanged: OnItemsSourceChanged);

		public static readonly BindableProperty DisplayPropertyProperty = 
			BindableProperty.Create ("DisplayProperty", typeof(string), typeof(CustomPickerWithDefaultElement), 
				default(string), BindingMode.OneWay, propertyChanged: OnDisplayPropertyChanged);

		static void OnSelectedItemChanged (BindableObject bindable, object oldValue, object newValue)
		{
		}

		static void OnDisplayPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{			
		}

		static void OnItemsSourceChanged (BindableObject bindable, object oldValue, object newValue)
		{
			var picker = (CustomPickerWithDefaultElement)bindable;
			// A source that is not an IList is copied into a list for the inner picker.
			picker.ComboPicker.ItemsSource = ToList (newValue);
		}

		private static IList ToList (object value)
		{
			var list = value as IList;
			// Returns the value itself when it is an IList, and null when it is not enumerable at
			// all, including a null source; only other sequences are copied.
			if (list != null || !(value is IEnumerable))
				return list;
			var copy = new List<object> ();
			foreach (var item in (IEnumerable)value)
				copy.Add (item);
			return copy;
		}
	}
}
