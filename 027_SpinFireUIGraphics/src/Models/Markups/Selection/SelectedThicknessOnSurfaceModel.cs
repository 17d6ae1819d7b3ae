/*
 * Measures wall thickness at a picked surface point. It casts a ray from that point against the
 * inverted surface normal through the bounding-box tree of the owning BRep solid.
 * SelectItemOnSurfaceModel computes Origin, IntersectionPoint and the thickness, moves the end
 * marker's subsegment to the hit point and draws a distance line between the two points. Highlight
 * shows or hides the markers and line, moves measurement highlighting from the previously found
 * opposite surface to the new one, and shows or hides the thickness popup. Highlight reads the
 * values SelectItemOnSurfaceModel stores, so the popup reflects the last successful computation.
 */
using HPS;
using SpinFire.Graphics.Extensions;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.AxisAlignedBoundingBoxTree;
using SpinFire.Graphics.Models.Markups.Graphics;
using static SpinFire.Graphics.Models.Views.Serialization.GeometryData;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;
using System;
using System.Windows.Media;

namespace SpinFire.UI.Graphics.Models.Markups.Selection
{
    /// <summary>
    /// Represent selected thickness on surface model
    /// </summary>
    public class SelectedThicknessOnSurfaceModel : SelectedItemOnSurfaceModel
    {
        /// <summary>
        /// Distance line model.
        /// </summary>
        private readonly DistanceLineModel _distanceLineModel;

        /// <summary>
        /// Graphic key for markers.
        /// </summary>
        private readonly SegmentKey _thicknessModelSegmentKey;

        /// <summary>
        /// The start vertex marker model.
        /// </summary>
        private readonly HighlightedVertexMarkerModel _startVertexMarkerModel;

        /// <summary>
        /// The end vertex marker model.
        /// </summary>
        private readonly HighlightedVertexMarkerModel _endVertexMarkerModel;

        /// <summary>
        /// Indicates is dispose.
        /// </summary>
        private bool _isDispose;

        /// <summary>
        /// Selected surface item.
        /// </summary>
        private ISurface _surfaceItemModel;

        /// <summary>
        /// Last thickness surface item.
        /// </summary>
        private ISurface _lastThicknessSurfaceItemModel;

        /// <summary>
        /// Thickness distance.
        /// </summary>
        private double? _thicknessDistance;

        /// <summary>
        /// Thickness origin.
        /// </summary>
        public Point? Origin { get; private set; }

        /// <summary>
        /// Thickness intersection.
        /// </summary>
        public Point? IntersectionPoint { get; private set; }

        /// <summary>
        /// Gets or sets the value indication for computing for all assembly items.
        /// </summary>
        public bool IncludeEnclosedAssemblyItems { get; set; }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            // Repeated Dispose calls return here, so the owned markers, line and segment are
            // released once.
            if (_isDispose)
            {
                return;
            }

            if (disposing)
            {
                // The markers, the thickness subsegment and the distance line are created by this
                // class and released only on the disposing path.
                _startVertexMarkerModel.Dispose();
                _endVertexMarkerModel.Dispose();
                _thicknessModelSegmentKey.Delete();
                _distanceLineModel.Dispose();
            }

            _isDispose = true;

            base.Dispose(disposing);
        }

        /// <inheritdoc />   
        public override bool Select(Interactive3DView interactive3DView, MouseStateData mouseStateData)
        {
            // The base result is forwarded unchanged.
            if (base.Select(interactive3DView, mouseStateData))
            {
                return true;
            }

            return false;
        }

