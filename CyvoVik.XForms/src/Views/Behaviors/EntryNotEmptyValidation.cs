/*
 * Reports whether an attached Entry holds any text. The behavior subscribes to the entry's
 * TextChanged on attach, unsubscribes on detach, and each change rewrites IsValid, whose
 * OneWayToSource default pushes the flag out to its bound source. Because it only reacts to edits,
 * IsValid stays false until the first change, even if the entry starts with text.
 */
using Xamarin.Forms;
using System.ComponentModel;
using CyvoVik.XForms.Utils;
using System.Linq.Expressions;

namespace CyvoVik.XForms.Views.Behaviors
{
	public class EntryNotEmptyValidation : Behavior<Entry>
	{
		#region Exported Bindable Properties

		private static readonly BindablePropertyKey IsValidPropertyKey = BindableProperty.CreateReadOnly(ObjectExtensions.GetPropertyName<EntryNotEmptyValidation, bool>(o => o.IsValid), typeof(bool), typeof(EntryNotEmptyValidation), false, BindingMode.OneWayToSource);
		public static readonly BindableProperty IsValidProperty = IsValidPropertyKey.BindableProperty;

		public bool IsValid
		{
			get { return (bool)GetValue(IsValidProperty); }
			private set
			{ SetValue(IsValidPropertyKey, value); }
		}

		#endregion

		#region Overridden Methods

		protected override void OnAttachedTo(Entry bindable)
		{
			base.OnAttachedTo(bindable);

			bindable.TextChanged += TextChangedHandler;
		}

		protected override void OnDetachingFrom(Entry bindable)
		{
			bindable.TextChanged -= TextChangedHandler;

			base.OnDetachingFrom(bindable);
		}

		#endregion

		void TextChangedHandler(object sender, TextChangedEventArgs e)
		{
			// Null or empty text gives false; whitespace such as a single space counts as valid.
			IsValid = !(string.IsNullOrEmpty(e.NewTextValue));
		}
	}
}
