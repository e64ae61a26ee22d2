/*
 * Android entry activity for company deep links: it takes the identifier from the last segment of
 * the URL path and, through LinkActivity, hands it to MainActivity under the "nif" extra.
 */
using Android.App;
using Android.Content;

namespace CyvoVik.XForms.Droid.Links
{
    /// <summary>
    /// Opened by browsable https view intents for the site host whose path starts with the nif
    /// prefix; NoHistory keeps it off the back stack after the hand-off.
    /// </summary>
    [Activity(Label = "cyvoVik",
          LaunchMode = Android.Content.PM.LaunchMode.SingleTop,
          NoHistory = true,
          Exported = true)]
    [IntentFilter(new[] { Intent.ActionView },
                        DataScheme = "https",
                        DataHost = "www.cyvovik.com",
                        DataPathPrefix = "/nif/",
                        Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable })]
    public class CompanyLink : LinkActivity
    {
        public const string PARAM_NIF_KEY = "nif";

        public string Nif
        {
            get
            {
                // For a path such as /nif/B12345678 this is B12345678; with no intent data it is
                // null.
                return this.Intent.Data?.LastPathSegment;
            }
        }

        protected override void FillIntent(Intent intent)
        {
            intent.PutExtra(PARAM_NIF_KEY, Nif);
        }

        protected override UrlLinks GetLinkType()
        {
            return UrlLinks.COMPANY;
        }

        protected override bool IsValidIntent()
        {
            return Nif != null;
        }
    }
}
