/*
 * Rounded-rectangle markup operator: the base class builds a rounded-rectangle selection model
 * that records two screen points, and once picking ends the shape's position, width and height are
 * derived from those points and the initial point and turned into a rounded-rectangle markup in
 * the canvas's 2D graphics model.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Views;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.UI.Graphics.Operators.Markups.Shapes
{
    /// <summary>
    /// A markup operator for drawing rounded rectangles
    /// </summary>
    public class RoundedRectangle2DOperator : Shape2DOperator
    {
        public RoundedRectangle2DOperator(IEventAggregator events, Interactive2DCanvas interactive2DCanvas)
            : base(events, interactive2DCanvas, ShapeType.RoundedRectangle)
        {
            // Runs after the base constructor, so it changes the model that base already created
            // for ShapeType.RoundedRectangle.
            _sequenceOfScreenPointModel.Max = 2; //Only 2 points will be recorded
        }

        protected override MarkupModel CreateMarkup(in Point3D initialPoint)
        {
            // GetShapeData turns the recorded points plus the initial point into the box the model
            // is built from.
            GetShapeData(initialPoint, out var position, out var width, out var height);
            return RoundedRectangle2DModel.Create(InteractiveCanvas.Graphics2DModel, position, width, height);
        }
    }
}
