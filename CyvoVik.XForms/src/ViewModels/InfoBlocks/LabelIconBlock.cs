using CyvoVik.XForms.Data.Interfaces.GenericValueStructure;

namespace CyvoVik.XForms.ViewModels.InfoBlocks
{
    /// <summary>
    /// Base for icon blocks; the factory checks its subclasses first and uses OldIconControl only
    /// for other IconInfo types.
    /// </summary>
    public class IconInfo : InfoBlock
    {
        /// <summary>
        /// Icon field.
        /// </summary>
        public IconImage Icon { get; set; }

        /// <summary>
        /// Text field.
        /// </summary>
        public string Text { get; set; }
    }

    public class LabelBlock : InfoBlock
    {
    }
}
