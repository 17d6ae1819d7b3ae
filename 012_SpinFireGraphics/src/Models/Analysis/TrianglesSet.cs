using System;
using System.Collections.Generic;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Graphics.Models.Analysis
{
    /// <summary>
    /// A box-bounded item that a ray can hit, as kept in a <see cref="TreeSpatialPartition{T}"/>.
    /// </summary>
    public interface ISpatialItem
    {
        Point3D Minimum { get; }

        Point3D Maximum { get; }

        Point3D Center { get; }

        /// <summary>The distance along the unit direction to the hit, or null for a miss.</summary>
        double? Intersect(in Point3D origin, in Vector3D direction);
    }

    /// <summary>
    /// One triangle of a surface: its corners, their indices into the set's vertices, and the wall
    /// thickness measured under it (-1 until measured or when no opposite wall was hit).
    /// </summary>
    public class Triangle : ISpatialItem
    {
        public Triangle(Point3D a, Point3D b, Point3D c, int[] faces)
        {
            A = a;
            B = b;
            C = c;
            Faces = faces;
            Minimum = new Point3D(Math.Min(a.X, Math.Min(b.X, c.X)), Math.Min(a.Y, Math.Min(b.Y, c.Y)), Math.Min(a.Z, Math.Min(b.Z, c.Z)));
            Maximum = new Point3D(Math.Max(a.X, Math.Max(b.X, c.X)), Math.Max(a.Y, Math.Max(b.Y, c.Y)), Math.Max(a.Z, Math.Max(b.Z, c.Z)));
            Center = new Point3D((a.X + b.X + c.X) / 3, (a.Y + b.Y + c.Y) / 3, (a.Z + b.Z + c.Z) / 3);
        }

        public Point3D A { get; }
        public Point3D B { get; }
        public Point3D C { get; }
        public int[] Faces { get; }
        public double Distance { get; set; } = -1;
        public Point3D Minimum { get; }
        public Point3D Maximum { get; }
        public Point3D Center { get; }

        /// <summary>The outward normal of a counter-clockwise triangle; zero when degenerate.</summary>
        public Vector3D Normal
        {
            get
            {
                var normal = (B - A).Cross(C - A);
                return normal.Length() > 0 ? normal.Normalize() : normal;
            }
        }

        public double[] CalculateEdges() => new[] { (B - A).Length(), (C - B).Length(), (A - C).Length() };

        /// <summary>Möller–Trumbore ray-triangle intersection.</summary>
        public double? Intersect(in Point3D origin, in Vector3D direction)
        {
            const double epsilon = 1e-12;
            var edge1 = B - A;
            var edge2 = C - A;
            var p = direction.Cross(edge2);
            var determinant = edge1.Dot(p);
            if (Math.Abs(determinant) < epsilon)
                return null;

            var inverse = 1 / determinant;
            var s = origin - A;
            var u = s.Dot(p) * inverse;
            if (u < 0 || u > 1)
                return null;

            var q = s.Cross(edge1);
            var v = direction.Dot(q) * inverse;
            if (v < 0 || u + v > 1)
                return null;

            var t = edge2.Dot(q) * inverse;
            return t > 0 ? t : null;
        }
    }

    /// <summary>
    /// The triangles of one surface with the vertices they index, and their mean wall thickness.
    /// </summary>
    public class TrianglesSet : IDisposable
    {
        public TrianglesSet(int setIndex)
        {
            SetIndex = setIndex;
        }

        public int SetIndex { get; }

        public List<Point3D> Vertices { get; private set; } = new List<Point3D>();

        public List<Triangle> Triangles { get; private set; } = new List<Triangle>();

        public double? AverageThickness { get; set; }

        public void Dispose()
        {
            Vertices = new List<Point3D>();
            Triangles = new List<Triangle>();
        }
    }
}
