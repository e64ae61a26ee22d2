/*
 * Defines a segmented control as a view holding a list of options, each with display Text and a
 * TabId, plus the state and events that surrounding code uses. SelectedValue raises ValueChanged
 * only on a real change. SelectTab forwards a tab id to OnSelectTab subscribers, and
 * ChildrenMinWidth is a bindable setting with a default of 50. Neither path calls the other, so
 * SelectTab does not change SelectedValue.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace CyvoVik.XForms.Controls
{
    public class SegmentedControl : View, IViewContainer<SegmentedControlOption>
    {
        private string selectedValue;

        /// <summary>
        /// The constructor starts this as an empty list. Options are added to it, and the setter
        /// allows replacing the whole list.
        /// </summary>
        public IList<SegmentedControlOption> Children { get; set; }
        public event OnSelectTabDelegate OnSelectTab;



        public SegmentedControl()
        {
            this.Children = new List<SegmentedControlOption>();
        }

        public event ValueChangedEventHandler ValueChanged;

        /// <summary>
        /// Setting the same string again raises nothing. Going from null to "b" raises ValueChanged
        /// with OldValue null and NewValue "b". The field is updated before handlers run, so they
        /// read the new value from the control.
        /// </summary>
        public string SelectedValue{
            set{
                if (this.selectedValue != value)
                {
                    string oldValue = this.selectedValue;
                    this.selectedValue = value;
                    if (ValueChanged != null)
                        ValueChanged(this, new ValueChangedEventArgs(oldValue, selectedValue));
                }
            }
            get{
                return selectedValue;
            }
        }


        public static readonly BindableProperty ChildrenMinWidthProperty = BindableProperty.Create<SegmentedControl, int>(p => p.ChildrenMinWidth, 50);

        public int ChildrenMinWidth
        {
            get { return (int)GetValue(ChildrenMinWidthProperty); }
            set { SetValue(ChildrenMinWidthProperty, value); }
        }

        /// <summary>
        /// Only notifies subscribers with the given id. With none attached it does nothing, and no
        /// state changes.
        /// </summary>
        public void SelectTab(string tabId)
        {
            if (OnSelectTab != null)
            {
                OnSelectTab(tabId);
            }
        }

        public delegate void OnSelectTabDelegate(string tabId);

        public delegate void ValueChangedEventHandler(object sender, ValueChangedEventArgs e);

        /// <summary>
        /// Carries the old and new SelectedValue. Both are set once in the constructor and are
        /// read-only afterwards.
        /// </summary>
        public class ValueChangedEventArgs : EventArgs
        {

            public ValueChangedEventArgs(string oldValue, string newValue)
            {
                this.OldValue = oldValue;
                this.NewValue = newValue;
            }

            public string OldValue { get; private set; }
            public string NewValue { get; private set; }
        }
    }

    public class SegmentedControlOption : View
    {
        /// <summary>
        /// Both properties are bindable, so Text and TabId can be set through bindings as well as
        /// directly.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create<SegmentedControlOption, string>(p=>p.Text, "");
        public static readonly BindableProperty TabIdProperty = BindableProperty.Create<SegmentedControlOption, string>(p => p.TabId, "");

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public string TabId
        {
            get { return (string)GetValue(TabIdProperty); }
            set { SetValue(TabIdProperty, value); }
        }
    }
}
