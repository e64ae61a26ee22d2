using System.ComponentModel;

namespace CyvoVik.XForms.Data.Interfaces.Advertising
{
    /// <summary>
    /// Enum containing the types of Ads
    /// </summary>
    [DefaultValue(No_Publi)]
    public enum AdType
    {
        /// <summary>
        /// No Ad
        /// </summary>
        No_Publi = 0,
        /// <summary>
        /// Banner Ad
        /// </summary>
        Banner = 1,
        /// <summary>
        /// Interstitial Ad
        /// </summary>
        Inters = 2
    }
}
