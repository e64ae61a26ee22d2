/*
 * Draws one filled shape, chosen by the TriangleSide passed to a constructor, in an NControl view.
 * Left, Right and Internal_Close fill right triangles with the palette background colour, and
 * Internal_Open fills a four-sided shape with the group-title colour. Both brushes are built from
 * the Xamarin.Forms palette's red, green and blue parts converted to NGraphics colours.
 */
using CyvoVik.XForms.Statics;
using NControl.Abstractions;
using NGraphics;
using Xamarin.Forms;
using Color = NGraphics.Color;
using Rect = NGraphics.Rect;

namespace CyvoVik.XForms.Controls
{
    public class TriangleView : NControlView
    {
        public enum TriangleSide
        {
            Left,
            Right,
            Internal_Open,
            Internal_Close
        }

        private TriangleSide Side { get; set; }
        private double TriangleWidth { get; set; }

        Color BrushColor;

        /// <summary>
        /// Field initialisers run before either constructor, so both brushes exist whichever
        /// constructor is used.
        /// </summary>
        SolidBrush GrayBrush = new NGraphics.SolidBrush(new Color(Palette.GroupTitlesBackgroundColor.R,
                                                                  Palette.GroupTitlesBackgroundColor.G,
                                                                  Palette.GroupTitlesBackgroundColor.B));

        SolidBrush BackgroundBrush = new NGraphics.SolidBrush(new Color(Palette.BackgroundColor.R,
                                                                  Palette.BackgroundColor.G,
                                                                  Palette.BackgroundColor.B));

        public TriangleView(TriangleSide side)
        {
            Side = side;
        }

        public TriangleView(Xamarin.Forms.Color color, TriangleSide side)
        {
            BrushColor = new Color(color.R, color.G, color.B);
            Side = side;
        }

        /// <summary>
        /// The far corners use rect.Width and rect.Height as coordinates, so they line up with the
        /// rectangle's edges only when it starts at the origin.
        /// </summary>
        public override void Draw(ICanvas canvas, Rect rect)
        {
            var x = rect.X;
            var y = rect.Y;

            switch (Side)
            {
                // Vertices top-left, bottom-left and bottom-right fill the lower-left half of the
                // rectangle.
                case TriangleSide.Left:
                    {
                        canvas.FillPath(new PathOp[] {
                            new MoveTo(x, y),
                            new LineTo(x, rect.Height),
                            new LineTo(rect.Width, rect.Height),
                            new ClosePath()
                        }, BackgroundBrush);
                        break;
                    }

                // Vertices top-right, bottom-right and bottom-left fill the lower-right half.
                case TriangleSide.Right:
                    {
                        canvas.FillPath(new PathOp[] {
                            new MoveTo(rect.Width, y),
                            new LineTo(rect.Width, rect.Height),
                            new LineTo(x, rect.Height),
                            new ClosePath()
                        }, BackgroundBrush);
                        break;
                    }
                // Vertices top-left, top-right and bottom-right fill the upper-right half.
                case TriangleSide.Internal_Close:
                    {
                        canvas.FillPath(new PathOp[] {
                            new MoveTo(x, y),
                            new LineTo(rect.Width, y),
                            new LineTo(rect.Width, rect.Height),
                            new ClosePath()
                        }, BackgroundBrush);
                        break;
                    }

                // Reaches twice the width. Example: width 20 and height 10 give (0,0), (40,0),
                // (40,10), (20,10), which lies beyond the view's right edge.
                case TriangleSide.Internal_Open:
                    {
                        canvas.FillPath(new PathOp[] {
                            new MoveTo(x, y),
                            new LineTo(rect.Width*2, y),
                            new LineTo(rect.Width*2, rect.Height),
                            new LineTo(rect.Width, rect.Height),
                            new ClosePath()
                        }, GrayBrush);
                        break;
                    }
            }
        }
    }
}
