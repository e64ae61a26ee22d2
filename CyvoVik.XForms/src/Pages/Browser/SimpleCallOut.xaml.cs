/*
 * Passes taps on the callout's two actions to the public delegate fields, so the code that hosts
 * the view decides what each tap does.
 */
using CyvoVik.XForms.Statics;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace CyvoVik.XForms.Pages.Browser
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SimpleCallOut : ContentView
    {
        /// <summary>
        /// These are plain delegate fields, not events. Assigning one with = replaces any earlier
        /// handler, and while a field is null its taps are ignored.
        /// </summary>
        public EventHandler OnDetailTapped;
        public EventHandler OnDirectionsTapped;
        public SimpleCallOut()
        {
            InitializeComponent();
        }

        private void DetailTapped(object sender, EventArgs args)
        {
            // The args passed are null rather than EventArgs.Empty, so handlers must not read
            // them.
            OnDetailTapped?.Invoke(this, null);
        }

        private void DirectionsTapped(object sender, EventArgs args)
        {
            OnDirectionsTapped?.Invoke(this, null);
        }
    }
}
