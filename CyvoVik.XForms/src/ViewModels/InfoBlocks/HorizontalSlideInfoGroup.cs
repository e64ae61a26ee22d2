/*
 * Adds no members to TitledInfoGroup; only its type sets it apart.
 */
using CyvoVik.XForms.Data.Interfaces.GenericValueStructure;

namespace CyvoVik.XForms.ViewModels.InfoBlocks
{
    public class HorizontalSlideInfoGroup : TitledInfoGroup
    {
        public HorizontalSlideInfoGroup() { }
    }
}
