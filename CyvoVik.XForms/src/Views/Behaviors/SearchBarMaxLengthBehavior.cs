/*
 * Caps the text length of an attached SearchBar. On attach it cuts any existing text longer than
 * MaxLength, and on each TextChanged it replaces over-long text with its first MaxLength
 * characters. MaxLength defaults to 512.
 */
using Xamarin.Forms;
using CyvoVik.XForms.Utils;
using System.Linq.Expressions;

namespace CyvoVik.XForms.Views.Behaviors
{
	public class SearchBarMaxLengthBehavior : Behavior<SearchBar>
	{
		#region Exported Bindable Properties

		private static readonly BindableProperty MaxLengthProperty = BindableProperty.Create(ObjectExtensions.GetPropertyName<SearchBarMaxLengthBehavior, int>(o => o.MaxLength), typeof(int), typeof(SearchBarMaxLengthBehavior), 512, BindingMode.OneWay);
		public int MaxLength
		{
			get { return (int)GetValue(MaxLengthProperty); }
			private set
			{ SetValue(MaxLengthProperty, value); }
		}

		#endregion

		#region Private variables

		SearchBar mAttachedSearchBar;

		#endregion

		#region Overridden Methods

		protected override void OnAttachedTo(SearchBar bindable)
		{
			base.OnAttachedTo(bindable);

			mAttachedSearchBar = bindable;

			mAttachedSearchBar.TextChanged += TextChangedHandler;

			//Check the attached SearchBar length
			if (mAttachedSearchBar.Text != null)
			{
				if (mAttachedSearchBar.Text.Length > MaxLength)
				{
					mAttachedSearchBar.Text = mAttachedSearchBar.Text.Substring(0, MaxLength);
				}
			}
		}

		protected override void OnDetachingFrom(SearchBar bindable)
		{
			mAttachedSearchBar.TextChanged -= TextChangedHandler;
			mAttachedSearchBar = null;

			base.OnDetachingFrom(bindable);
		}

		#endregion

		#region Methods

		void TextChangedHandler(object sender, TextChangedEventArgs e)
		{
			if (e.NewTextValue != null)
			{
				if (e.NewTextValue.Length > MaxLength)
				{
					SearchBar searchBar = (SearchBar)sender;
					// Assigning Text raises TextChanged again, but the new value is exactly
					// MaxLength long, so that second pass changes nothing. Example: pasting 600
					// characters with MaxLength 512 keeps the first 512.
					searchBar.Text = e.NewTextValue.Substring(0, MaxLength);
				}
			}
		}

		#endregion
	}
}
