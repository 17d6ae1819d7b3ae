using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Graphics.Models.Markups.Graphics
{
    /// <summary>An axis-aligned rectangle given by its lower-left and upper-right corners.</summary>
    internal readonly struct Bounds2D
    {
        public Bounds2D(ref Point2D lowerLeft, ref Point2D upperRight)
        {
            LowerLeft = lowerLeft;
            UpperRight = upperRight;
        }

        public Point2D LowerLeft { get; }

        public Point2D UpperRight { get; }
    }
}
