/*
 * Measures a boundary area from a sequence of picked vertices on a 2D canvas only. The operator
 * supplies a vertex-sequence selection as its one item to pick, plus the measurement display name
 * key; all further behaviour comes from MarkupOperator.
 */
using Caliburn.Micro;
using HPS;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Utilities;
using SpinFire.LinearAlgebra.Extensions;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Models.Measurement;
using SpinFire.Visualize.Utilities;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Operators.Markups.Linear
{
    /// <summary>
    /// Bound to the concrete 2D canvas and view types, so it cannot be built for a 3D canvas.
    /// </summary>
    public class BoundaryAreaByVerticesOperator : MarkupOperator<Interactive2DCanvas, Interactive2DView>
    {
        private readonly SelectedSequenceOfVertexModel<Interactive2DCanvas, Interactive2DView> _selectedPoints;

        protected override SelectedItemModel<Interactive2DCanvas, Interactive2DView>[] GetSelectedItems()
            => new SelectedItemModel<Interactive2DCanvas, Interactive2DView>[]
            {
                _selectedPoints,
            };

        /// <summary>
        /// Works in world coordinates, and shares the base highlighting segment with the vertex
        /// selection, so picked points are drawn there.
        /// </summary>
        public BoundaryAreaByVerticesOperator(IEventAggregator events, Interactive2DCanvas interactive2DCanvas)
            : base(events, interactive2DCanvas, Coordinate.Space.World)
        {
            MeasurementDisplayNameResourceKey = nameof(MeasurementType.BoundaryAreaByVertices);

            this._selectedPoints = new SelectedSequenceOfVertexModel<Interactive2DCanvas, Interactive2DView>(
                interactive2DCanvas,
                HighlightingSegmentKey);
        }
    }
}
