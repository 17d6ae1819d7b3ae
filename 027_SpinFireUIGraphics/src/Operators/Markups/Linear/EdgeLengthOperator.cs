/*
 * Measures the length of one picked edge, on either a 2D or a 3D canvas. An edge selection model
 * finds the edge and calls back into this operator through IMarkupPreview, so a live popup can
 * show while the user hovers. When a pick is made, CreateMarkup uses the static
 * CreateLengthDimensionModel, which returns a straight-length model for a straight edge and a
 * general edge-length model for any other edge. _length caches the preview value so the popup can
 * be shown again without measuring again.
 */
using Caliburn.Micro;
using HPS;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.LinearAlgebra.Extensions;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Models.Measurement;
using SpinFire.Visualize.Utilities;
using SpinFire.UI.Graphics.Views;
using System;
using System.Collections.Generic;

namespace SpinFire.UI.Graphics.Operators.Markups.Linear
{
    public class EdgeLengthOperator<TInteractiveCanvas, TInteractiveView> : MarkupOperator<TInteractiveCanvas, TInteractiveView>, IMarkupPreview
        where TInteractiveCanvas : InteractiveCanvas
        where TInteractiveView : InteractiveView
    {
        /// <summary>
        /// Despite its name, this holds the edge selection and is the operator's only selected
        /// item.
        /// </summary>
        private readonly SelectedEdgeModel<TInteractiveCanvas, TInteractiveView> _selectedSurfaceModel;
        /// <summary>
        /// Last length measured by ShowPreview, kept unscaled; it is reused while update is false.
        /// </summary>
        private double _length;

        protected override SelectedItemModel<TInteractiveCanvas, TInteractiveView>[] GetSelectedItems() => new SelectedItemModel<TInteractiveCanvas, TInteractiveView>[]
        {
            _selectedSurfaceModel,
        };

        protected override MarkupModel? CreateMarkup(in Point3D initialPoint)
        {
            if (!OperatorUtilities.GetSelectionGeometryViewData(
                    _selectedSurfaceModel.SelectedKey,
                    InteractiveCanvas.GraphicsModel.Type,
                    out OperatorUtilities.SelectedGeometryViewData selectionGeometryViewData))
            {
                return null;
            }

            return CreateLengthDimensionModel(
                InteractiveCanvas,
                initialPoint,
                _selectedSurfaceModel,
                selectionGeometryViewData.Scale);
        }

        /// <summary>
        /// Public and static so other code can build a length model from any edge selection.
        /// </summary>
        public static LengthDimensionModel CreateLengthDimensionModel(
            TInteractiveCanvas interactiveCanvas,
            in Point3D initialPoint,
            SelectedEdgeModel<TInteractiveCanvas, TInteractiveView> selectedEdgeModel,
            double geometryScale = 1)
        {
            // The boolean says whether the edge points fit a surface; it is only passed on for
            // curved edges.
            bool pointsFitToASurface = selectedEdgeModel.GetEdgePoints(out Point[] edgePoints);
            Point3D[] points = edgePoints.ToPoint3Ds();

            // For edge points that test as parallel lines, only the first and last points are kept
            // and the result is a straight-length model.
            if (points.LinesAreParallel())
            {
                return StraightEdgeLengthModel.Create(
                    interactiveCanvas.GraphicsModel,
                    points[0],
                    points[points.Length - 1],
                    initialPoint,
                    geometryScale);
            }

            return EdgeLengthModel.Create(
                interactiveCanvas.GraphicsModel,
                points,
                pointsFitToASurface,
                selectedEdgeModel.SelectedComponent,
                initialPoint,
                selectedEdgeModel.SelectionPoint.ToPoint3D(),
                geometryScale);
        }

        /// <summary>
        /// Reads the highlighted (hovered) edge key for the scale, so it describes what is under
        /// the cursor rather than a finished pick. It returns without a popup when no geometry data
        /// is found.
        /// </summary>
        protected void ShowPreview(bool update)
        {
            if (!OperatorUtilities.GetSelectionGeometryViewData(
                    _selectedSurfaceModel.HighlightedKey2D,
                    InteractiveCanvas.GraphicsModel.Type,
                    out OperatorUtilities.SelectedGeometryViewData selectionGeometryViewData))
            {
                return;
            }

            bool pointsFitToASurface = _selectedSurfaceModel.GetEdgePoints(out Point[] edgePoints);

            Point3D[] points = edgePoints.ToPoint3Ds();

            // Unlike CreateLengthDimensionModel, this also treats edges whose points fit a surface
            // as a plain path, shown as a direct distance.
            if (pointsFitToASurface || points.LinesAreParallel())
            {
                if (update)
                {
                    _length = points.PathLength();
                }

                // The popup shows the cached length times the geometry scale; for example, a
                // cached length of 12.5 at scale 2 shows 25.
                InteractiveCanvas.GraphicsModel.ShowDistancePopup(_length * selectionGeometryViewData.Scale, DistanceType.Direct);
                return;
            }

            if (update)
            {
                // Other curved edges are measured from the selected component instead, and then
                // shown in a length popup rather than a distance popup.
                _length = Math3DUtilities.CalculateEdgeLengthFromComponent(_selectedSurfaceModel.SelectedComponent, edgePoints, false, out _);
            }

            InteractiveCanvas.GraphicsModel.ShowLengthPopup(_length * selectionGeometryViewData.Scale);
        }

        protected void HidePreview()
        {
            InteractiveCanvas.GraphicsModel.HideMeasurementPopup();
        }

        /// <summary>
        /// Explicit implementations forward the interface calls to the protected methods, so
        /// subclasses can call or wrap them directly.
        /// </summary>
        void IMarkupPreview.ShowPreview(bool update) => ShowPreview(update);
        void IMarkupPreview.HidePreview() => HidePreview();

        protected override Dictionary<SelectedItemModel<TInteractiveCanvas, TInteractiveView>, string> GetInformationMessageKeysBySelectedItemModel() => new Dictionary
            <
                SelectedItemModel<TInteractiveCanvas, TInteractiveView>,
                string
            >
            {
                [_selectedSurfaceModel] = nameof(Resources.UIStrings.PickEdgeToMeasureItsLength),
            };

        public EdgeLengthOperator(IEventAggregator events, TInteractiveCanvas interactiveCanvas)
            : base(events, interactiveCanvas, Coordinate.Space.World)
        {
            MeasurementDisplayNameResourceKey = nameof(MeasurementType.EdgeLength);

            // Surface highlighting stays on, and the pick is limited to the top level, excluding
            // assemblies and sub-assemblies. Setting MarkupPreview to this lets the selection call
            // ShowPreview and HidePreview.
            this._selectedSurfaceModel = new SelectedEdgeModel<TInteractiveCanvas, TInteractiveView>(
                interactiveCanvas,
                HighlightingSegmentKey,
                disableSurfaceHighlight: false,
                inAssemblies: false,
                inSubAssemblies: false)
            {
                MarkupPreview = this,
            };
        }
    }
}