        /// <inheritdoc />   
        protected override bool SelectItemOnSurfaceModel(Interactive3DView interactive3DView, SelectionItem selectionItem,
            ShellKey selectedShellKey, ISurface selectedSurfaceItemModel, Point selectionPoint, Vector normal)
        {
            // The ray is cast opposite to the surface normal, which points into the solid when the
            // normal faces outward.
            var invertedNormal = normal * (-1);
            // Only the first face key is passed to the intersection search below.
            selectionItem.ShowFaces(out var faceKeys);
            // The distance starts as null and stays null if the search finds no hit.
            var distance = default(double?);
            // This is reset so that an opposite surface from an earlier pick is not kept when this
            // search finds nothing.
            _surfaceItemModel = null;

            // find parent and get tree model
            var parent = (selectedSurfaceItemModel as SurfaceItemModel)?.GetParentByType(AssemblyItemModel.AssemblyItemType.BRepSolid);

            // try to get OnDemandSurface parent
            if (parent is null)
            {
                // Surfaces loaded on demand are a different type, so their BRep solid parent is
                // looked up the same way.
                parent = (selectedSurfaceItemModel as OnDemandSurfaceItemModel)?.GetParentByType(AssemblyItemModel.AssemblyItemType.BRepSolid);
                if (parent is null)
                {
                    // Without an owning BRep solid there is no tree to search, so no thickness is
                    // measured.
                    return false;
                }
            }

            // IncludeEnclosedAssemblyItems is passed through so the tree can also cover enclosed
            // assembly items.
            var tree = parent.GetAxisAlignedBoundingBoxTreeModel(interactive3DView.Graphics3DView, IncludeEnclosedAssemblyItems);

            // set accurate epsilon
            double epsilon = interactive3DView.Graphics3DView?.GeometryData?.Type == GeometryDataType.Double
               ? 1.0 / Math.Pow(10, InteractiveCanvas.Graphics3DModel.DecimalPlaces + 1)
               : 0.000000001;

            // With double geometry and DecimalPlaces 3, epsilon is 1/10^4 = 0.0001; other geometry
            // types use 1e-9. The search fills distance and _surfaceItemModel by reference.
            tree.FindIntersection(selectedSurfaceItemModel, faceKeys[0], selectionPoint, ref invertedNormal,
                ref distance, ref _surfaceItemModel, epsilon);

            if (distance.HasValue)
            {
                // Example: a selection point of (0,0,0), an inverted normal of (0,0,-1) and d =
                // 2.5 give an intersection at (0,0,-2.5).
                var d = (float)distance.Value;
                var thicknessIntersectionPoint = selectionPoint + invertedNormal * d;

                // Both points must project onto their BRep surfaces, the second onto the opposite
                // surface the search found, or the raw ray values are used.
                if (GetProjectedOnBRepPoint(selectionPoint, selectedSurfaceItemModel, interactive3DView.Graphics3DView,
                        out Point origin) && GetProjectedOnBRepPoint(thicknessIntersectionPoint, _surfaceItemModel,
                        interactive3DView.Graphics3DView, out Point intersection))
                {
                    Origin = origin;
                    IntersectionPoint = intersection;
                    // The thickness is recomputed from the projected points, so it can differ from
                    // the ray distance d.
                    _thicknessDistance = (origin - intersection).Length();
                }
                else
                {
                    // Fallback: the raw ray start, hit point and distance are used.
                    Origin = selectionPoint;
                    IntersectionPoint = selectionPoint + invertedNormal * d;
                    _thicknessDistance = d;
                }

                // The end marker's subsegment is translated to the intersection, which places that
                // marker at the hit point.
                _thicknessModelSegmentKey.SetModellingMatrix(MatrixKit.GetDefault().Translate(IntersectionPoint.Value.x,
                    IntersectionPoint.Value.y, IntersectionPoint.Value.z));

                // A zero distance is not drawn; it falls through to the reset below, and the
                // method returns false.
                if (_thicknessDistance.HasValue && _thicknessDistance.Value > 0 && Origin.HasValue)
                {
                    _distanceLineModel.DrawLine(Origin.Value, IntersectionPoint.Value);
                    return true;
                }
            }

            // Every failed path clears all three values, so Highlight shows no popup for a stale
            // measurement.
            _thicknessDistance = null;
            Origin = null;
            IntersectionPoint = null;

            return false;
        }

        /// <inheritdoc />
        protected override void Highlight(bool value)
        {
            // Base highlighting runs first; the thickness visuals then follow the same on or off
            // value.
            base.Highlight(value);

            _startVertexMarkerModel.IsVisible = value;
            _endVertexMarkerModel.IsVisible = value;
            _distanceLineModel.IsVisible = value;

            if (value)
            {
                // Surface highlighting changes only when the opposite surface differs from the one
                // highlighted last time.
                if (_surfaceItemModel != _lastThicknessSurfaceItemModel)
                {
                    // The previous opposite surface is not unhighlighted when it is the surface
                    // currently highlighted by the base class, so that surface keeps its
                    // highlight.
                    if (_lastThicknessSurfaceItemModel != null && _lastThicknessSurfaceItemModel != _highlightedSurfaceItemModel)
                    {
                        _lastThicknessSurfaceItemModel.SetHighlightForMeasurementStyle(false);
                    }
                    if (_surfaceItemModel != null)
                    {
                        _surfaceItemModel.SetHighlightForMeasurementStyle(true);
                        _lastThicknessSurfaceItemModel = _surfaceItemModel;
                    }
                    else
                    {
                        _lastThicknessSurfaceItemModel = null;
                    }
                }
                if (Origin.HasValue && _thicknessDistance.HasValue)
                {
                    // The popup is placed at the origin and shows the thickness as a float.
                    InteractiveCanvas.Graphics3DModel.ShowSurfaceThicknessAndCoordinatesPopup(Origin.Value, (float)_thicknessDistance.Value);
                }
            }
            else
            {
                // Turning off clears the opposite surface's highlight and the tracking field, so
                // the next Highlight(true) applies it again.
                if (_lastThicknessSurfaceItemModel != null)
                {
                    _lastThicknessSurfaceItemModel.SetHighlightForMeasurementStyle(false);
                    _lastThicknessSurfaceItemModel = null;
                }
                InteractiveCanvas.Graphics3DModel.HideMeasurementPopup();
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectedThicknessOnSurfaceModel"/> class.
        /// </summary>
        /// <param name="interactive3DCanvas"></param>
        /// <param name="highlightingSegmentKey"></param>
        public SelectedThicknessOnSurfaceModel(Interactive3DCanvas interactive3DCanvas, SegmentKey highlightingSegmentKey)
            : base(interactive3DCanvas, highlightingSegmentKey, true, false)
        {
            // The distance line is drawn in opaque yellow inside the markers segment.
            _distanceLineModel = new DistanceLineModel(interactive3DCanvas.Graphics3DModel, MarkersSegmentKey, Color.FromArgb(255, 255, 255, 0),
                Color.FromArgb(255, 255, 255, 0), false);
            // The line stays hidden until Highlight(true) makes it visible.
            _distanceLineModel.IsVisible = false;

            // The start marker lives in the base class's highlighted-item segment, while the end
            // marker gets its own subsegment, which SelectItemOnSurfaceModel moves to the
            // intersection point.
            _startVertexMarkerModel = new HighlightedVertexMarkerModel(_highlightedItemSegmentKey);
            _thicknessModelSegmentKey = MarkersSegmentKey.Subsegment();
            _thicknessModelSegmentKey.GetVisibilityControl().SetEverything(false);
            _endVertexMarkerModel = new HighlightedVertexMarkerModel(_thicknessModelSegmentKey);
        }
    }
}
