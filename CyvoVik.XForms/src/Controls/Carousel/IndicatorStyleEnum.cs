/*
 * Lists the carousel indicator styles; None is zero, so an unset field reads as None.
 */
using Xamarin.Forms;

using NGraphics;

namespace CyvoVik.XForms.Controls.Carousel {
    public enum IndicatorStyleEnum {
        None,
        Dots,
        Tabs
    }
}
