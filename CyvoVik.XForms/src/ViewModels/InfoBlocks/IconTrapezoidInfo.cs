/*
 * An IconInfo with one added subtitle string.
 */
namespace CyvoVik.XForms.ViewModels.InfoBlocks
{
    public class IconTrapezoidInfo : IconInfo
    {
        public string Subtitle { get; set; }
    }
}
