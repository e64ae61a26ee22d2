/*
 * Lists the shape kinds; Box is zero, so an unset field reads as Box.
 */
using Xamarin.Forms;

using NGraphics;

namespace CyvoVik.XForms.Controls {
    public enum ShapeType {
        Box,
        Circle,
        CircleIndicator
    }
}
