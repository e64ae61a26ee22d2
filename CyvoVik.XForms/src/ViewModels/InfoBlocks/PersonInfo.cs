/*
 * A block for a person entry: a shown title plus redirect data. The builder fills Title,
 * RedirectTo and RedirectKey and leaves Redireccion unset.
 */
using CyvoVik.XForms.Data.Interfaces.Common.Model;

namespace CyvoVik.XForms.ViewModels.InfoBlocks
{
    /// <summary>
    /// Person data information block.
    /// </summary>
    public class PersonInfo : InfoBlock
    {
        public string Title { get; set; }

        public string RedirectKey { get; set; }

        public Lint RedirectTo { get; set; }

        public RedirectData Redireccion { get; set; }
    }
}
