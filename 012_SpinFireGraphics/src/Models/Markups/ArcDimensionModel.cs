/*
 * Builds the radius, diameter and arc-length dimension markup for circular and elliptical arcs. A
 * factory fills a CircularArcData or EllipticalArcData record, wraps it in the model, sets the
 * geometry scale without rendering and only then calls Initialize. UpdateName turns the stored
 * center, radii and arc length, each scaled by the markup geometry scale, into the label text for
 * the chosen measurement type. CreateMarkupGraphicsModel draws the geometry. When the sampled
 * points close on themselves it draws a circle with leaders to two opposite rim points; otherwise
 * it draws an arc with a leader to its middle. Property setters write into the shared data record
 * and then refresh the label, the text box or the visibility of the arcs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using HPS;

using SpinFire.IO.Data.Markups;
using SpinFire.IO.Data.Markups.Circular;
using SpinFire.LinearAlgebra.Primitives;

using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.Graphics.Utilities;
using SpinFire.Visualize.Utilities;

using Point = HPS.Point;
using Plane = HPS.Plane;
using Vector = HPS.Vector;

namespace SpinFire.Graphics.Models.Markups
{
    public class ArcDimensionModel : LengthDimensionModel
    {
        /// <summary>
        /// Same object passed to the base constructor, kept here with its arc-specific type so the
        /// name and drawing code can read center, points, radii and arc length; the property
        /// setters write straight into it.
        /// </summary>
        private readonly ArcDimensionData _arcDimensionData;
        /// <summary>
        /// Arc graphics created by the open-arc branch of CreateMarkupGraphicsModel, kept so the
        /// ShowArc setter can toggle them after drawing; the full-circle branch adds nothing to
        /// this set.
        /// </summary>
        private readonly HashSet<ArcModel> _arcModels;

        public bool ShowCenterPointCoordinates
        {
            get { return _arcDimensionData.ShowCenterPointCoordinates; }
            set
            {
                // Only a real change rewrites the label and redraws the text box; assigning the
                // current value does nothing.
                if (_arcDimensionData.ShowCenterPointCoordinates != value)
                {
                    _arcDimensionData.ShowCenterPointCoordinates = value;
                    UpdateName();
                    RedrawTextBox();
                }
            }
        }
        public ArcMeasurementType MeasurementType
        {
            get { return _arcDimensionData.MeasurementType; }
            set
            {
                _arcDimensionData.MeasurementType = value;
                // Unlike ShowCenterPointCoordinates there is no equality check, so every
                // assignment raises the image index notice and rebuilds the label and text box;
                // the measurement type decides which formatter UpdateName calls.
                NotifyOfImageIndexChanged(); UpdateName(); RedrawTextBox();
            }
        }

        public bool ShowArc
        {
            get { return _arcDimensionData.ShowArc; }
            set
            {
                // Stored first so graphics built later read the new value, then pushed to each arc
                // already drawn; no label or text box refresh happens here.
                _arcDimensionData.ShowArc = value;

                if(_arcModels is not null)
                {
                    foreach (var arcModel in _arcModels)
                    {
                        arcModel.ShowArc = value;
                    }
                }
            }
        }

        /// <summary>
        /// Circular radius dimension. Points are the sampled arc positions, and points must hold at
        /// least one element or the indexing below throws. When the first point equals the last,
        /// the arc counts as a full circle, ShowArc starts false and CreateMarkupGraphicsModel
        /// switches to the circle form. The scale is set with render: false, and Initialize runs
        /// last, after the data record is complete.
        /// </summary>
        public new static ArcDimensionModel CreateCircularArcRadius(GraphicsModel graphicsModel,
            double radius,
            double arcLength, in Point3D anchorPoint,
            Point3D[] points,
            in Point3D insertPoint,
            in Point3D selectionPoint,
            CalculationType calculationType,
            bool showCenterPointCoordinates = true,
            double geometryScale = 1.0)
        {
            CircularArcData arcDimensionData = new()
            {
                Radius = radius,
                Center = anchorPoint,
                Points = points,
                ArcLength = arcLength,
                InsertPoint = insertPoint,
                SelectionPoint = selectionPoint,
                ShowCenterPointCoordinates = showCenterPointCoordinates,
                CalculationType = calculationType,
                ShowArc = points[0].Equals(points[points.Length - 1]) ? false : true,
                MeasurementType = ArcMeasurementType.Radius,
            };

            ArcDimensionModel arcDimensionModel = new(graphicsModel, arcDimensionData);
            arcDimensionModel.SetMarkupGeometryScale(geometryScale, render: false);
            arcDimensionModel.Initialize();

            return arcDimensionModel;
        }
        /// <summary>
        /// Same as CreateCircularArcRadius except that the measurement type is Diameter, so
        /// UpdateName doubles the radius before formatting.
        /// </summary>
        public new static ArcDimensionModel CreateCircularArcDiameter(GraphicsModel graphicsModel,
            double radius,
            double arcLength, in Point3D anchorPoint,
            Point3D[] points,
            in Point3D insertPoint,
            in Point3D selectionPoint,
            CalculationType calculationType,
            bool showCenterPointCoordinates = true,
            double geometryScale = 1.0)
        {
            CircularArcData arcDimensionData = new()
            {
                Radius = radius,
                Center = anchorPoint,
                Points = points,
                ArcLength = arcLength,
                InsertPoint = insertPoint,
                SelectionPoint = selectionPoint,
                ShowCenterPointCoordinates = showCenterPointCoordinates,
                CalculationType = calculationType,
                MeasurementType = ArcMeasurementType.Diameter,
                ShowArc = points[0].Equals(points[points.Length - 1]) ? false : true,
            };

            ArcDimensionModel arcDimensionModel = new(graphicsModel, arcDimensionData);
            arcDimensionModel.SetMarkupGeometryScale(geometryScale, render: false);
            arcDimensionModel.Initialize();

            return arcDimensionModel;
        }

        /// <summary>
        /// Elliptical radius dimension carrying both radii; unlike the circular factories it leaves
        /// ShowArc at the data record's default instead of deriving it from whether the points
        /// close.
        /// </summary>
        public static ArcDimensionModel CreateEllipticalArcRadius(GraphicsModel graphicsModel,
            double radiusX, double radiusY,
            double arcLength, in Point3D anchorPoint,
            Point3D[] points,
            in Point3D insertPoint,
            in Point3D selectionPoint,
            CalculationType calculationType,
            bool showCenterPointCoordinates = true,
            double geometryScale = 1.0)
        {
            EllipticalArcData arcDimensionData = new()
            {
                RadiusX = radiusX,
                RadiusY = radiusY,
                Center = anchorPoint,
                Points = points,
                ArcLength = arcLength,
                InsertPoint = insertPoint,
                SelectionPoint = selectionPoint,
                ShowCenterPointCoordinates = showCenterPointCoordinates,
                CalculationType = calculationType,
                MeasurementType = ArcMeasurementType.Radius,
            };

            ArcDimensionModel arcDimensionModel = new(graphicsModel, arcDimensionData);
            arcDimensionModel.SetMarkupGeometryScale(geometryScale, render: false);
            arcDimensionModel.Initialize();

            return arcDimensionModel;
        }
        /// <summary>
        /// Diameter variant of CreateEllipticalArcRadius; UpdateName doubles both RadiusX and
        /// RadiusY.
        /// </summary>
        public static ArcDimensionModel CreateEllipticalArcDiameter(GraphicsModel graphicsModel,
            double radiusX, double radiusY,
            double arcLength, in Point3D anchorPoint,
            Point3D[] points,
            in Point3D insertPoint,
            in Point3D selectionPoint,
            CalculationType calculationType,
            bool showCenterPointCoordinates = true,
            double geometryScale = 1.0)
        {
            EllipticalArcData arcDimensionData = new()
            {
                RadiusX = radiusX,
                RadiusY = radiusY,
                Center = anchorPoint,
                Points = points,
                ArcLength = arcLength,
                InsertPoint = insertPoint,
                SelectionPoint = selectionPoint,
                ShowCenterPointCoordinates = showCenterPointCoordinates,
                CalculationType = calculationType,
                MeasurementType = ArcMeasurementType.Diameter,
            };

            ArcDimensionModel arcDimensionModel = new(graphicsModel, arcDimensionData);
            arcDimensionModel.SetMarkupGeometryScale(geometryScale, render: false);
            arcDimensionModel.Initialize();

            return arcDimensionModel;
        }

        /// <summary>
        /// Builds the label from the data record. The center is converted to the relative
        /// coordinate system only for PMI graphics models; it and every length are then multiplied
        /// by MarkupGeometryScale, so radius 5 at scale 2 shows as radius 10 or diameter 20. Any
        /// measurement type other than Diameter, Radius or ArcLength falls to the formatter that
        /// receives the radius and the arc length together. A record that is neither circular nor
        /// elliptical leaves Name unchanged.
        /// </summary>
        protected override void UpdateName()
        {
            var anchorPoint = MarkupGroupModel.GraphicsModel.Type == GraphicsModel.GraphicsModelType.PMI
                            ? RelativeCoordinateSystem.TransformPointFromGlobalToRelativeCoordinateSystem(_arcDimensionData.Center.ToHpsPoint())
                            : _arcDimensionData.Center.ToHpsPoint();

            // The scale is cast to float because it multiplies an HPS point, while the lengths
            // passed to the formatters below stay double.
            anchorPoint *= (float)MarkupData.MarkupGeometryScale;

            if (_arcDimensionData is CircularArcData circularArcData)
            {
                switch (_arcDimensionData.MeasurementType)
                {
                    case ArcMeasurementType.Diameter:
                        Name = MarkupUtilities.FormatCircularArcDiameter(
                            MarkupGroupModel.GraphicsModel,
                            LengthUnit, DisplayUnits,
                            anchorPoint,
                            circularArcData.Radius * 2.0 * MarkupData.MarkupGeometryScale,
                            DecimalPlaces, _arcDimensionData.ShowCenterPointCoordinates);
                        break;
                    case ArcMeasurementType.Radius:
                        Name = MarkupUtilities.FormatCircularArcRadius(
                            MarkupGroupModel.GraphicsModel,
                            LengthUnit, DisplayUnits,
                            anchorPoint,
                            circularArcData.Radius * MarkupData.MarkupGeometryScale,
                            DecimalPlaces, _arcDimensionData.ShowCenterPointCoordinates);
                        break;
                    case ArcMeasurementType.ArcLength:
                        Name = MarkupUtilities.FormatCircularArcLength(
                            MarkupGroupModel.GraphicsModel,
                            LengthUnit, DisplayUnits,
                            anchorPoint,
                            _arcDimensionData.ArcLength * MarkupData.MarkupGeometryScale,
                            DecimalPlaces, _arcDimensionData.ShowCenterPointCoordinates);
                        break;
                    default:
                        Name = MarkupUtilities.FormatCircularArcAll(
                            MarkupGroupModel.GraphicsModel,
                            LengthUnit, DisplayUnits,
                            anchorPoint,
                            circularArcData.Radius * MarkupData.MarkupGeometryScale,
                            _arcDimensionData.ArcLength * MarkupData.MarkupGeometryScale,
                            DecimalPlaces, _arcDimensionData.ShowCenterPointCoordinates);
                        break;
                }
            }
            else if (_arcDimensionData is EllipticalArcData ellipticalArcData)
            {
                switch (_arcDimensionData.MeasurementType)
                {
                    case ArcMeasurementType.Diameter:
                        Name = MarkupUtilities.FormatEllipticalArcDiameter(
                            MarkupGroupModel.GraphicsModel,
                            LengthUnit, DisplayUnits,
                            anchorPoint,
                            ellipticalArcData.RadiusX * 2.0 * MarkupData.MarkupGeometryScale,
                            ellipticalArcData.RadiusY * 2.0 * MarkupData.MarkupGeometryScale,
                            DecimalPlaces, _arcDimensionData.ShowCenterPointCoordinates);
                        break;
                    case ArcMeasurementType.Radius:
                        Name = MarkupUtilities.FormatEllipticalArcRadius(
                            MarkupGroupModel.GraphicsModel,
                            LengthUnit, DisplayUnits,
                            anchorPoint,
                            ellipticalArcData.RadiusX * MarkupData.MarkupGeometryScale,
                            ellipticalArcData.RadiusY * MarkupData.MarkupGeometryScale,
                            DecimalPlaces, _arcDimensionData.ShowCenterPointCoordinates);
                        break;
                    case ArcMeasurementType.ArcLength:
                        Name = MarkupUtilities.FormatEllipticalArcLength(
                            MarkupGroupModel.GraphicsModel,
                            LengthUnit, DisplayUnits,
                            anchorPoint,
                            _arcDimensionData.ArcLength * MarkupData.MarkupGeometryScale,
                            DecimalPlaces, _arcDimensionData.ShowCenterPointCoordinates);
                        break;
                    default:
                        Name = MarkupUtilities.FormatEllipticalArcAll(
                            MarkupGroupModel.GraphicsModel,
                            LengthUnit, DisplayUnits,
                            anchorPoint,
                            ellipticalArcData.RadiusX * MarkupData.MarkupGeometryScale,
                            ellipticalArcData.RadiusY * MarkupData.MarkupGeometryScale,
                            _arcDimensionData.ArcLength * MarkupData.MarkupGeometryScale,
                            DecimalPlaces, _arcDimensionData.ShowCenterPointCoordinates);
                        break;
                }
            }
        }

        /// <summary>
        /// Draws the markup geometry into a new MarkupGraphicsModel, adding the note text first.
        /// The sampled points decide the form: if the first and last samples coincide the shape is
        /// a full circle, drawn as a circle with diameter leaders; otherwise an arc with a leader
        /// to its middle is drawn. Items are added to markupGraphicsModel.Items in drawing order.
        /// </summary>
        protected override MarkupGraphicsModel CreateMarkupGraphicsModel(GraphicsView graphicsView)
        {
            var markupGraphicsModel = new MarkupGraphicsModel(MarkupIndex, graphicsView);

            CreateMarkupNoteText(markupGraphicsModel, graphicsView, null, true);

            var center = _arcDimensionData.Center.ToHpsPoint();
            var points = _arcDimensionData.Points.Select(i => i.ToHpsPoint()).ToArray();

            // full 360 degrees, Show radial dimension instead of arc dimension
            if (points[0].Equals(points[points.Length - 1]))
            {
                // point on diameter closest to selectionpoint
                var diameterPoint = OperatorUtilities.NearestPoint(points, _arcDimensionData.SelectionPoint.ToHpsPoint());

                // Reflection of diameterPoint through the center, 2c − p: center (0,0,0) and rim
                // point (3,0,0) give (−3,0,0), so the two leaders together span a diameter.
                var diameterPointOpposing = new Point(
                    center.x - (diameterPoint.x - center.x),
                    center.y - (diameterPoint.y - center.y),
                    center.z - (diameterPoint.z - center.z)
                );

                // The plane normal comes from three samples about a third of the way apart, at
                // indexes 0, n/3 and 2n/3 (0, 3 and 6 for nine samples); crossing the two chords
                // gives a vector perpendicular to the circle. With fewer than three distinct,
                // non-collinear samples the cross product is zero.
                var pt1 = points[0];
                var pt2 = points[points.Length / 3];
                var pt3 = points[2 * points.Length / 3];
                var a1 = pt2 - pt1;
                var a3 = pt3 - pt2;
                var a4 = a1.Cross(a3);
                var normal = a4.Normalize(false);

                var circleModel = new CircleModel(markupGraphicsModel.MarkupSegment);
                // An elliptical record only supplies RadiusX here, so a closed ellipse is drawn as
                // a circle of that radius.
                var radius = _arcDimensionData is CircularArcData circularArcData ? circularArcData.Radius : ((EllipticalArcData)_arcDimensionData).RadiusX;
                circleModel.DrawCircle(InsertPoint.ToHpsPoint(), center, (float)radius, normal);
                markupGraphicsModel.Items.Add(circleModel);

                // Arrowed leader from the insert point toward the rim point nearest the selection,
                // then translated by center minus insert point and locked on all three axes;
                // line2Model repeats this for the opposite rim point.
                var line1Model = new LeaderLineModel(graphicsView.GraphicsModel, markupGraphicsModel.MarkupSegment, LineColor, false, true, arrowColor: ArrowColor);
                line1Model.DrawLeader(InsertPoint.ToHpsPoint(), diameterPoint);
                line1Model.Translate(center - InsertPoint.ToHpsPoint());
                line1Model.LockX = true;
                line1Model.LockY = true;
                line1Model.LockZ = true;
                markupGraphicsModel.Items.Add(line1Model);

                var line2Model = new LeaderLineModel(graphicsView.GraphicsModel, markupGraphicsModel.MarkupSegment, LineColor, false, true, arrowColor: ArrowColor);
                line2Model.DrawLeader(InsertPoint.ToHpsPoint(), diameterPointOpposing);
                line2Model.Translate(center - InsertPoint.ToHpsPoint());
                line2Model.LockX = true;
                line2Model.LockY = true;
                line2Model.LockZ = true;
                markupGraphicsModel.Items.Add(line2Model);

                // vectorDelta runs from center to rim, so its length is the radius despite the
                // variable name. displayPoint lies a third of that length beyond the rim: center
                // at the origin and rim at (3,0,0) give (4,0,0).
                Vector vectorDelta = (diameterPoint - center);
                var diameter = vectorDelta.Length();
                Point displayPoint = diameterPoint + vectorDelta.Normalize(false) * (float)diameter / 3f;

                // Two plain leaders go to displayPoint: this one stays where it is drawn from the
                // insert point, while the next is translated by center minus insert point and
                // locked like the arrowed leaders.
                var lineModelDisplay = new LeaderLineModel(graphicsView.GraphicsModel, markupGraphicsModel.MarkupSegment, LineColor, false, false);
                lineModelDisplay.DrawLeader(InsertPoint.ToHpsPoint(), displayPoint);
                markupGraphicsModel.Items.Add(lineModelDisplay);

                var lineModel = new LeaderLineModel(graphicsView.GraphicsModel, markupGraphicsModel.MarkupSegment, LineColor, false, false);
                lineModel.DrawLeader(InsertPoint.ToHpsPoint(), displayPoint);
                lineModel.Translate(center - InsertPoint.ToHpsPoint());
                lineModel.LockX = true;
                lineModel.LockY = true;
                lineModel.LockZ = true;
                markupGraphicsModel.Items.Add(lineModel);
            }
            else
            {
                // With only the two end points, a middle point is made by rotating points[0] about
                // the axis v1×v2 through the center by half the angle between them. The resulting
                // three points make points[Length / 2] below the arc midpoint rather than the last
                // end point.
                if (points.Length == 2)
                {
                    var v1 = points[0] - center;
                    var v2 = points[1] - center;

                    var cross = v1.Cross(v2);

                    points = new[]
                    {
                        points[0], Math3DUtilities.RotateOffAxis(cross, center, (float)(Math3DUtilities.AngleBetweenVectors(v1, v2) / 2.0)).Transform(points[0]), points[1]
                    };
                }
                // For an odd count the middle sample lies exactly between the ends; for an even
                // count it is the later of the two central samples (index 2 of 4). displayPoint is
                // halfway from center to that sample: center at the origin and middle at (4,0,0)
                // give (2,0,0).
                var pointMiddle = points[points.Length / 2];
                Vector v = pointMiddle - center;
                var d = v.Length();
                Point displayPoint = center + v.Normalize(false) * ((float)d / 2f);

                // Arrowed leader from the insert point to the arc middle, translated by
                // displayPoint minus insert point and locked on all three axes.
                var lineModel = new LeaderLineModel(graphicsView.GraphicsModel, markupGraphicsModel.MarkupSegment, LineColor, false, true, arrowColor: ArrowColor);
                var insertPoint = InsertPoint.ToHpsPoint();
                lineModel.DrawLeader(insertPoint, pointMiddle);
                lineModel.Translate(displayPoint - insertPoint);
                lineModel.LockX = true;
                lineModel.LockY = true;
                lineModel.LockZ = true;
                markupGraphicsModel.Items.Add(lineModel);

                // The arc vertices and its center are expressed relative to the insert point
                // before DrawLine, whereas the leaders receive absolute points.
                var underline1 = new Point(points[0].x - insertPoint.x, points[0].y - insertPoint.y, points[0].z - insertPoint.z);
                var pointMiddleNew = new Point(pointMiddle.x - insertPoint.x, pointMiddle.y - insertPoint.y, pointMiddle.z - insertPoint.z);
                var underline2 = new Point(points[points.Length - 1].x - insertPoint.x, points[points.Length - 1].y - insertPoint.y, points[points.Length - 1].z - insertPoint.z);

                var arcModel = new ArcModel(markupGraphicsModel.MarkupSegment)
                {
                    ShowArc = _arcDimensionData.ShowArc
                };
                arcModel.DrawLine(underline1, pointMiddleNew, underline2, centerPoint: new Point(center - insertPoint), showCenterPoint: _arcDimensionData.ShowCenterPointCoordinates);
                markupGraphicsModel.Items.Add(arcModel);
                // Recorded so that later ShowArc changes reach this arc.
                _arcModels.Add(arcModel);

                // Plain, unlocked leader along the same insert-to-middle path as the arrowed one,
                // left untranslated.
                var line1Model = new LeaderLineModel(graphicsView.GraphicsModel, markupGraphicsModel.MarkupSegment, LineColor, false, false);
                line1Model.DrawLeader(insertPoint, pointMiddle);
                markupGraphicsModel.Items.Add(line1Model);
            }

            return markupGraphicsModel;
        }

        /// <summary>
        /// Accepts any MarkupType and hands the same data record to the base; the second
        /// constructor fixes the type to ArcDimension and is the one the factories call.
        /// </summary>
        public ArcDimensionModel(MarkupType markupType, GraphicsModel graphicsModel, ArcDimensionData arcDimensionData)
            : base(markupType, graphicsModel, arcDimensionData)
        {
            _arcDimensionData = arcDimensionData;
            _arcModels = new HashSet<ArcModel>();
        }

        public ArcDimensionModel(GraphicsModel graphicsModel, ArcDimensionData arcDimensionData)
            : this(MarkupType.ArcDimension, graphicsModel, arcDimensionData)
        {
        }
    }
}
