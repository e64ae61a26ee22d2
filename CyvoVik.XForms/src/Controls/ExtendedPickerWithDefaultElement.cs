/*
 * Wraps a Xamarin.Forms Picker so that, whenever ItemsSource is set, row 0 is a localized
 * placeholder and the real items follow it, shifted down by one. Changes to ItemsSource or
 * DisplayProperty rebuild the row texts through loadItemsAndSetSelected, which also reselects the
 * current SelectedItem. Picking a row sets SelectedItem from ItemsSource, and setting SelectedItem
 * moves the base picker to the matching row. The control's own SelectedIndexChanged is raised only
 * when the shifted index differs from OldSelectedIndex.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;
using CyvoVik.XForms.Localization;

namespace CyvoVik.XForms.Controls
{
    public class ExtendedPickerWithDefaultElement : Picker
    {
        /// <summary>
        /// Row 0 of the base picker holds the placeholder text, so item n of ItemsSource sits at
        /// base row n + 1.
        /// </summary>
        private const int DEFAULT_ELEMENT_INDEX = 0;
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(
            "SelectedItem",
            typeof(object),
            typeof(ExtendedPickerWithDefaultElement),
            default(object),
            BindingMode.TwoWay,
            propertyChanged: OnSelectedItemChanged);

        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
            "ItemsSource",
            typeof(IEnumerable),
            typeof(ExtendedPickerWithDefaultElement),
            default(IEnumerable),
            BindingMode.OneWay,
            propertyChanged: OnItemsSourceChanged);

        public static readonly BindableProperty DisplayPropertyProperty = BindableProperty.Create(
            "DisplayProperty",
            typeof(string),
            typeof(ExtendedPickerWithDefaultElement),
            default(string),
            BindingMode.OneWay,
            propertyChanged: OnDisplayPropertyChanged);

        /// <summary>
        /// This is the last shifted index handled. Its starting value of -1 means nothing is
        /// selected.
        /// </summary>
        public int OldSelectedIndex = -1;

        public ExtendedPickerWithDefaultElement()
        {
            // This handler is attached to the base picker's event, which the new
            // SelectedIndexChanged below hides, so user picks go through OnSelectedIndexChanged.
            base.SelectedIndexChanged += OnSelectedIndexChanged;
        }

        public IList ItemsSource
        {
            get
            {
                return (IList)GetValue(ItemsSourceProperty);
            }
            set
            {
                SetValue(ItemsSourceProperty, value);
            }
        }

        public object SelectedItem
        {
            get
            {
                // The placeholder row counts as no selection, whatever value the bindable property
                // still holds.
                if (base.SelectedIndex == DEFAULT_ELEMENT_INDEX)
                {
                    return null;
                }
                else
                {
                    return GetValue(SelectedItemProperty);
                }
            }
            set
            {
                SetValue(SelectedItemProperty, value);

                // Contains and IndexOf use the list's own equality, and the base row is one past
                // the match. For example, ItemsSource [A, B, C] with B gives IndexOf 1 and base
                // row 2. If the value is not found, the base selection is cleared to -1.
                if (ItemsSource != null && ItemsSource.Contains(SelectedItem))
                {
                    SelectedIndex = ItemsSource.IndexOf(SelectedItem) + 1;
                }
                else
                {
                    SelectedIndex = -1;
                }
            }
        }

        public new int SelectedIndex
        {
            get
            {
                // The getter maps base rows to ItemsSource positions: row 0 and -1 both give -1,
                // and row 2 gives 1. The setter writes the base row unchanged.
                return (base.SelectedIndex == DEFAULT_ELEMENT_INDEX || base.SelectedIndex == -1) ? -1 : (base.SelectedIndex - 1);
            }
            set
            {
                base.SelectedIndex = value;
            }
        }

        public string DisplayProperty
        {
            get
            {
                return (string)GetValue(DisplayPropertyProperty);
            }
            set
            {
                SetValue(DisplayPropertyProperty, value);
            }
        }

        public new event EventHandler SelectedIndexChanged;

        public void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex is the shifted value here, so it indexes ItemsSource directly, and the
            // placeholder row clears SelectedItem.
            if (SelectedIndex >= 0 && SelectedIndex < ItemsSource.Count)
            {
                SelectedItem = ItemsSource[SelectedIndex];
            }
            else
            {
                SelectedItem = null;
            }

            // Subscribers to this control's event are notified only when the shifted index
            // actually moved.
            if (SelectedIndex != OldSelectedIndex)
            {
                if (SelectedIndexChanged != null)
                {
                    SelectedIndexChanged(sender, e);
                }
            }

            OldSelectedIndex = SelectedIndex;
        }

        public static void OnSelectedItemChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var picker = (ExtendedPickerWithDefaultElement)bindable;
            picker.SelectedItem = newValue;

            if (picker.ItemsSource != null && picker.SelectedItem != null)
            {
                int i = 0;
                // The match is by reference (object ==), not Equals. The base row is set one past
                // the match, and with no match the index is left as it is.
                foreach (object item in picker.ItemsSource)
                {
                    if (item == picker.SelectedItem)
                    {
                        picker.SelectedIndex = i + 1;
                        break;
                    }

                    i++;
                }
            }
        }

        public static void OnDisplayPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((ExtendedPickerWithDefaultElement)bindable).DisplayProperty = (string)newValue;
            loadItemsAndSetSelected(bindable);
        }

        public static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((ExtendedPickerWithDefaultElement)bindable).ItemsSource = newValue as IList;
            loadItemsAndSetSelected(bindable);
        }

        /// <summary>
        /// Clears all rows, then, if ItemsSource is set, adds the placeholder and one text per
        /// item. The row whose item is the current SelectedItem by reference is reselected. A null
        /// ItemsSource leaves no rows.
        /// </summary>
        public static void loadItemsAndSetSelected(BindableObject bindable)
        {
            var picker = (ExtendedPickerWithDefaultElement)bindable;

            if (picker.Items != null)
            {
                picker.Items.Clear();
            }

            if (picker.ItemsSource != null)
            {
                picker.Items.Add(TextResources.ExtendedPickerDefaultText);
                int i = 0;
                foreach (object item in picker.ItemsSource)
                {
                    string text = string.Empty;

                    if (picker.DisplayProperty != null)
                    {
                        // The property is looked up case-insensitively among the item's runtime
                        // properties, so "name" finds Name. A missing property or a null value
                        // leaves the row text empty.
                        PropertyInfo property = item.GetType().GetRuntimeProperties().FirstOrDefault(p => string.Equals(p.Name, picker.DisplayProperty, StringComparison.OrdinalIgnoreCase));

                        if (property != null)
                        {
                            text = property.GetValue(item)?.ToString() ?? string.Empty;
                        }
                    }
                    else
                    {
                        text = item.ToString();
                    }

                    picker.Items.Add(text);

                    if (picker.SelectedItem != null && picker.SelectedItem == item)
                    {
                        picker.SelectedIndex = i + 1;
                    }

                    i++;
                }
            }
        }
    }
}
