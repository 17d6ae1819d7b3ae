using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Views;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.UI.Graphics.Operators.Markups.Shapes
{
    /// <summary>
    /// A markup operator for drawing curvy text bubble
    /// </summary>
    public class CloudCallout2DOperator : Shape2DOperator
    {
        /// <summary>
        /// Creates a new instance of CloudCallout2DOperator
        /// </summary>
        /// <param name="events">An IEventAggregator that is used to subscribe or publish for events.</param>
        /// <param name="interactive2DCanvas">The Interactive2DCanvas that has the graphics model and draws 2D markups in 2D space</param>
        public CloudCallout2DOperator(IEventAggregator events, Interactive2DCanvas interactive2DCanvas)
            : base(events, interactive2DCanvas, ShapeType.CloudCallout)
        {
            // A cloud callout is set by two points, giving a position, width and height; any
            // further clicks are not recorded.
            _sequenceOfScreenPointModel.Max = 2;
        }

        protected override MarkupModel CreateMarkup(in Point3D initialPoint)
        {
            // Turns the two recorded points into a position with width and height for the callout
            // box.
            GetShapeData(initialPoint, out var position, out var width, out var height);
            return CloudCallout2DModel.Create(InteractiveCanvas.Graphics2DModel, position, width, height);
        }
    }
}
