namespace CyvoVik.XForms.ViewModels.InfoBlocks
{
    /// <summary>
    /// Defines a base block.
    /// </summary>
    public abstract class InfoBlock : IInfoElement
    {
        /// <summary>
        /// The label of the block. Chart blocks also use it as the chart title.
        /// </summary>
        public string Name { get; set; }

        protected InfoBlock()
        {
        }
    }
}
