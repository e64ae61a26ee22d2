using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CyvoVik.XForms.Statics;

namespace CyvoVik.XForms.Pages.Browser
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MultipleCallOut : ContentView
	{
        public EventHandler OnItemSelected;

		public MultipleCallOut ()
		{
			InitializeComponent ();
            // Forwards the list's own sender and args, so handlers receive the ListView, not this
            // view.
            CallOutList.ItemSelected += (s, e) => OnItemSelected?.Invoke(s, e);
		}

        //Utilizamos este método para "resetear" la posición del item seleccionado
        //En caso en el que la empresa seleccionada actualmente sea la misma que la pulsada
        public void CallOutListSelected()
        {
            // Clearing the selection raises ItemSelected again with a null item, so OnItemSelected
            // handlers must ignore null; afterwards tapping the same company fires again.
            CallOutList.SelectedItem = null;
        }
	}
}
