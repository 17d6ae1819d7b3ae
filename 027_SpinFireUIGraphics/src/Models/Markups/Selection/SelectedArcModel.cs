using System;
using HPS;
using SpinFire.Graphics.Utilities.Circular;
using SpinFire.IO.Data.Markups;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Utilities;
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

        /// <summary>When set, an edge off any circle is taken too (with no circle); an edge measurement starting from any edge uses this.</summary>
        public bool AcceptsAnyEdge { get; set; }

        /// <summary>
        /// Hands out the points of the edge last picked or hovered, and takes its circle from them.
        /// </summary>
        public new bool GetEdgePoints(out Point[] points)
        {
            bool found = base.GetEdgePoints(out points);
            points = points ?? new Point[0];
            return (FitEdge(points) || AcceptsAnyEdge) && found;
        }

        /// <summary>Whether a fitted edge is taken; a subclass narrows this (full circles only, for instance).</summary>
        protected virtual bool Accepts(bool isClosed) => true;

        /// <inheritdoc />
        protected override bool SelectEdge(TInteractiveCanvas interactiveCanvas, TInteractiveView interactiveView, Point windowPoint, out SelectionItem selectionItem,
            out Component component, out Key key, out Point[] points)
        {
            return base.SelectEdge(interactiveCanvas, interactiveView, windowPoint, out selectionItem, out component, out key, out points) && (FitEdge(points) || AcceptsAnyEdge);
        }

        private bool FitEdge(Point[] points)
        {
            CircularArcProperties = null;
            DeltaAngle = 0;
            IsClosed = false;
            if (points == null || !ArcUtilities.TryFitCircle(points.ToPoint3Ds(), out var center, out var radius, out var sweep, out var closed) || !Accepts(closed))
            {
                return false;
            }

            CircularArcProperties = new CircularArcProperties(center, radius);
            DeltaAngle = sweep;
            IsClosed = closed;
            return true;
        }

        public SelectedArcModel(TInteractiveCanvas interactiveCanvas, SegmentKey highlightingSegmentKey)
            : base(interactiveCanvas, highlightingSegmentKey)
        {
        }
    }
}
