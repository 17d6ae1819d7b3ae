using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Views;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.UI.Graphics.Operators.Markups.Shapes
{
    /// <summary>
    /// A markup operator for drawing curve lines
    /// </summary>
    public class CurveLine2DOperator : Shape2DOperator
    {
        /// <summary>
        /// Creates a new instance of CurveLine2DOperator
        /// </summary>
        /// <param name="events">An IEventAggregator that is used to subscribe or publish for events.</param>
        /// <param name="interactive2DCanvas">The Interactive2DCanvas that has the graphics model and draws 2D markups in 2D space</param>
        public CurveLine2DOperator(IEventAggregator events, Interactive2DCanvas interactive2DCanvas)
            : base(events, interactive2DCanvas, ShapeType.Curve)
        {
            // A curve records clicks until the user finishes, with no limit on the point count.
            _sequenceOfScreenPointModel.Max = int.MaxValue; //Unlimited points
        }

        protected override MarkupModel CreateMarkup(in Point3D initialPoint)
        {
            // The curve model gets the initial point plus the recorded points, passed through
            // GetLinePoints with the same 3 as the polylines.
            return CurveLine2DModel.Create(InteractiveCanvas.Graphics2DModel, initialPoint, GetLinePoints(initialPoint, 3));
        }
    }
}
