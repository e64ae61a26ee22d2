/*
 * Builds a company sharing link by appending the given identifier, unencoded, to a fixed base.
 */
namespace CyvoVik.XForms.ViewModels.Company
{
    public class Share
    {
        public const string URL = "https://www.cyvovik.com/nif/";

        public static string ComposeCompanySharingUrl(string nif)
        {
            return URL + nif;
        }
    }
}
