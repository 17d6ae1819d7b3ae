/*
 * Fixes the generic markup operator to the 2D canvas and view pair. 2D markup operators then share
 * all MarkupOperator behavior and only set the display name resource key.
 */
using Caliburn.Micro;
using HPS;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Operators.Markups
{
    /// <summary>
    /// Implements a 2D markup operator
    /// </summary>
    public class Markup2DOperator : MarkupOperator<Interactive2DCanvas, Interactive2DView>
    {
        #region Constructor
        /// <summary>
        /// Protected, so only derived operators can create it; markupSpace defaults to world
        /// coordinates and goes straight to the base constructor.
        /// </summary>
        protected Markup2DOperator(IEventAggregator events, Interactive2DCanvas interactive2DCanvas,
            Coordinate.Space markupSpace = Coordinate.Space.World)
            : base(events, interactive2DCanvas, markupSpace)
        {
            MeasurementDisplayNameResourceKey = "Markup2D";
        }
        #endregion Constructor
    }
}
