using System;
using System.Collections.Generic;
using System.Linq;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.Utilities;

namespace SpinFire.UI.Graphics.Operators.Markups.Shapes
{
    public partial class Shape2DOperator
    {
        /// <summary>
        /// The clicked points in world space, relative to the markup's insert point (the markup is
        /// drawn moved to its insert point). A shape needs at least minimumPointCount points; any
        /// not clicked yet sit at the insert point.
        /// </summary>
        protected Point3D[] GetLinePoints(in Point3D initialPoint, int minimumPointCount)
        {
            var insertPoint = initialPoint;
            var points = new List<Point3D>(_sequenceOfScreenPointModel.SelectedWorldPoints.Select(p => (Point3D)(p.ToPoint3D() - insertPoint)));
            while (points.Count < minimumPointCount)
            {
                points.Add(Point3D.Origin);
            }

            return points.ToArray();
        }

        /// <summary>
        /// The box two clicked corners span: its centre (shapes are drawn centred on their insert
        /// point), width and height. A corner not clicked yet is taken at initialPoint.
        /// </summary>
        protected void GetShapeData(in Point3D initialPoint, out Point3D position, out double width, out double height)
        {
            var worldPoints = _sequenceOfScreenPointModel.SelectedWorldPoints;
            var first = worldPoints.Count > 0 ? worldPoints[0].ToPoint3D() : initialPoint;
            var second = worldPoints.Count > 1 ? worldPoints[worldPoints.Count - 1].ToPoint3D() : initialPoint;
            position = new Point3D((first.X + second.X) / 2, (first.Y + second.Y) / 2, (first.Z + second.Z) / 2);
            width = Math.Abs(second.X - first.X);
            height = Math.Abs(second.Y - first.Y);
        }
    }
}
