/*
 * Handles login deep links by forwarding to MainActivity with only the type extra, set to LOGIN.
 */
using Android.App;
using Android.Content;
using CyvoVik.XForms.Data.Interfaces.Platform;
using Xamarin.Forms;

namespace CyvoVik.XForms.Droid.Links
{
    /// <summary>
    /// Matches only the exact app_login path on the site host over https, whereas CompanyLink
    /// matches a path prefix.
    /// </summary>
    [Activity(Label = "cyvoVik",
          LaunchMode = Android.Content.PM.LaunchMode.SingleTop,
          NoHistory = true,
          Exported = true
          )]
    [IntentFilter(new[] { Intent.ActionView },
                        DataScheme = "https",
                        DataHost = "www.cyvovik.com",
                        DataPath = "/app_login",
                        Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable })]
    public class LoginLink : LinkActivity
    {
        // Adds no extras: the type extra set by LinkActivity is all MainActivity receives.
        protected override void FillIntent(Intent intent)
        {
        }

        protected override UrlLinks GetLinkType()
        {
            return UrlLinks.LOGIN;
        }

        protected override bool IsValidIntent()
        {
            return true;
        }
    }
}
