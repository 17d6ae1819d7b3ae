/*
 * Builds a boundary-area markup from a chain of picked edges, on either a 2D or a 3D canvas. The
 * constructor sets up a sequence-of-edges selection, and GetSelectedItems hands it to the base
 * operator as the only item to pick. When the markup is made, CreateMarkup branches on the
 * document type. A 2D document takes the area from the convex hull of the visited points. A 3D
 * document fits a plane through those points, checked against shells built by
 * GetShapesVisualization from the assembly items under the picked edges.
 */
using System.Collections.Generic;
using System.Linq;
using HPS;
using SpinFire.Graphics;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Models.Options;
using SpinFire.Graphics.Utilities;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Models.Measurement;
using SpinFire.Visualize.Utilities;
using SpinFire.UI.Graphics.Views;
using Caliburn.Micro;
using SpinFire.UI.Graphics.Operators.Markups.Linear.Options;

namespace SpinFire.UI.Graphics.Operators.Markups.Linear
{
    /// <summary>
    /// Generic over canvas and view so one operator serves 2D and 3D canvases; the document type is
    /// only checked at run time, in CreateMarkup and the constructor.
    /// </summary>
    public class BoundaryAreaByEdgesOperator<TInteractiveCanvas, TInteractiveView> : MarkupOperator<TInteractiveCanvas, TInteractiveView>
        where TInteractiveCanvas : InteractiveCanvas
        where TInteractiveView : InteractiveView
    {
        /// <summary>
        /// The single selection model for this operator; its VisitedPoints and SelectedEdgeModels
        /// feed CreateMarkup.
        /// </summary>
        private readonly SelectedSequenceOfEdgeModel<TInteractiveCanvas, TInteractiveView> _selectedEdgesModel;

        /// <summary>
        /// Gathers the shells of the parts the picked edges belong to, as the reference shapes for
        /// plane fitting in the 3D branch of CreateMarkup.
        /// </summary>
        private ShapeVisualization GetShapesVisualization(Graphics3DModel graphics3DModel)
        {
            // Collect all the selected assembly items.
            HashSet<AssemblyItemModel> newAssemblyItems = new HashSet<AssemblyItemModel>();

            // Reads the edges through the base SelectedItem cast to the edge-sequence type, so
            // this is only valid while that item is the edge-sequence selection.
            foreach (SelectedEdgeModel<TInteractiveCanvas, TInteractiveView> selectedEdgeModel in ((SelectedSequenceOfEdgeModel<TInteractiveCanvas, TInteractiveView>)SelectedItem).SelectedEdgeModels)
            {
                // Resolves each edge in surface selection mode; edges that resolve to no assembly
                // item are skipped. The HashSet keeps an item once even if several edges lie on
                // it.
                AssemblyItemModel? assemblyItem = OperatorUtilities.GetAssemblyItem(
                    selectedEdgeModel.SelectedKey,
                    selectedEdgeModel.SelectedComponent,
                    selectedEdgeModel.SelectedKeyPath,
                    graphics3DModel,
                    SelectionModeOptionModel.SelectionMode.Surface);

                if (assemblyItem != null)
                {
                    newAssemblyItems.Add(assemblyItem);
                }
            }

            // Each distinct item becomes one child ShapeVisualization, and the children are
            // wrapped in a single composite visualization.
            return new ShapeVisualization(newAssemblyItems
                .Select(a =>
                {
                    // The shell comes back as a flat coordinate array plus an index array that
                    // refers into it, and the two are converted together so the indices stay
                    // valid.
                    a.CreateAggregateShell(out Point[] shellCoordinates, out int[] shellIndices, false);
                    return new ShapeVisualization(shellCoordinates.ToPoint3Ds(), shellIndices);
                })
                .ToList());
        }

        protected override SelectedItemModel<TInteractiveCanvas, TInteractiveView>[] GetSelectedItems() => new SelectedItemModel<TInteractiveCanvas, TInteractiveView>[]
        {
            _selectedEdgesModel,
        };

        /// <summary>
        /// Returns null when there is no geometry view data for the first picked edge, when the
        /// hull or plane fit fails, or when the document is neither 2D nor 3D.
        /// </summary>
        protected override MarkupModel? CreateMarkup(in Point3D initialPoint)
        {
            // Only the first edge's key is read, for the scale that sizes the markup, so at least
            // one edge must be selected before this runs.
            if (!OperatorUtilities.GetSelectionGeometryViewData(
                    _selectedEdgesModel.SelectedEdgeModels[0].SelectedKey,
                    InteractiveCanvas.GraphicsModel.Type,
                    out OperatorUtilities.SelectedGeometryViewData geometryData))
            {
                return null;
            }

            List<Point> points = _selectedEdgesModel.VisitedPoints;

            // In 2D the area is that of the convex hull of the visited points, not of the traced
            // polygon itself.
            if (InteractiveCanvas.GraphicsModel.Type == DocumentType.Document2D)
            {
                if (CGAlgorithms.ComputeConvexHull(points.Select(c => c.ToPoint2D()), out ConvexHull2D convexHull))
                {
                    // The hull origin is lifted to z = 0: an origin of (2, 3) becomes (2, 3, 0),
                    // as are the hull vertices passed below.
                    Point2D origin = convexHull.Origin();

                    return BoundaryAreaByEdgesModel.Create(
                        InteractiveCanvas.GraphicsModel,
                        points.ToPoint3Ds().ToList(),
                        new Point3D(origin.X, origin.Y, 0.0),
                        (float)convexHull.Area(),
                        initialPoint,
                        convexHull.Select(c => new Point3D(c.X, c.Y, 0.0)).ToArray(),
                        convexHull.Clockwise(),
                        geometryData.Scale);
                }

                return null;
            }

            // In 3D the points are fitted to a plane, with the shells of the touched parts as the
            // profile; area, origin and drawn shape all come from the fit.
            if (InteractiveCanvas.GraphicsModel.Type == DocumentType.Document3D)
            {
                Graphics3DModel graphics3DModel = InteractiveCanvas.GraphicsModel as Graphics3DModel;
                List<Point3D> pointsToFit = points.ToPoint3Ds().ToList();
                if (FittingPlaneInOutOfProfilePointsFinder.TryExecute(
                        pointsToFit,
                        new[] { GetShapesVisualization(graphics3DModel) },
                        null,
                        out double area, out Point3D origin, out ShapeVisualization shapeVisualization))
                {
                    return BoundaryAreaByEdgesModel.Create(
                        InteractiveCanvas.GraphicsModel,
                        pointsToFit,
                        origin,
                        area,
                        initialPoint,
                        shapeVisualization.Points,
                        shapeVisualization.PointIndices,
                        geometryData.Scale);
                }

                return null;
            }

            return null;
        }

        public BoundaryAreaByEdgesOperator(IEventAggregator events, TInteractiveCanvas interactiveCanvas)
            : base(events, interactiveCanvas, Coordinate.Space.World)
        {
            MeasurementDisplayNameResourceKey = nameof(MeasurementType.BoundaryAreaByEdges);

            // Auto-complete of the edge sequence is on only for 2D documents; both modes select
            // neighbouring edges and close the loop automatically.
            bool drawProjectionLine = interactiveCanvas.GraphicsModel.Type == DocumentType.Document2D;

            this._selectedEdgesModel = new SelectedSequenceOfEdgeModel<TInteractiveCanvas, TInteractiveView>(
                interactiveCanvas,
                HighlightingSegmentKey,
                isSelectAsNeighborEdge: true,
                isAutoClose: true,
                isAutoComplete: drawProjectionLine);

            // Double-click is turned off as a way of finishing this operator.
            _finishOnDoubleClick = false;
        }
    }
}
