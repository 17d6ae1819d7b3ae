using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Views;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.UI.Graphics.Operators.Markups.Shapes
{
    /// <summary>
    /// A markup operator for drawing closed polylines
    /// </summary>
    public class ClosedPolyline2DOperator : Shape2DOperator
    {
        /// <summary>
        /// Creates a new instance of ClosedPolyline2DOperator
        /// </summary>
        /// <param name="events">An IEventAggregator that is used to subscribe or publish for events.</param>
        /// <param name="interactive2DCanvas">The Interactive2DCanvas that has the graphics model and draws 2D markups in 2D space</param>
        public ClosedPolyline2DOperator(IEventAggregator events, Interactive2DCanvas interactive2DCanvas)
            : base(events, interactive2DCanvas, ShapeType.ClosedPolyline)
        {
        }

        /// <summary>
        /// The 3 passed to GetLinePoints is the same as in the other line-based shape operators.
        /// </summary>
        protected override MarkupModel CreateMarkup(in Point3D initialPoint)
        {
            // The closed polyline passes both the start point and the line points; closure comes
            // from the SelectedPolylineModel set up with the closed flag.
            return ClosedPolyline2DModel.Create(InteractiveCanvas.Graphics2DModel, initialPoint, GetLinePoints(initialPoint, 3));
        }
    }
}
