using System;
using HPS;
using SpinFire.Graphics.Utilities.Circular;
using SpinFire.IO.Data.Markups;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;
using SpinFire.Visualize.Utilities;

namespace SpinFire.UI.Graphics.Models.Markups.Selection
{
    /// <summary>
    /// A picked edge that lies on a circle. The circle is fitted through the points of the picked
    /// edge: an edge whose points are not on one circle in one plane is not taken. A closed edge
    /// (first point equal to the last) is a full circle, any other an arc.
    /// </summary>
    public class SelectedArcModel<TInteractiveCanvas, TInteractiveView> : SelectedEdgeModel<TInteractiveCanvas, TInteractiveView>
        where TInteractiveCanvas : InteractiveCanvas
        where TInteractiveView : InteractiveView
    {
        /// <summary>Relative distance from the fitted circle (and its plane) that a point may keep.</summary>
        private const double RelativeTolerance = 1e-3;

        private Point[] _edgePoints = new Point[0];

        /// <inheritdoc />
        public override string InformationMessageResourceKey => "PickCircleOrArcToMeasure";

        /// <summary>The circle of the edge last picked or hovered, or null when it was no circular edge.</summary>
        public CircularArcProperties? CircularArcProperties { get; private set; }

        /// <summary>The ellipse of an elliptical edge; the points are fitted to circles only, so this stays null.</summary>
        public EllipticalArcProperties? EllipticalArcProperties { get; private set; }

        /// <summary>The circle when the edge is an open arc.</summary>
        public CircularArcProperties? Arc => IsClosed ? null : CircularArcProperties;

        /// <summary>The circle when the edge is a full circle.</summary>
        public CircularArcProperties? CircleArc => IsClosed ? CircularArcProperties : null;

        /// <summary>The angle the edge sweeps around the centre, in radians (2π for a full circle).</summary>
        public double DeltaAngle { get; private set; }

        /// <summary>How the circle was found: from the edge's tessellation points.</summary>
        public CalculationType? CalculationType => CircularArcProperties.HasValue ? IO.Data.Markups.CalculationType.Tessellation : null;

        /// <summary>True when the edge closes on itself.</summary>
        public bool IsClosed { get; private set; }

        /// <summary>
        /// Hands out the points of the edge last picked or hovered, and takes its circle from them.
        /// </summary>
        public bool GetEdgePoints(out Point[] points)
        {
            points = (Point[])_edgePoints.Clone();
            return FitEdge(_edgePoints);
        }

        /// <summary>Whether a fitted edge is taken; a subclass narrows this (full circles only, for instance).</summary>
        protected virtual bool Accepts(bool isClosed) => true;

        /// <inheritdoc />
        protected override bool SelectEdge(TInteractiveCanvas interactiveCanvas, TInteractiveView interactiveView, Point windowPoint, out SelectionItem selectionItem,
            out Component component, out Key key, out Point[] points)
        {
            if (!base.SelectEdge(interactiveCanvas, interactiveView, windowPoint, out selectionItem, out component, out key, out points) || !FitEdge(points))
            {
                return false;
            }

            _edgePoints = (Point[])points.Clone();
            return true;
        }

        private bool FitEdge(Point[] points)
        {
            CircularArcProperties = null;
            DeltaAngle = 0;
            IsClosed = false;
            if (points == null || !TryFitCircle(points.ToPoint3Ds(), out var center, out var radius, out var sweep, out var closed) || !Accepts(closed))
            {
                return false;
            }

            CircularArcProperties = new CircularArcProperties(center, radius);
            DeltaAngle = sweep;
            IsClosed = closed;
            return true;
        }

        /// <summary>
        /// Fits the circle through three spread points of the polyline and checks that every point
        /// lies on it, in its plane. The sweep adds the angles between neighbouring points.
        /// </summary>
        internal static bool TryFitCircle(Point3D[] points, out Point3D center, out double radius, out double sweep, out bool closed)
        {
            center = Point3D.Origin;
            radius = 0;
            sweep = 0;
            closed = false;
            int count = points.Length;
            if (count < 3)
            {
                return false;
            }

            closed = points[0].DistanceTo(points[count - 1]) <= 1e-9 * Math.Max(1.0, (points[count / 2] - points[0]).Length());
            int last = closed ? count - 1 : count;
            if (last < 3)
            {
                return false;
            }

            var a = points[0];
            var ab = points[last / 3] - a;
            var ac = points[2 * last / 3] - a;
            if (2 * last / 3 == last / 3 || 2 * last / 3 == 0)
            {
                return false;
            }

            var normal = ab.Cross(ac);
            double normalLengthSquared = normal.LengthSquared();
            if (normalLengthSquared <= 1e-24 * ab.LengthSquared() * ac.LengthSquared() || normalLengthSquared == 0)
            {
                return false;
            }

            center = a + (normal.Cross(ab) * ac.LengthSquared() + ac.Cross(normal) * ab.LengthSquared()) / (2 * normalLengthSquared);
            radius = center.DistanceTo(a);
            var unitNormal = normal.Normalize();
            double tolerance = RelativeTolerance * radius;
            for (int i = 0; i < count; i++)
            {
                var offset = points[i] - center;
                if (Math.Abs(offset.Length() - radius) > tolerance || Math.Abs(offset.Dot(unitNormal)) > tolerance)
                {
                    return false;
                }

                if (i > 0)
                {
                    sweep += (points[i - 1] - center).AngleWith(offset);
                }
            }

            if (closed)
            {
                sweep = 2 * Math.PI;
            }

            return true;
        }

        public SelectedArcModel(TInteractiveCanvas interactiveCanvas, SegmentKey highlightingSegmentKey)
            : base(interactiveCanvas, highlightingSegmentKey)
        {
        }
    }
}
