// Stand-in for NGraphics (package not served here): the drawing surface a control paints on and
// the values it paints with, as NControl's Draw hands them over. Each value is what it is made
// from; no canvas is drawn here, as no renderer gives one.
using System.Collections.Generic;

namespace NGraphics
{
    public interface ICanvas
    {
        void FillPath(IEnumerable<PathOp> ops, Brush brush);
    }

    /// <summary>A colour; red, green and blue from 0 to 1.</summary>
    public struct Color
    {
        public Color(double red, double green, double blue)
        {
            Red = red;
            Green = green;
            Blue = blue;
        }

        public double Red { get; }
        public double Green { get; }
        public double Blue { get; }
    }

    public abstract class Brush
    {
    }

    public class SolidBrush : Brush
    {
        public SolidBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; }
    }

    public struct Rect
    {
        public Rect(double x, double y, double width, double height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public double X { get; }
        public double Y { get; }
        public double Width { get; }
        public double Height { get; }
    }
}
