/*
 * Has a single member, AREA, which is also its default value.
 */
namespace CyvoVik.XForms.ViewModels.InfoBlocks {
    public enum ChartType {
        AREA
    }
}
