/*
 * Base for deep-link activities: on creation it forwards to MainActivity, bringing an existing
 * instance to the front, with the link kind and any extras the subclass adds.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Content.PM;

namespace CyvoVik.XForms.Droid.Links
{
    public abstract class LinkActivity : Activity
    {
        public const string PARAM_LINK_TYPE_KEY = "type";

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Intent intent = new Intent(this, typeof(MainActivity));
            intent.AddFlags(ActivityFlags.ReorderToFront);
            // The enum name is sent as text, for example "COMPANY", so whatever reads it must
            // parse it by name.
            intent.PutExtra(PARAM_LINK_TYPE_KEY, GetLinkType().ToString());
            FillIntent(intent);
            StartActivity(intent);
        }

        protected abstract void FillIntent(Intent intent);
        protected abstract bool IsValidIntent();
        protected abstract UrlLinks GetLinkType();
    }
}
