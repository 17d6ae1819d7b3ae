using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Graphics.Utilities.Circular
{
    /// <summary>The circle a selected circular arc lies on.</summary>
    public readonly struct CircularArcProperties
    {
        public Point3D Center { get; }
        public double Radius { get; }

        public CircularArcProperties(Point3D center, double radius)
        {
            Center = center;
            Radius = radius;
        }
    }

    /// <summary>The ellipse a selected elliptical arc lies on.</summary>
    public readonly struct EllipticalArcProperties
    {
        public Point3D Center { get; }
        public double MajorRadius { get; }
        public double MinorRadius { get; }

        public EllipticalArcProperties(Point3D center, double majorRadius, double minorRadius)
        {
            Center = center;
            MajorRadius = majorRadius;
            MinorRadius = minorRadius;
        }
    }
}
