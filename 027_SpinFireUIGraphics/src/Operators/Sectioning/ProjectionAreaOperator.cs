/*
 * Places a projection-area markup on the 3D canvas, adding nothing to the markup placement
 * operator except the "ProjectionArea" display key.
 */
using Caliburn.Micro;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Operators.Markups;

namespace SpinFire.UI.Graphics.Operators.Sectioning
{
    public class ProjectionAreaOperator : PlaceMarkupOperator
    {
        public ProjectionAreaOperator(IEventAggregator events, Interactive3DCanvas interactive3DCanvas)
            : base(events, interactive3DCanvas)
        {
            MeasurementDisplayNameResourceKey = "ProjectionArea";
        }
    }
}
