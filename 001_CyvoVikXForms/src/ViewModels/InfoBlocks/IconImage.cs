using CyvoVik.XForms.Markup;
using CyvoVik.XForms.Data.Interfaces.InfoData.Model.ContentData;

namespace CyvoVik.XForms.ViewModels.InfoBlocks {
    /// <summary>
    /// Icons a mini map block can show; NONE is the zero value, so no icon unless one is set.
    /// </summary>
    public enum IconImage {
        NONE,
        UP,
        DOWN,
        SAME,
        GREEN,
        RED,
        YELLOW,
        STATUS
    }
}
