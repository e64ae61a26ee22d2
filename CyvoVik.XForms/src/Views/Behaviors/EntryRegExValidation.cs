/*
 * Reports whether an attached Entry's text passes the pattern in RegEx, using the Validate
 * extension from the Utils namespace. The behavior remembers its one entry and recomputes IsValid
 * on attach, on every text change and whenever RegEx changes; IsValid binds OneWayToSource so the
 * result flows to the bound source. On detach the entry is released first, so the final
 * recomputation sets IsValid to false.
 */
using Xamarin.Forms;
using System.ComponentModel;
using CyvoVik.XForms.Utils;
using System.Linq.Expressions;

namespace CyvoVik.XForms.Views.Behaviors
{
	public class EntryRegExValidation : Behavior<Entry>
	{
		#region Exported Bindable Properties

		private static readonly BindablePropertyKey IsValidPropertyKey = BindableProperty.CreateReadOnly(ObjectExtensions.GetPropertyName<EntryRegExValidation, bool>(o => o.IsValid), typeof(bool), typeof(EntryRegExValidation), false, BindingMode.OneWayToSource);
		public static readonly BindableProperty IsValidProperty = IsValidPropertyKey.BindableProperty;

		public bool IsValid
		{
			get { return (bool)GetValue(IsValidProperty); }
			private set
			{ SetValue(IsValidPropertyKey, value); }
		}

		//-------------------------------------------------------------------

		public static readonly BindableProperty RegExProperty = BindableProperty.Create(ObjectExtensions.GetPropertyName<EntryRegExValidation, string>(o => o.RegEx), typeof(string), typeof(EntryRegExValidation), "/.*/", BindingMode.OneWay, propertyChanged: RegExChangedHandler);

		public string RegEx
		{
			get { return (string)GetValue(RegExProperty); }
			// The CLR setter is private, so outside code sets the pattern through RegExProperty;
			// each change reruns validation through RegExChangedHandler.
			private set { SetValue(RegExProperty, value); }
		}

		#endregion

		#region Private variables

		/// <summary>
		/// Holds a single entry, so one behavior instance validates only one Entry at a time.
		/// </summary>
		Entry mAttachedEntry;

		#endregion

		#region Overridden Methods

		protected override void OnAttachedTo(Entry bindable)
		{
			base.OnAttachedTo(bindable);

			mAttachedEntry = bindable;

			mAttachedEntry.TextChanged += TextChangedHandler;

			UpdateValidation();
		}

		protected override void OnDetachingFrom(Entry bindable)
		{
			mAttachedEntry.TextChanged -= TextChangedHandler;
			mAttachedEntry = null;

			UpdateValidation();

			base.OnDetachingFrom(bindable);
		}

		#endregion

		#region Methods

		void TextChangedHandler(object sender, TextChangedEventArgs e)
		{
			UpdateValidation();
		}

		/// <summary>
		/// Static callback for RegExProperty; if the pattern changes before any entry is attached,
		/// validation simply yields false.
		/// </summary>
		static void RegExChangedHandler(BindableObject sender, object oldValue, object newValue)
		{
			EntryRegExValidation validation = (EntryRegExValidation)sender;
			validation.UpdateValidation();
		}

		void UpdateValidation()
		{
			if (mAttachedEntry != null)
			{
				// A null Text is treated as invalid without calling Validate.
				if (mAttachedEntry.Text != null)
				{
					IsValid = mAttachedEntry.Text.Validate(RegEx);
				}
				else
				{
					IsValid = false;
				}
			}
			else
			{
				IsValid = false;
			}
		}

		#endregion
	}
}
