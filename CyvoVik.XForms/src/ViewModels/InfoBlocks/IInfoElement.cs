namespace CyvoVik.XForms.ViewModels.InfoBlocks
{
    /// <summary>
    /// An element of a card or report: an info block or a group of them.
    /// </summary>
    public interface IInfoElement
    {
    }
}
