using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using ImageButton = Android.Widget.ImageButton;
using CyvoVik.XForms.Droid.Renderers;
using CyvoVik.XForms.Pages;
using CyvoVik.XForms.Pages.Browser;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android.AppCompat;

[assembly: ExportRenderer(typeof(CustomNavigationPage), typeof(CustomNavigationPageRenderer))]
namespace CyvoVik.XForms.Droid.Renderers
{
    /// <summary>
    /// Android implementation of custom navigation page to add icon. 
    /// </summary>
    public class CustomNavigationPageRenderer : NavigationPageRenderer
    {

        public CustomNavigationPageRenderer(Context context) : base(context)
        {
            // The context is kept for loading the logo drawable in SetupToolbar.
            _context = context;
        }
        Android.Support.V7.Widget.Toolbar toolbarView;
        ImageButton leftButton;
        Context _context;

        /// <summary>
        /// Initialize Toolbar from nativeView for Android.
        /// </summary>
        private void SetupToolbar()
        {
            // This runs on every layout pass, so the icon is rebuilt and reassigned each time. It
            // does nothing until a view with the toolbar id can be found.
            var toolbar = GetToolbar();
            if (toolbar != null)
            {
                // The cast assumes the logo resource is a bitmap drawable. It is scaled to 90 by
                // 90 pixels.
                var iconSource = ((Android.Graphics.Drawables.BitmapDrawable)ContextCompat.GetDrawable(_context, Resource.Drawable.CyvoVikLogoNav)).Bitmap;
                var newIcon = new Android.Graphics.Drawables.BitmapDrawable(this.Resources, Bitmap.CreateScaledBitmap(iconSource, 90, 90, true));
                toolbar.NavigationIcon = newIcon;

                // Only a BrowserPage keeps the logo. On any other page it is replaced at once by
                // the back arrow, and the title turns white.
                if (!(Element.CurrentPage is BrowserPage))
                {
                    if (toolbar.NavigationIcon != null)
                        toolbar.SetNavigationIcon(Resource.Drawable.abc_ic_ab_back_material);
                    toolbar.SetTitleTextColor(Android.Graphics.Color.White);
                }
            }
        }

        //Render title bar left button depending if we are on first navigation page or not
        /// <summary>
        /// Triggers when property changes in Xamarin.Forms.CustomNavigationPage to delegates to this class
        /// </summary>
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            //Es usado cuando en la primera página no queremos que aparezca el botón Back.
            if (e.PropertyName == CustomNavigationPage.BackButtonEnabledProperty.PropertyName)
            {
                // leftButton is known only after the toolbar has added an ImageButton child. Until
                // then this property change has no effect.
                if (leftButton != null)
                    leftButton.Enabled = (Element as CustomNavigationPage).BackButtonEnabled;
            }

        }

        //Hooks on event to intercept view added in nativeView
        /// <summary>
        /// Triggers when a view is added into nativeView from Xamarin.Forms.CustomNavigationPage
        /// </summary>
        public override void OnViewAdded(Android.Views.View child)
        {
            base.OnViewAdded(child);
            // The type match is exact, so a subclass of Toolbar would not be hooked.
            if (child.GetType() == typeof(Android.Support.V7.Widget.Toolbar))
            {
                toolbarView = (Android.Support.V7.Widget.Toolbar)child;
                toolbarView.ChildViewAdded += Toolbar_ChildViewAdded;
            }
        }

        //Hooks on event to intercept view added into Toolbar
        /// <summary>
        /// Triggers when a view is added into nativeView from a Toolbar inside the Xamarin.Forms.CustomNavigationPage
        /// </summary>
        private void Toolbar_ChildViewAdded(object sender, ViewGroup.ChildViewAddedEventArgs e)
        {
            // The most recent ImageButton added to the toolbar is treated as the back button.
            if (e.Child.GetType() == typeof(ImageButton))
            {
                leftButton = (ImageButton)e.Child;
            }
        }

        //Get reference to toolbar from activity
        /// <summary>
        /// Gets the Android MainActivity Toolbar object, that wraps the Xamarin.Forms.CustomNavigationPage
        /// </summary>
        /// <returns></returns>
        private Android.Support.V7.Widget.Toolbar GetToolbar()
        {
            return FindViewById(Resource.Id.toolbar) as Android.Support.V7.Widget.Toolbar;
        }

        /// <summary>
        /// Called when layout is updated inside the renderer.
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            // The toolbar is set up before the base layout on every pass, so the icon and title
            // colour are reapplied each time the page lays out.
            SetupToolbar();
            base.OnLayout(changed, l, t, r, b);
        }
    }

}
