/*
 * Builds a 3D widget for moving and rotating a set of assembly items with handles. The constructor
 * merges the items' bounding boxes in the frame of a coordinate system and draws a wireframe box
 * around them. It adds three axis lines, twelve rotate grips at the edge midpoints and six move
 * grips at the face centres. During a drag, each mouse move asks the active grip for an
 * incremental matrix and applies that matrix to the widget and to every item. When the drag ends,
 * the finished transform is published to the items and to the widget itself. Grips and axis lines
 * are hidden while dragging and shown again afterwards.
 */
using Caliburn.Micro;
using HPS;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Markups;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Widgets.Grips;
using SpinFire.UI.Graphics.Properties;
using SpinFire.UI.Graphics.Views;
using System.Collections.Generic;
using SpinFire.Common.Properties;
using SpinFire.Graphics.Utilities;
using SpinFire.UI.Graphics.Messages;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using CoordinateSystemModel = SpinFire.Graphics.Models.Markups.CoordinateSystemModel;

namespace SpinFire.UI.Graphics.Models.Widgets.Transformations
{
    public class TransformByHandles3DModel : TransformByHandlesModel<Interactive3DCanvas, Interactive3DView>, ITransformable
    {
        /// <summary>
        /// Holds the three axis lines. It stays null when the constructor returns early on an
        /// invalid bounding box, which is why HideGrips and ShowGrips use null-conditional calls.
        /// </summary>
        public SegmentKey AxisSegmentKey { get; }

        private readonly List<AssemblyItemModel> _assemblyItemModels;

        /// <summary>
        /// The axes are relative to this CS
        /// </summary>
        private CoordinateSystemModel _relativeTo;

        private TransformModel _currentTransform;

        protected override void HideGrips()
        {
            base.HideGrips();
            // The axis lines are hidden together with the base class's markers, so only the box
            // stays visible while dragging.
            AxisSegmentKey?.GetVisibilityControl().SetLines(false);
        }

        protected override void ShowGrips()
        {
            base.ShowGrips();
            // Unsetting, rather than setting true, lets the axis lines inherit the root segment's
            // line visibility, which the Visible property controls.
            AxisSegmentKey?.GetVisibilityControl().UnsetLines();
        }

        protected override void EnableTransformByHandles()
        {
            _interactiveCanvas.SelectedInteractive3DView.EnableTransformByHandles();
        }

        public override bool StartDragging(Point startPoint, MarkerKey selectedMarker)
        {
            // The base call clears the hover state, finds the grip whose marker was picked, stores
            // it in _activeGrip and sets IsDragging.
            var isDragging = base.StartDragging(startPoint, selectedMarker);
            
            if (isDragging)
            {
                // The grip receives the start point before the grips are hidden.
                _activeGrip.StartDragging(startPoint, _interactiveCanvas.SelectedInteractive3DView);
                HideGrips();
            }

            // The section cut graphics are refreshed whether or not a drag actually began.
            if (_interactiveCanvas.Graphics3DModel.SectionCutModel.IsEnabled)
            {
                _interactiveCanvas.Graphics3DModel.SectionCutModel.UpdateSectionCutGraphics();
            }

            return isDragging;
        }

        public override bool OnMouseMove(Interactive3DView interactive3DView, MouseStateData mouseStateData)
        {
            // Starts as identity; the active grip writes the incremental transform for this one
            // move into it.
            var matrixKit = MatrixKit.GetDefault();
            var currentPoint = interactive3DView.Graphics3DView.ConvertWindowPointToCoordinateSpace(new WindowPoint(mouseStateData.WindowPoint), Coordinate.Space.World);

            // When the grip reports an invalid location, the matrix is discarded and nothing
            // moves.
            var validLocation = _activeGrip.OnMouseMove(currentPoint, ref matrixKit);
            
            if (validLocation)
            {
                ApplyTransform(matrixKit);
                // The same incremental matrix goes to the widget and to every item, so they stay
                // aligned; successive moves accumulate.
                _assemblyItemModels.ForEach(item => item.ApplyTransform(matrixKit));
            }

            return validLocation;
        }

        public override void DoneDragging()
        {
            // The grip writes the full transform of the drag into _currentTransform through the
            // ref, and returns false when there is nothing to publish.
            if (_activeGrip.DoneDragging(ref _currentTransform))
            {
                // The widget adds itself to the list so the message treats it as one more
                // transformable item.
                var items = _assemblyItemModels.ConvertAll(m => (ITransformable)m);
                items.Add(this);

                _interactiveCanvas.Events.PublishOnUIThread(new TransformItemsMessage(items, _currentTransform));

                if (_interactiveCanvas.Graphics3DModel.SectionCutModel.IsEnabled)
                {
                    _interactiveCanvas.Graphics3DModel.SectionCutModel.UpdateSectionCutGraphics();
                }
            }

            // The base call clears _activeGrip, so it must come after the grip's DoneDragging.
            // ShowGrips then restores what StartDragging hid.
            base.DoneDragging();
            ShowGrips();
        }

