using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Views;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.UI.Graphics.Operators.Markups.Shapes
{
    /// <summary>
    /// A markup operator for drawing polylines
    /// </summary>
    public class Polyline2DOperator : Shape2DOperator
    {
        /// <summary>
        /// Creates a new instance of Polyline2DOperator
        /// </summary>
        /// <param name="events">An IEventAggregator that is used to subscribe or publish for events.</param>
        /// <param name="interactive2DCanvas">The Interactive2DCanvas that has the graphics model and draws 2D markups in 2D space</param>
        public Polyline2DOperator(IEventAggregator events, Interactive2DCanvas interactive2DCanvas)
            : base(events, interactive2DCanvas, ShapeType.Polyline)
        {
            // An open polyline takes any number of vertices, ending when the user finishes.
            _sequenceOfScreenPointModel.Max = int.MaxValue; //Unlimited points
        }

        protected override MarkupModel CreateMarkup(in Point3D initialPoint)
        {
            // The polyline model gets the initial point and the collected vertices via
            // GetLinePoints.
            return Polyline2DModel.Create(InteractiveCanvas.Graphics2DModel, initialPoint, GetLinePoints(initialPoint, 3));
        }
    }
}
