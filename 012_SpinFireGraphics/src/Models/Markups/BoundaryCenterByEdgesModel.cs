/*
 * Creates a markup for a boundary center found from edges, holding the visited boundary points,
 * the computed center and an insert point. Create copies the points into a
 * BoundaryCenterByEdgesData record, sets the geometry scale without rendering and then calls
 * Initialize. CreateMarkupGraphicsModel highlights each visited polyline relative to the insert
 * point, then adds the note text and an arrowed leader from the insert point to the center.
 * UpdateName labels the markup with the scaled coordinates of the center.
 */
using System.Collections.Generic;
using System.Linq;

using HPS;

using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.Utilities;
using SpinFire.Graphics.Utilities;

using Point = HPS.Point;

namespace SpinFire.Graphics.Models.Markups
{
    public partial class BoundaryCenterByEdgesModel : LengthDimensionModel
    {
        private readonly BoundaryCenterByEdgesData _boundaryCenterByEdgesData;

        /// <summary>
        /// Returns the visited points as a single polyline, or null when none were stored; it is
        /// virtual so a subclass can return several polylines, each drawn as its own highlighted
        /// line.
        /// </summary>
        protected virtual List<Point3D[]> GetVisitedPointsLines()
        {
            if (_boundaryCenterByEdgesData.VisitedPoints is not null) 
                return new List<Point3D[]>() { _boundaryCenterByEdgesData.VisitedPoints };
            
            return null;
        }

        protected override MarkupGraphicsModel CreateMarkupGraphicsModel(GraphicsView graphicsView)
        {
            var markupGraphicsModel = new MarkupGraphicsModel(MarkupIndex, graphicsView);

            Point insertPoint = (InsertPoint.ToHpsPoint());

            var visitedPointLines = GetVisitedPointsLines();

            // Visited points
            if (visitedPointLines is not null)
            {
                // Each polyline is converted to HPS points and highlighted relative to the insert
                // point.
                for (int i = 0; i < visitedPointLines.Count; i++)
                {
                    new LineModel(markupGraphicsModel.MarkupSegment).CreateHighlightedLineModel(markupGraphicsModel, visitedPointLines[i].ToHpsPoints(), insertPoint);
                };
            }

            Point arrowPoint2 = _boundaryCenterByEdgesData.CenterPoint.ToHpsPoint();

            CreateMarkupNoteText(markupGraphicsModel, graphicsView, null, true);

            LeaderLineModel leaderLineModel = new(graphicsView.GraphicsModel, markupGraphicsModel.MarkupSegment, LineColor,
            false, true, ArrowColor);

            // The arrow runs from the insert point to the stored center point.
            leaderLineModel.DrawLeader(insertPoint, arrowPoint2);

            markupGraphicsModel.Items.Add(leaderLineModel);

            return markupGraphicsModel;

        }


        /// <summary>
        /// visitedPoints must not be null, because ToArray on a null list throws
        /// ArgumentNullException. The scale is applied with render: false before Initialize.
        /// </summary>
        public static BoundaryCenterByEdgesModel Create(GraphicsModel graphicsModel,
            List<Point3D> visitedPoints,
            in Point3D centerPoint,
            in Point3D insertPoint,
            double geometryScale)
        {
            BoundaryCenterByEdgesData data = new()
            {
                VisitedPoints = visitedPoints.ToArray(),
                CenterPoint = centerPoint,
                InsertPoint = insertPoint
            };

            BoundaryCenterByEdgesModel model = new(graphicsModel, data);
            model.SetMarkupGeometryScale(geometryScale, render: false);
            model.Initialize();

            return model;
        }

        /// <summary>
        /// Converts the center to the relative coordinate system whenever one exists, unlike the
        /// arc dimension, which checks the graphics model type instead. It then scales the center
        /// and formats its x, y and z as the label, so center (1,2,3) at scale 10 becomes
        /// (10,20,30).
        /// </summary>
        protected override void UpdateName()
        {
            var anchorPoint = RelativeCoordinateSystem is null 
                ? _boundaryCenterByEdgesData.CenterPoint.ToHpsPoint()
                : RelativeCoordinateSystem.TransformPointFromGlobalToRelativeCoordinateSystem(_boundaryCenterByEdgesData.CenterPoint.ToHpsPoint());

            anchorPoint *= (float)MarkupData.MarkupGeometryScale;

            Name = MarkupUtilities.FormatPointCoordinates(MarkupGroupModel.GraphicsModel, LengthUnit, DisplayUnits,
                anchorPoint.x, anchorPoint.y, anchorPoint.z,
                DecimalPlaces);
        }

        /// <summary>
        /// Protected so that subclasses can supply their own MarkupType together with the same data
        /// record.
        /// </summary>
        protected BoundaryCenterByEdgesModel(MarkupType markupType, GraphicsModel graphicsModel, BoundaryCenterByEdgesData boundaryCenterByEdgesData)
            : base(markupType, graphicsModel, boundaryCenterByEdgesData)
        {
            _boundaryCenterByEdgesData = boundaryCenterByEdgesData;
        }

        public BoundaryCenterByEdgesModel(GraphicsModel graphicsModel, BoundaryCenterByEdgesData boundaryCenterByEdgesData)
            : this(MarkupType.BoundaryCenterByEdges, graphicsModel, boundaryCenterByEdgesData)
        {
            _boundaryCenterByEdgesData = boundaryCenterByEdgesData;
        }
    }
}
