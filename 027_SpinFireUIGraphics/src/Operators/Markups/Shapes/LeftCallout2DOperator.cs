using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Views;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.UI.Graphics.Operators.Markups.Shapes
{
    /// <summary>
    /// A markup operator for drawing text bubble pointing left
    /// </summary>
    public class LeftCallout2DOperator : Shape2DOperator
    {
        /// <summary>
        /// Creates a new instance of LeftCallout2DOperator
        /// </summary>
        /// <param name="events">An IEventAggregator that is used to subscribe or publish for events.</param>
        /// <param name="interactive2DCanvas">The Interactive2DCanvas that has the graphics model and draws 2D markups in 2D space</param>
        public LeftCallout2DOperator(IEventAggregator events, Interactive2DCanvas interactive2DCanvas)
            : base(events, interactive2DCanvas, ShapeType.LeftCallout)
        {
            // Two corner points bound the callout box; its left pointer comes from the shape
            // model, not from extra clicks.
            _sequenceOfScreenPointModel.Max = 2; //Only 2 points will be recorded
        }

        protected override MarkupModel CreateMarkup(in Point3D initialPoint)
        {
            // Derives the callout's position, width and height from the two recorded points.
            GetShapeData(initialPoint, out var position, out var width, out var height);
            return LeftCallout2DModel.Create(InteractiveCanvas.Graphics2DModel, position, width, height);
        }
    }
}
