
/*
 * Maps layout code strings to LayoutType values: "slide" gives CAROUSEL, "scroll" gives
 * HORIZONTAL_SCROLL and "stack" gives LIST_BLOCK. Matching is exact and case-sensitive. Any other
 * string, null included, throws UnrecognizedLayoutException.
 */
namespace CyvoVik.XForms.ViewModels.InfoBlocks
{
    public class LayoutDistributionsConstants
    {
        public const string CAROUSEL = "slide";
        public const string HORIZONTAL_SCROLL = "scroll";
        public const string LIST_BLOCK = "stack";

        public static LayoutType GetLayout(string layoutConstant)
        {
            switch(layoutConstant)
            {
                case CAROUSEL:
                    return LayoutType.CAROUSEL;

                case HORIZONTAL_SCROLL:
                    return LayoutType.HORIZONTAL_SCROLL;

                case LIST_BLOCK:
                    return LayoutType.LIST_BLOCK;

                default:
                    throw new UnrecognizedLayoutException("Layout must be a valid value.");
            }
        }
    }
}
