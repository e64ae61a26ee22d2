namespace CyvoVik.XForms.ViewModels.InfoBlocks
{
    /// <summary>
    /// An icon entry inside carousel or list groups. It may also act as a purchase button.
    /// </summary>
    public class ScrollIconInfo : InfoBlock
    {
        /// <summary>
        /// Es Boton de compra?
        /// </summary>
        /// <value><c>true</c> if is buy button; otherwise, <c>false</c>.</value>
        public bool IsBuyButton { get; set; }

        /// <summary>
        /// Gets or sets the icon for the information.
        /// </summary>
        /// <value>The icon.</value>
        public IconImage Icono { get; set; }

        /// <summary>
        /// Gets or sets the text for the information.
        /// </summary>
        /// <value>The text.</value>
        public string Texto { get; set; }

        /// <summary>
        /// Gets or sets the subtitle for the information.
        /// </summary>
        /// <value>The subtitle.</value>
        public string Subtitulo { get; set; }

        /// <summary>
        /// Gets or sets the parameter for the information, containing action context.
        /// </summary>
        /// <value>The parameter.</value>
        public string Parametro { get; set; }
    }
}