        /// <summary>
        /// Accumulates the incremental matrix into _matrixKit and pushes the result onto the root
        /// segment. Each grip also receives the same increment. This does nothing if the
        /// constructor exited before creating the segment.
        /// </summary>
        public void ApplyTransform(MatrixKit matrixKit, bool isPreviewTransform = false)
        {
            if (SegmentKey != null)
            {
                _matrixKit = _matrixKit.Multiply(matrixKit);
                SegmentKey.SetModellingMatrix(_matrixKit);
                _grips.ForEach(g => g.ApplyTransform(matrixKit));
            }
        }

        public void CopyAndTransform(MatrixKit[] matrixKits, bool isPreviewTransform = false) { }

        public void ApplyTemporaryCopy(MatrixKit matrixKit) { }

        public void RemoveTemporaryCopy() { }

        public void UndoCopy() { }

        /// <summary>
        /// Creates transformation grips for the given list of items in the selected graphics3d view
        /// </summary>
        /// <param name="includePickedPoint">True iff the bounding box and RCM grip should be centered at the most recently picked point.</param>
        public TransformByHandles3DModel(List<AssemblyItemModel> assemblyItemModels, Interactive3DCanvas interactive3DCanvas, CoordinateSystemModel relativeTo, bool includePickedPoint = false) : base(interactive3DCanvas)
        {
            _interactiveCanvas = interactive3DCanvas;

            this._assemblyItemModels = assemblyItemModels;

            if (includePickedPoint)
            {
                // The origin is moved before the modelling matrix is read below, so the box is
                // centred on the picked point.
                relativeTo.ChangeOriginAfterSelectedPoint();
            }

            this._relativeTo = relativeTo;

            // The widget segment starts with the coordinate system's matrix, so every point
            // computed below is in that system's local frame; CreateRootSegmentKey copies it onto
            // the segment.
            _matrixKit = new MatrixKit(relativeTo.GetModellingMatrixElements());

            this._currentTransform = new TransformModel(_interactiveCanvas.Graphics3DModel);

            var view = _interactiveCanvas.Graphics3DModel.SelectedGraphics3DView;

            // Starts from an initialized box and grows it with each item's box measured in the
            // relativeTo frame. Items that return null are skipped.
            var aabb = BoundingBoxUtilities.InitializeAxisAlignedBoundingBox();
            foreach(var item in assemblyItemModels)
            {
                var localAabb = item.GetAxisAlignedBoundingBox(out _, view, relativeTo, includeMarkups: false);
                if (localAabb != null)
                {
                    BoundingBoxUtilities.AccumulateAxisAlignedBoundingBox(localAabb, ref aabb);
                }
            }

            // If no item yields a box, no segment, axis lines or grips are created and the widget
            // draws nothing.
            if (!BoundingBoxUtilities.IsValid(aabb))
            {
                return;
            }

            // Scale is the box diagonal and offset is a fraction of it. With corners (0,0,0) and
            // (3,4,0), scale is 5 and offset is 0.5. Scale is also handed to the move grips.
            var scale = (float)(aabb[1] - aabb[0]).Length();
            var offset = OffsetScaleFactor * scale;
            BoundingBoxUtilities.Enlarge(offset, ref aabb);

            Point midpoint = Point.Midpoint(aabb[0], aabb[1]);
            // Gives the eight corners. The box lines below join corners whose indices differ in
            // exactly one bit, for example 0-1, 0-2 and 0-4.
            BoundingBoxUtilities.GetAxisAlignedBoundingBox(aabb, out var axisBox);

            // Convert System Drawing color to RGBA color for HOOPS
            RGBAColor boxRgbaColor = ColorUtilities.RGBAColorFromColor(Viewer3DSettings.Default.MarkupLineColor);
            RGBAColor axisRgbaColor = ColorUtilities.RGBAColorFromColor(Viewer3DSettings.Default.MarkupArrowColor);

            // Finds the corner farthest from the local origin, the picked point, and mirrors it
            // through that origin. A farthest corner of (3,1,2) gives a vector of (-3,-1,-2),
            // doubled to (-6,-2,-4). The box then spans (3,1,2) to (-3,-1,-2), with its midpoint
            // at (0,0,0).
            if (includePickedPoint)
            {
                Point relativeBoxPoint = Point.Zero();
                double maxDistance = 0.0;
                Vector offsetVector = default;
                Point farthestPoint = default;
                foreach (var box in axisBox)
                {
                    Vector vec = new Vector(relativeBoxPoint.x - box.x, relativeBoxPoint.y - box.y, relativeBoxPoint.z - box.z);

                    if (vec.Length() > maxDistance)
                    {
                        maxDistance = vec.Length();
                        offsetVector = vec;
                        farthestPoint = box;
                    }
                }

                offsetVector *= 2;

                var axisBoxPoints = BoundingBoxUtilities.InitializeAxisAlignedBoundingBox();
                axisBoxPoints[0] = farthestPoint;
                axisBoxPoints[1] = farthestPoint + offsetVector;
                BoundingBoxUtilities.GetAxisAlignedBoundingBox(axisBoxPoints, out axisBox);

                midpoint = Point.Midpoint(axisBoxPoints[0], axisBoxPoints[1]);
            }

            // The root segment is created only after the validity check, and it takes the current
            // _matrixKit.
            CreateRootSegmentKey();

            SegmentKey boxSegment = SegmentKey.Subsegment();

            // The line colour is set on the root, so the box inherits it; the axis segment
            // overrides it below.
            this.SegmentKey.GetMaterialMappingControl().SetLineColor(boxRgbaColor);


            boxSegment.InsertLine(axisBox[0], axisBox[1]);
            boxSegment.InsertLine(axisBox[0], axisBox[4]);
            boxSegment.InsertLine(axisBox[4], axisBox[5]);
            boxSegment.InsertLine(axisBox[1], axisBox[5]);

            boxSegment.InsertLine(axisBox[2], axisBox[3]);
            boxSegment.InsertLine(axisBox[2], axisBox[6]);
            boxSegment.InsertLine(axisBox[6], axisBox[7]);
            boxSegment.InsertLine(axisBox[3], axisBox[7]);

            boxSegment.InsertLine(axisBox[0], axisBox[2]);
            boxSegment.InsertLine(axisBox[1], axisBox[3]);
            boxSegment.InsertLine(axisBox[5], axisBox[7]);
            boxSegment.InsertLine(axisBox[4], axisBox[6]);


            // Entries 0 to 11 are edge midpoints, used by the rotate grips. Entries 12 to 17 are
            // face centres, where each index pair differs in two bits. The pairs 12/17, 13/16 and
            // 14/15 lie on opposite faces.
            Point[] points = new Point[]
            {
                Point.Midpoint(axisBox[0], axisBox[1]), // 0
                Point.Midpoint(axisBox[0], axisBox[4]), // 1
                Point.Midpoint(axisBox[4], axisBox[5]), // 2
                Point.Midpoint(axisBox[1], axisBox[5]), // 3
                Point.Midpoint(axisBox[2], axisBox[3]), // 4
                Point.Midpoint(axisBox[2], axisBox[6]), // 5
                Point.Midpoint(axisBox[6], axisBox[7]), // 6
                Point.Midpoint(axisBox[3], axisBox[7]), // 7
                Point.Midpoint(axisBox[0], axisBox[2]), // 8
                Point.Midpoint(axisBox[1], axisBox[3]), // 9
                Point.Midpoint(axisBox[5], axisBox[7]), // 10
                Point.Midpoint(axisBox[4], axisBox[6]), // 11
                Point.Midpoint(axisBox[0], axisBox[3]), // 12 => xaxismarkup
                Point.Midpoint(axisBox[0], axisBox[5]), // 13 => yaxismarkup
                Point.Midpoint(axisBox[0], axisBox[6]), // 14 => zaxismarkup
                Point.Midpoint(axisBox[1], axisBox[7]), // 15
                Point.Midpoint(axisBox[2], axisBox[7]), // 16
                Point.Midpoint(axisBox[4], axisBox[7])  // 17
            };

            // Only the face centres are pushed outward from the box midpoint by offset, so the
            // move grips and the axis-line ends sit outside the box.
            for (int i = 12; i < points.Length; i++)
            {
                var vec = points[i] - midpoint;
                var normalized = vec.Normalize(false, 1e-20f);
                points[i] += offset * normalized;
            }

            AxisSegmentKey = SegmentKey.Subsegment();
            this.AxisSegmentKey.GetMaterialMappingControl().SetLineColor(axisRgbaColor);
            var xaxismarkup = AxisSegmentKey.Subsegment();
            var yaxismarkup = AxisSegmentKey.Subsegment();
            var zaxismarkup = AxisSegmentKey.Subsegment();

            // Each axis line joins the two pushed-out centres of a pair of opposite faces.
            xaxismarkup.InsertLine(points[12], points[17]);
            yaxismarkup.InsertLine(points[13], points[16]);
            zaxismarkup.InsertLine(points[14], points[15]);


            // All grips share one subsegment. Each rotate grip gets an edge midpoint, two
            // direction vectors, the box midpoint and the axis-line segment whose axis matches its
            // first vector. The grips are added in point order 0 to 11.
            var rcmGripSegmentKey = SegmentKey.Subsegment();
            RGBAColor gripRotColor = SpinFire.Graphics.Utilities.ColorUtilities.RGBA.Red;
            this._grips.Add(new GripRotateModel(rcmGripSegmentKey, points[0],
                gripRotColor, Vector.ZAxis(), -1.0f * Vector.YAxis(),
                midpoint, zaxismarkup, gripRotColor, _relativeTo));

            this._grips.Add(new GripRotateModel(rcmGripSegmentKey, points[1],
                gripRotColor, Vector.XAxis(), -1.0f * Vector.ZAxis(),
                midpoint, xaxismarkup, gripRotColor, _relativeTo));

            this._grips.Add(new GripRotateModel(rcmGripSegmentKey, points[2],
                gripRotColor, Vector.ZAxis(), Vector.XAxis(),
                midpoint, zaxismarkup, gripRotColor, _relativeTo));

            this._grips.Add(new GripRotateModel(rcmGripSegmentKey, points[3],
                gripRotColor, Vector.XAxis(), -1.0f * Vector.YAxis(),
                midpoint, xaxismarkup, gripRotColor, _relativeTo));

            this._grips.Add(new GripRotateModel(rcmGripSegmentKey, points[4],
                gripRotColor, Vector.ZAxis(), -1.0f * Vector.XAxis(),
                midpoint, zaxismarkup, gripRotColor, _relativeTo));

            this._grips.Add(new GripRotateModel(rcmGripSegmentKey, points[5],
                gripRotColor, Vector.XAxis(), Vector.YAxis(),
                midpoint, xaxismarkup, gripRotColor, _relativeTo));

            this._grips.Add(new GripRotateModel(rcmGripSegmentKey, points[6],
                gripRotColor, Vector.ZAxis(), Vector.YAxis(),
                midpoint, zaxismarkup, gripRotColor, _relativeTo));

            this._grips.Add(new GripRotateModel(rcmGripSegmentKey, points[7],
                gripRotColor, Vector.XAxis(), Vector.ZAxis(),
                midpoint, xaxismarkup, gripRotColor, _relativeTo));

            this._grips.Add(new GripRotateModel(rcmGripSegmentKey, points[8],
                gripRotColor, Vector.YAxis(), -1.0f * Vector.XAxis(),
                midpoint, yaxismarkup, gripRotColor, _relativeTo));

            this._grips.Add(new GripRotateModel(rcmGripSegmentKey, points[9],
                gripRotColor, Vector.YAxis(), Vector.ZAxis(),
                midpoint, yaxismarkup, gripRotColor, _relativeTo));

            this._grips.Add(new GripRotateModel(rcmGripSegmentKey, points[10],
                gripRotColor, Vector.YAxis(), Vector.XAxis(),
                midpoint, yaxismarkup, gripRotColor, _relativeTo));

            this._grips.Add(new GripRotateModel(rcmGripSegmentKey, points[11],
                gripRotColor, Vector.YAxis(), -1.0f * Vector.ZAxis(),
                midpoint, yaxismarkup, gripRotColor, _relativeTo));

            var moveGripColor = SpinFire.Graphics.Utilities.ColorUtilities.RGBA.Gray;
            // The two move grips on each pair of opposite faces get opposite directions along the
            // same axis.
            this._grips.Add(new GripMoveModel(rcmGripSegmentKey, points[12], moveGripColor, Vector.XAxis() * -1.0f, scale, _relativeTo));
            this._grips.Add(new GripMoveModel(rcmGripSegmentKey, points[13], moveGripColor, Vector.YAxis() * -1.0f, scale, _relativeTo));
            this._grips.Add(new GripMoveModel(rcmGripSegmentKey, points[14], moveGripColor, Vector.ZAxis() * -1.0f, scale, _relativeTo));
            this._grips.Add(new GripMoveModel(rcmGripSegmentKey, points[15], moveGripColor, Vector.ZAxis(), scale, _relativeTo));
            this._grips.Add(new GripMoveModel(rcmGripSegmentKey, points[16], moveGripColor, Vector.YAxis(), scale, _relativeTo));
            this._grips.Add(new GripMoveModel(rcmGripSegmentKey, points[17], moveGripColor, Vector.XAxis(), scale, _relativeTo));

            DepthRangeUtilities.SetZDepth(rcmGripSegmentKey, 0.0032f);

            // The widget is built from the selected view's bounding boxes but is included into
            // every graphics view's segment.
            foreach (var view3D in interactive3DCanvas.Graphics3DModel.GraphicsViews)
            {
                view3D.SegmentKey.IncludeSegment(SegmentKey);
            }
        }
    }
}
