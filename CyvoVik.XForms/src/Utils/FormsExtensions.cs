/*
 * Gives the width-to-height ratio of a laid-out element and treats ratios above 1 as landscape,
 * once for View and once for VisualElement. A size that isn't positive, as before layout, gives 0
 * and so not landscape. 400 by 300 gives 1.33, which is landscape, and a square gives 1, which is
 * not.
 */
using Xamarin.Forms;

namespace CyvoVik.XForms.Utils
{
    public static class FormsExtensions
    {
        public static double GetAspect(this View view)
        {
            if (view.Width > 0 && view.Height > 0)
            {
                return (view.Width) / (view.Height);
            }
            return 0;
        }

        public static bool IsLandscape(this View view)
        {
            return GetAspect(view) - 1 > 0;
        }

        public static double GetAspect(this VisualElement element)
        {
            if (element.Width > 0 && element.Height > 0)
            {
                return (element.Width) / (element.Height);
            }
            return 0;
        }

        public static bool IsLandscape(this VisualElement element)
        {
            return GetAspect(element) - 1 > 0;
        }
    }
}
