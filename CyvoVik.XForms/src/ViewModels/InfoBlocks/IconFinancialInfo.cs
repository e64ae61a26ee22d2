/*
 * An IconInfo with one added subtitle string.
 */
using CyvoVik.XForms.Data.Interfaces.GenericValueStructure;

namespace CyvoVik.XForms.ViewModels.InfoBlocks
{
    public class IconFinancialInfo : IconInfo
    {
        public string Subtitle { get; set; }
    }
}
