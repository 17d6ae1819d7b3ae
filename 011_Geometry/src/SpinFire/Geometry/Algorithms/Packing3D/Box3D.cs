using System;
using System.Collections.Generic;
using System.Linq;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Geometry.Algorithms.Packing3D
{
    /// <summary>
    /// An axis-aligned box given by its lowest and highest corners. Y is up: Width runs along X,
    /// Height along Y and Depth along Z.
    /// </summary>
    public sealed class Box3D
    {
        public Point3D Min { get; }

        public Point3D Max { get; }

        public Box3D(Point3D min, Point3D max)
        {
            Min = min;
            Max = max;
        }

        /// <summary>The smallest box holding all the points.</summary>
        public Box3D(IEnumerable<Point3D> points)
        {
            var list = points.ToList();
            Min = new Point3D(list.Min(p => p.X), list.Min(p => p.Y), list.Min(p => p.Z));
            Max = new Point3D(list.Max(p => p.X), list.Max(p => p.Y), list.Max(p => p.Z));
        }

        /// <summary>The smallest box holding all the boxes.</summary>
        public Box3D(IEnumerable<Box3D> boxes) : this(boxes.SelectMany(b => new[] { b.Min, b.Max }))
        {
        }

        public Point3D MinPoint => Min;

        public Point3D MaxPoint => Max;

        public Point3D BottomFrontLeft => Min;

        public Point3D HighestPoint => Max;

        public double Width => Max.X - Min.X;

        public double Height => Max.Y - Min.Y;

        public double Depth => Max.Z - Min.Z;

        public double Volume => Width * Height * Depth;

        /// <summary>
        /// The eight corners: 0-3 go round the bottom face (lowest Y), 4-7 round the top face in
        /// the same order, so corner i and i + 4 share an upright edge.
        /// </summary>
        public Point3D[] Corners => new[]
        {
            new Point3D(Min.X, Min.Y, Min.Z), new Point3D(Max.X, Min.Y, Min.Z),
            new Point3D(Max.X, Min.Y, Max.Z), new Point3D(Min.X, Min.Y, Max.Z),
            new Point3D(Min.X, Max.Y, Min.Z), new Point3D(Max.X, Max.Y, Min.Z),
            new Point3D(Max.X, Max.Y, Max.Z), new Point3D(Min.X, Max.Y, Max.Z)
        };

        public Box3D Translate(Vector3D offset) => new Box3D(Min + offset, Max + offset);

        /// <summary>The box around all eight transformed corners.</summary>
        public Box3D Transform(in Matrix4x4D transformation) => new Box3D(transformation.Transform(Corners));
    }
}
