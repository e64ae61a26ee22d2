/*
 * Holds compile-time OAuth 2.0 settings for Google, Facebook and LinkedIn sign-in: the client
 * identifiers, scopes, authorization endpoints and redirect URLs. All three providers share the
 * same redirect callback.
 */
namespace CyvoVik.XForms.Data.User
{
    /// <summary>
    /// These are const fields, so their values are copied into any assembly that references them at
    /// compile time, and those assemblies must be rebuilt after a change.
    /// </summary>
    public static class SocialLoginConfig
    {
        public const string GOOGLE_CLIENT_ID = "YOUR_GOOGLE_CLIENT_ID.apps.googleusercontent.com";
        /// <summary>
        /// Google scopes are separated by spaces, while the Facebook scopes below are separated by
        /// commas.
        /// </summary>
        public const string GOOGLE_SCOPE = "https://www.googleapis.com/auth/userinfo.profile https://www.googleapis.com/auth/userinfo.email";
        public const string GOOGLE_AUTHORIZE_URL = "https://accounts.google.com/o/oauth2/auth";
        public const string GOOGLE_REDIRECT_URL = "https://www.appcallback.example/callback";

        public const string FACEBOOK_CLIENT_ID = "YOUR_FACEBOOK_CLIENT_ID";
        public const string FACEBOOK_SCOPE = "public_profile,email";
        public const string FACEBOOK_AUTHORIZE_URL = "https://m.facebook.com/dialog/oauth/";
        public const string FACEBOOK_REDIRECT_URL = "https://www.appcallback.example/callback";

        public const string LINKEDIN_CLIENT_ID = "YOUR_LINKEDIN_CLIENT_ID";
        public const string LINKEDIN_KEY = "YOUR_LINKEDIN_KEY";
        public const string LINKEDIN_SCOPE = "";
        public const string LINKEDIN_AUTHORIZE_URL = "https://www.linkedin.com/uas/oauth2/authorization";
        public const string LINKEDIN_REDIRECT_URL = "https://www.appcallback.example/callback";
        /// <summary>
        /// Only LinkedIn has a token endpoint here, used to exchange the authorization code for an
        /// access token.
        /// </summary>
        public const string LINKEDIN_TOKEN_URL = "https://www.linkedin.com/uas/oauth2/accessToken";
    }
}
