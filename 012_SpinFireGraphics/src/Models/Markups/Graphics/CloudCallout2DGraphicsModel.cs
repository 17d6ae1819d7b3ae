/*
 * Replaces the callout outline with a cloud: ten bulging arcs around an ellipse of a quarter of
 * the width and a quarter of the height, with no tail. The override builds a new point array whose
 * length depends on PointUtility.DrawArc and passes it back through the ref parameter to the base
 * Draw.
 */
using System;
using System.Collections.Generic;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.Utilities;

namespace SpinFire.Graphics.Models.Markups.Graphics
{
    public class CloudCallout2DGraphicsModel : Callout2DGraphicsModel
    {
        private const int _step = 36;
        protected override void FillCallout2DPoints(ref HPS.Point[] points, float width, float height)
        {
            List<Point2D> axisArcPoints = new List<Point2D>();
            double ovalWidth = width * 0.25;
            double ovalHeight = height * 0.25;
            double midCircleWidth = width / 12;
            // Half of the 36° step; this is the angle of each arc's middle point.
            double angleStep = (float)_step / 2;
            // i runs 0, 36, ..., 324, giving ten arcs that cover the full 360°.
            for (int i = 0; i <= 324; i += _step)
            {
                double fromAngle = i * (Math.PI / 180);
                double midAngle = (i + angleStep) * (Math.PI / 180);
                double toAngle = (i + _step) * (Math.PI / 180);
                double cosMidArc = Math.Cos(midAngle);
                double sinMidArc = Math.Sin(midAngle);

                double startX = ovalWidth * Math.Cos(fromAngle);
                double startY = ovalHeight * Math.Sin(fromAngle);

                // The middle point is pushed outward by width/12 in both x and y, with signs taken
                // from its quadrant, which makes each arc bulge. Example: width 120 and height 80
                // give a first arc from (30, 0) through about (38.5, 16.2) to about (24.3, 11.8).
                double midX1 = midCircleWidth;
                if (cosMidArc < 0)
                    midX1 = -midX1;
                double midY1 = midCircleWidth;
                if (sinMidArc < 0)
                    midY1 = -midY1;
                double midX = ovalWidth * cosMidArc + midX1;
                double midY = ovalHeight * sinMidArc + midY1;

                double endX = ovalWidth * Math.Cos(toAngle);
                double endY = ovalHeight * Math.Sin(toAngle);

                Point2D[] arcPoints = { new Point2D(startX, startY), new Point2D(midX, midY), new Point2D(endX, endY) };
                axisArcPoints.AddRange(PointUtility.DrawArc(arcPoints, HPS.ApproximationType.Medium));

                // Reassigned on every pass; only the last pass, which holds all ten arcs, reaches
                // the caller.
                points = (axisArcPoints.ToList3DPoints());
            }
        }

        public CloudCallout2DGraphicsModel(GraphicsModel graphicsModel, HPS.SegmentKey markupSegment)
            : base(graphicsModel, markupSegment, flipXAxis: false)
        {
        }
    }
}
