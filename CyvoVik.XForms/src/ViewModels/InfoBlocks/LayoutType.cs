/*
 * Lists the three block layouts; HORIZONTAL_SCROLL is zero and so the default.
 */
namespace CyvoVik.XForms.ViewModels.InfoBlocks {
    public enum LayoutType {
        HORIZONTAL_SCROLL,
        CAROUSEL,
        LIST_BLOCK
    }
}
