/*
 * Renders a collection as a vertical stack, rebuilding every child whenever the item source or the
 * item template changes. Both change handlers call the same rebuild, passing the new value
 * together with the other property's current value, so either can be set first. Each built item
 * view gets its item as binding context and a single-tap recognizer that writes the item to
 * SelectedItem. SelectedItem's change handler then raises ItemSelected.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;

using CyvoVik.XForms.Controls.InfoBlocks;
using CyvoVik.XForms.Utils;

namespace CyvoVik.XForms.Views.Layout
{
    public class BindableStackLayout : StackLayout
    {
		public BindableStackLayout()
		{
		}

		#region Properties

		public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(
			propertyName: ObjectExtensions.GetPropertyName<BindableStackLayout, DataTemplate>(o => o.ItemTemplate),
			returnType: typeof(DataTemplate),
			declaringType: typeof(BindableStackLayout),
			defaultValue: default(DataTemplate),
			propertyChanged: ItemTemplateChanged);

		public DataTemplate ItemTemplate
		{
			get { return (DataTemplate)GetValue(ItemTemplateProperty); }
			set { SetValue(ItemTemplateProperty, value); }
		}

		public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
			propertyName: ObjectExtensions.GetPropertyName<BindableStackLayout, System.Collections.IEnumerable>(o => o.ItemsSource),
			returnType: typeof(System.Collections.IEnumerable),
			declaringType: typeof(BindableStackLayout),
			defaultValue: default(System.Collections.IEnumerable),
			propertyChanged: ItemsSourceChanged);

		public System.Collections.IEnumerable ItemsSource
		{
			get { return (System.Collections.IEnumerable)GetValue(ItemsSourceProperty); }
			set { SetValue(ItemsSourceProperty, value); }
		}

		/// <summary>
		/// Two-way by default, so a selection made by tapping flows back to the bound source.
		/// </summary>
		public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(
			propertyName: ObjectExtensions.GetPropertyName<BindableStackLayout, object>(o => o.SelectedItem),
			returnType: typeof(object),
			declaringType: typeof(BindableStackLayout),
			defaultValue: default(object),
			defaultBindingMode: BindingMode.TwoWay,
			propertyChanged: SelectedItemChanged);

		public object SelectedItem
		{
			get { return GetValue(SelectedItemProperty); }
			set { SetValue(SelectedItemProperty, value); }
		}

		#endregion

		#region Event Handlers

		private static void ItemTemplateChanged(BindableObject bindable, object oldValue, object newValue)
		{
			BindableStackLayout layout = (BindableStackLayout)bindable;
			UpdateChildren(layout, (DataTemplate)newValue, layout.ItemsSource);

		}
		private static void ItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
		{
			BindableStackLayout layout = (BindableStackLayout)bindable;
			UpdateChildren(layout, layout.ItemTemplate, (System.Collections.IEnumerable)newValue);

		}

		private static void SelectedItemChanged(BindableObject bindable, object oldValue, object newValue)
		{
			BindableStackLayout layout = (BindableStackLayout)bindable;
			layout.ItemSelected?.Invoke(layout, new SelectedItemChangedEventArgs(newValue));
		}

		#endregion

		/// <summary>
		/// Clears all children first, so every rebuild discards the previous views and their tap
		/// recognizers, and a null source leaves the layout empty. For example, three items produce
		/// five children: item, separator, item, separator, item.
		/// </summary>
		private static void UpdateChildren(BindableStackLayout layout, DataTemplate dataTemplate, System.Collections.IEnumerable items)
		{
			layout.Children.Clear();

			if (items != null)
			{
				int i = 0;
				foreach (object item in items)
				{
					// The separator is added only before the second and later items, so there is
					// no leading or trailing separator.
					if (i > 0)
					{
						layout.Children.Add(new ContentView() { HeightRequest = 1, Content = InfoGroupControl.GetSeparator(), BackgroundColor = Color.Transparent, IsClippedToBounds = true, Padding = new Thickness(10, 5) });
					}
					View content = null;
					if (dataTemplate != null)
					{
						// The created content is cast to View, so a template whose root is not a
						// View throws InvalidCastException.
						content = (View)dataTemplate.CreateContent();
					}
					else
					{
						// Without a template, an empty ContentView still receives the item as
						// binding context and the tap recognizer.
						content = new ContentView();
					}

					content.GestureRecognizers.Add(new TapGestureRecognizer()
					{
						Command = new Command(() =>
						{
							// Each lambda captures its own loop item. Tapping the already selected
							// item sets an equal value, so the change handler does not run and
							// ItemSelected is not raised.
							layout.SelectedItem = item;
						}),
						NumberOfTapsRequired = 1
					});

					content.BindingContext = item;
					layout.Children.Add(content);
					i++;
				}
			}
		}
		public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;
	}
}
