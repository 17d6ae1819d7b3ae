/*
 * Draws a straight line from two points on a 2D canvas, using the polyline shape operator with its
 * screen-point sequence capped at two.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Canvases;

namespace SpinFire.UI.Graphics.Operators.Markups.Shapes
{
    public class TwoPointsLine2DOperator : Shape2DOperator
    {
        protected override MarkupModel CreateMarkup(in Point3D initialPoint)
        {
            // The line model receives initialPoint and the two line points that GetLinePoints
            // derives from it.
            return TwoPointsLine2DModel.Create(InteractiveCanvas.Graphics2DModel, initialPoint, GetLinePoints(in initialPoint, 2));
        }
        
        public TwoPointsLine2DOperator(IEventAggregator events, Interactive2DCanvas interactive2DCanvas) 
            : base(events, interactive2DCanvas, Shape2DOperator.ShapeType.Polyline)
        {
            _sequenceOfScreenPointModel.Max = 2;
        }
    }
}
