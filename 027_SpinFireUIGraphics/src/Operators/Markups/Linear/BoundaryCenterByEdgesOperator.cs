/*
 * Places a boundary-center markup at the centroid of the points visited along a chain of picked
 * edges. The constructor sets up an edge-sequence selection that can reach into assemblies and
 * sub-assemblies and draws preview and reverse-path lines. CreateMarkup then reads the first edge
 * for the scale and builds the model from the visited points and their centroid.
 */
using Caliburn.Micro;
using HPS;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Utilities;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Models.Measurement;
using SpinFire.Visualize.Utilities;
using SpinFire.UI.Graphics.Views;
using System.Linq;

namespace SpinFire.UI.Graphics.Operators.Markups.Linear
{
    public class BoundaryCenterByEdgesOperator<TInteractiveCanvas, TInteractiveView> : MarkupOperator<TInteractiveCanvas, TInteractiveView>
        where TInteractiveCanvas : InteractiveCanvas
        where TInteractiveView : InteractiveView
    {
        private readonly SelectedSequenceOfEdgeModel<TInteractiveCanvas, TInteractiveView> _selectedEdgesModel;

        protected override SelectedItemModel<TInteractiveCanvas, TInteractiveView>[] GetSelectedItems() => new SelectedItemModel<TInteractiveCanvas, TInteractiveView>[]
        {
            _selectedEdgesModel,
        };

        /// <summary>
        /// Returns null when no geometry view data exists for the first picked edge; otherwise it
        /// always builds a model, whatever the document type.
        /// </summary>
        protected override MarkupModel? CreateMarkup(in Point3D initialPoint)
        {
            if (!OperatorUtilities.GetSelectionGeometryViewData(
                    _selectedEdgesModel.SelectedEdgeModels[0].SelectedKey,
                    InteractiveCanvas.GraphicsModel.Type,
                    out OperatorUtilities.SelectedGeometryViewData geometryData))
            {
                return null;
            }

            // The visited points are passed in full for drawing the boundary, and their centroid
            // is the marked center. For example, a square with corners (0,0), (4,0), (4,4) and
            // (0,4) gives the centroid (2,2).
            return BoundaryCenterByEdgesModel.Create(
                InteractiveCanvas.GraphicsModel,
                _selectedEdgesModel.VisitedPoints.ToPoint3Ds().ToList(),
                _selectedEdgesModel.VisitedPoints.Centroid().ToPoint3D(),
                initialPoint,
                geometryData.Scale);
        }

        public BoundaryCenterByEdgesOperator(IEventAggregator events, TInteractiveCanvas interactiveCanvas)
            : base(events, interactiveCanvas, Coordinate.Space.World)
        {
            MeasurementDisplayNameResourceKey = nameof(MeasurementType.BoundaryCenterByEdges);

            // Unlike the area operator, this selection may cross assembly and sub-assembly
            // boundaries, and it shows preview lines and the reverse path while picking.
            this._selectedEdgesModel = new SelectedSequenceOfEdgeModel<TInteractiveCanvas, TInteractiveView>(
                interactiveCanvas,
                HighlightingSegmentKey,
                inAssemblies: true,
                inSubAssemblies: true,
                drawReversePath: true,
                drawPreviewLines: true);

            // Double-click does not finish this operator.
            _finishOnDoubleClick = false;
        }
    }
}
