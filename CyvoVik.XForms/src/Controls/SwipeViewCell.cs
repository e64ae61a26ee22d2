/*
 * Subscribes to Tap on any SwipeContentView child added to the cell and unsubscribes when the
 * child is removed; a tap calls OnTapped and, when the cell's parent is a ListView, sets
 * SelectedItem to the cell's BindingContext so selection handlers run.
 */
using System;
using Xamarin.Forms;

namespace CyvoVik.XForms.Controls
{
    public class SwipeViewCell : ViewCell
    {
        private void TapHandler(object sender, EventArgs e)
        {
            OnTapped();
            if (Parent is ListView)
                (Parent as ListView).SelectedItem = BindingContext; //Workaround to handle the onItemSelected method
        }
        protected override void OnChildAdded(Element child)
        {
            base.OnChildAdded(child);

            if (child is SwipeContentView)
                (child as SwipeContentView).Tap += TapHandler;
        }
        protected override void OnChildRemoved(Element child)
        {
            base.OnChildRemoved(child);

            if (child is SwipeContentView)
                (child as SwipeContentView).Tap -= TapHandler;
        }
    }
}
