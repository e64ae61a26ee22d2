/*
 * Styles the Entry's native text field for CustomEntry elements and links the keyboard's action
 * key to the element. The element's returnButton picks the key's action, and pressing it hides the
 * soft keyboard before the element's KeyButtonPressed callback runs. Vertical centring applies to
 * every Entry with a native control, but the action key, transparent background and padding apply
 * only to CustomEntry.
 */
using Android.Graphics;
using Android.Views;
using Android.Views.InputMethods;
using CyvoVik.XForms.Controls;
using CyvoVik.XForms.Statics;
using Xamarin.Forms;
using ImeAction = Android.Views.InputMethods.ImeAction;
using TextView = Android.Widget.TextView;

using Xamarin.Forms.Platform.Android;
using CyvoVik.XForms.Droid.Renderers;
using System.ComponentModel;
using Android.App;

[assembly: ExportRenderer(
typeof(CyvoVik.XForms.Controls.
          CustomEntry), typeof(CustomEntryRenderer))]

namespace CyvoVik.XForms.Droid.Renderers
{
    /// <summary>
    /// Android Implementation of CustomEntry control
    /// </summary>
    public class CustomEntryRenderer: EntryRenderer
    {

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            // Without a native control there is nothing to style, so all setup is skipped.
            if (Control == null)
            {
                return;
            }

            var control = Control;

            //así me aseguro que el texto queda centrado verticalmente
            Control.Gravity = GravityFlags.CenterVertical;

            //Implementación del botón que queremos que aparezca según el tipo de input que tengamos
            var customEntry = (e.NewElement as CustomEntry);
            // A plain Entry stops here, keeping only the vertical centring set above.
            if (customEntry == null)
            {
                return;
            }
            Control.ImeOptions = GetKeyboard(customEntry.returnButton);

            
            // The handler runs for each editor action, closes the keyboard, and then passes the
            // native sender and args to KeyButtonPressed when that is set.
            Control.EditorAction += (object sender, TextView.EditorActionEventArgs args) => 
            {
                HideKeyboard();
                customEntry.KeyButtonPressed?.Invoke(sender, args);
            };
            
            control.SetBackgroundColor( Android.Graphics.Color.Transparent);
            // Android padding is in pixels: 15 left and right, 5 top and bottom.
            control.SetPadding(15, 5, 15, 5);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // Each IsPassword change reapplies a normal sans-serif typeface to the field.
            if(e.PropertyName == Entry.IsPasswordProperty.PropertyName)
            {
                Control.SetTypeface(Typeface.Create("sans-serif", TypefaceStyle.Normal), TypefaceStyle.Normal);
            }
        }

        //función que nos permite decidir qué mostramos en el botón del teclado
        private ImeAction GetKeyboard(CustomReturnButtonEnum returnButton)
        {
            // Any enum value other than the four checked below leaves the key as Unspecified.
            var returnValue = ImeAction.Unspecified;
            if (returnButton == CustomReturnButtonEnum.SEARCH)
            {
                returnValue = ImeAction.Search;
            }
            else if (returnButton == CustomReturnButtonEnum.GO)
            {
                returnValue = ImeAction.Go;
            }else if (returnButton == CustomReturnButtonEnum.NEXT)
            {
                returnValue = ImeAction.Next;
            }
            else if (returnButton == CustomReturnButtonEnum.SEND)
            {
                returnValue = ImeAction.Send;
            }

            return returnValue;
        }

        //función para ocultar el teclado
        public void HideKeyboard()
        {

            var context = global::Xamarin.Forms.Forms.Context;
            var inputMethodManager = context.GetSystemService(Android.Content.Context.InputMethodService) as InputMethodManager;
            // The keyboard is hidden only when Forms.Context is an Activity and the input service
            // is available.
            if (inputMethodManager != null && context is Activity)
            {
                var activity = context as Activity;
                // Uses the window token of the focused view; with no focused view a null token is
                // passed on.
                var token = activity.CurrentFocus == null ? null : activity.CurrentFocus.WindowToken;
                inputMethodManager.HideSoftInputFromWindow(token, HideSoftInputFlags.None);
            }

        }
    }

}
