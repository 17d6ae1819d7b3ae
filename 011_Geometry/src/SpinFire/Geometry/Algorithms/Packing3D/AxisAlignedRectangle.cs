using System;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Geometry.Algorithms.Packing3D
{
    /// <summary>
    /// A flat rectangle in 3D space lying in one of the axis planes; its normal is the axis on
    /// which both corners agree.
    /// </summary>
    public class AxisAlignedRectangle
    {
        public enum Direction
        {
            X,
            Y,
            Z
        }

        public AxisAlignedRectangle(Point3D firstCorner, Point3D secondCorner)
        {
            FirstCorner = firstCorner;
            SecondCorner = secondCorner;
        }

        public AxisAlignedRectangle(AxisAlignedRectangle other) : this(other.FirstCorner, other.SecondCorner)
        {
        }

        public Point3D FirstCorner { get; }

        public Point3D SecondCorner { get; }

        /// <summary>Extent along X.</summary>
        public double Width => Math.Abs(SecondCorner.X - FirstCorner.X);

        /// <summary>Extent along Y.</summary>
        public double Height => Math.Abs(SecondCorner.Y - FirstCorner.Y);

        /// <summary>Extent along Z.</summary>
        public double Depth => Math.Abs(SecondCorner.Z - FirstCorner.Z);

        /// <summary>The axis with the smallest extent (zero for a flat rectangle); Y on a tie with X, as for a floor.</summary>
        public Direction Normal =>
            Height <= Width && Height <= Depth ? Direction.Y : Width <= Depth ? Direction.X : Direction.Z;

        public double LongerDiameter()
        {
            GetSides(out double first, out double second);
            return Math.Max(first, second);
        }

        public double ShorterDiameter()
        {
            GetSides(out double first, out double second);
            return Math.Min(first, second);
        }

        public double Area() => LongerDiameter() * ShorterDiameter();

        /// <summary>The lower half of the rectangle, cut across its longer side.</summary>
        public static AxisAlignedRectangle SplitAlongLongestDimension(AxisAlignedRectangle rectangle)
        {
            var min = new Point3D(Math.Min(rectangle.FirstCorner.X, rectangle.SecondCorner.X),
                                  Math.Min(rectangle.FirstCorner.Y, rectangle.SecondCorner.Y),
                                  Math.Min(rectangle.FirstCorner.Z, rectangle.SecondCorner.Z));
            var max = new Point3D(min.X + rectangle.Width, min.Y + rectangle.Height, min.Z + rectangle.Depth);
            var normal = rectangle.Normal;
            double width = normal == Direction.X ? -1.0 : rectangle.Width;
            double height = normal == Direction.Y ? -1.0 : rectangle.Height;
            double depth = normal == Direction.Z ? -1.0 : rectangle.Depth;
            if (width >= height && width >= depth)
                max.X = min.X + width * 0.5;
            else if (height >= depth)
                max.Y = min.Y + height * 0.5;
            else
                max.Z = min.Z + depth * 0.5;
            return new AxisAlignedRectangle(min, max);
        }

        private void GetSides(out double first, out double second)
        {
            switch (Normal)
            {
                case Direction.X:
                    first = Height;
                    second = Depth;
                    break;
                case Direction.Z:
                    first = Width;
                    second = Height;
                    break;
                default:
                    first = Width;
                    second = Depth;
                    break;
            }
        }
    }
}
