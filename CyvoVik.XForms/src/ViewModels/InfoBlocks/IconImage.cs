/*
 * Lists the info block icon kinds; NONE is zero and so the default.
 */
using CyvoVik.XForms.Markup;

namespace CyvoVik.XForms.ViewModels.InfoBlocks {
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
