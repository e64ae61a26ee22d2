// Stand-in for Xamarin.Forms' Android activity: LoadApplication makes the Forms app current, and the
// activity's lifecycle drives the app's as Android's does: the first OnStart sends Start (the
// app's OnStart runs), OnStop sends Sleep, a later OnStart sends Resume; the pages that show get
// Appearing and Disappearing (PageAppearance), and their views their renderers (Shown).
using Android.Support.V7.App;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : AppCompatActivity
    {
        private Application application;
        private bool started;

        /// <summary>The layout of the navigation bar that navigation pages show (holding the toolbar).</summary>
        public static int ToolbarResource { get; set; }

        protected void LoadApplication(Application application)
        {
            this.application = application;
            Application.Current = application;
            PageAppearance.Follow(application);
            Shown.Follow(application);
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (application == null)
                return;
            if (!started)
            {
                started = true;
                application.SendStart();
            }
            else
            {
                application.SendResume();
            }
        }

        protected override void OnStop()
        {
            base.OnStop();
            application?.SendSleep();
        }
    }
}
