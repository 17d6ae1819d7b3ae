using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Graphics.Models.Markups
{
    /// <summary>The frame of an imported coordinate system: its origin and its X and Y axes (world space).</summary>
    public sealed class FrameTransformationsResult
    {
        public FrameTransformationsResult(Point3D location, HPS.Vector xAxis, HPS.Vector yAxis)
        {
            Origin = new Frame { location = location, X = new Axis(xAxis), Y = new Axis(yAxis) };
        }

        public Frame Origin { get; }

        public sealed class Frame
        {
            public Point3D location;
            public Axis X;
            public Axis Y;
        }

        public readonly struct Axis
        {
            private readonly HPS.Vector _direction;

            public Axis(HPS.Vector direction) => _direction = direction;

            public HPS.Vector ToVector() => _direction;
        }
    }
}
