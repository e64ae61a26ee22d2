/*
 * Info block holding a title and a body text for help content.
 */
using CyvoVik.XForms.Data.Interfaces.GenericValueStructure;

namespace CyvoVik.XForms.ViewModels.InfoBlocks
{
    public class HelpInfo : InfoBlock
    {
        public string Title { get; set; }

        public string Text { get; set; }
    }
}
