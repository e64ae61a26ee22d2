/*
 * Binds the Google, Facebook and LinkedIn login pages to Android renderers through ExportRenderer,
 * so Forms uses these classes whenever one of those pages is shown. Each renderer only supplies
 * two things to SocialNetworkLoginRenderer: its SocialMedia value and an OAuth2Authenticator. The
 * authenticator is built from that network's client id, scope, authorize URL and redirect URL in
 * SocialLoginConfig.
 */
using System;
using CyvoVik.XForms.Data.User;
using CyvoVik.XForms.Droid.Renderers;
using CyvoVik.XForms.Pages.Login;
using CyvoVik.XForms.Utils.Enum;
using Xamarin.Auth;
using Xamarin.Forms;

[assembly: ExportRenderer(typeof(GoogleLoginPage), typeof(GoogleLoginRenderer))]
[assembly: ExportRenderer(typeof(FacebookLoginPage), typeof(FacebookLoginRenderer))]
[assembly: ExportRenderer(typeof(LinkedInLoginPage), typeof(LinkedInLoginRenderer))]
namespace CyvoVik.XForms.Droid.Renderers
{
    /// <summary>The Google sign-in page: its network and OAuth settings.</summary>
    public class GoogleLoginRenderer : SocialNetworkLoginRenderer
    {
        protected override SocialMedia Media => SocialMedia.Google;

        /// <summary>
        /// Builds a new authenticator on every call. The Uri constructor throws UriFormatException
        /// if a configured URL is not a valid absolute URI, and the same holds for the other two
        /// networks.
        /// </summary>
        protected override OAuth2Authenticator GetAuthenticator() =>
            new OAuth2Authenticator(SocialLoginConfig.GOOGLE_CLIENT_ID, SocialLoginConfig.GOOGLE_SCOPE,
                new Uri(SocialLoginConfig.GOOGLE_AUTHORIZE_URL), new Uri(SocialLoginConfig.GOOGLE_REDIRECT_URL));
    }

    /// <summary>The Facebook sign-in page: its network and OAuth settings.</summary>
    public class FacebookLoginRenderer : SocialNetworkLoginRenderer
    {
        protected override SocialMedia Media => SocialMedia.Facebook;

        protected override OAuth2Authenticator GetAuthenticator() =>
            new OAuth2Authenticator(SocialLoginConfig.FACEBOOK_CLIENT_ID, SocialLoginConfig.FACEBOOK_SCOPE,
                new Uri(SocialLoginConfig.FACEBOOK_AUTHORIZE_URL), new Uri(SocialLoginConfig.FACEBOOK_REDIRECT_URL));
    }

    /// <summary>The LinkedIn sign-in page: its network and OAuth settings.</summary>
    public class LinkedInLoginRenderer : SocialNetworkLoginRenderer
    {
        protected override SocialMedia Media => SocialMedia.LinkedIn;

        protected override OAuth2Authenticator GetAuthenticator() =>
            new OAuth2Authenticator(SocialLoginConfig.LINKEDIN_CLIENT_ID, SocialLoginConfig.LINKEDIN_SCOPE,
                new Uri(SocialLoginConfig.LINKEDIN_AUTHORIZE_URL), new Uri(SocialLoginConfig.LINKEDIN_REDIRECT_URL));
    }
}
