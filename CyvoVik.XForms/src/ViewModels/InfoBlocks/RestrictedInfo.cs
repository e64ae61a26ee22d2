using CyvoVik.XForms.Data.Interfaces.Common.Model;

namespace CyvoVik.XForms.ViewModels.InfoBlocks
{
    /// <summary>
    /// Restricted button data information block.
    /// </summary>
    public class RestrictedInfo : TextInfo
    {
        /// <summary>
        /// Redirect data and a toast message for content the user cannot access directly.
        /// </summary>
        public string RedirectKey { get; set; }

        public Lint RedirectTo { get; set; }

        public string Toast { get; set; }
    }
}
