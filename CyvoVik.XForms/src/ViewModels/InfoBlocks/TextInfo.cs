namespace CyvoVik.XForms.ViewModels.InfoBlocks
{
    /// <summary>
    /// Text information block.
    /// </summary>

    public class TextInfo : InfoBlock
    {
        /// <summary>
        /// Virtual so that link, email, phone and address blocks can redirect it to their own
        /// field.
        /// </summary>
        public virtual string Text { get; set; }
    }
}
