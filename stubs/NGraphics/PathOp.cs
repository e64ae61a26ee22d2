// Stand-in for NGraphics' path operations (package not served here): a path is a list of moves
// to a point, lines to a point, and a close back to its start.
namespace NGraphics
{
    public abstract class PathOp
    {
    }

    public class MoveTo : PathOp
    {
        public MoveTo(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }
        public double Y { get; }
    }

    public class LineTo : PathOp
    {
        public LineTo(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }
        public double Y { get; }
    }

    public class ClosePath : PathOp
    {
    }
}
