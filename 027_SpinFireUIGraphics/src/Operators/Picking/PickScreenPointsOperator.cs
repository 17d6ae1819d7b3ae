/*
 * Picks world points from clicks on the screen, collecting them in a SelectedPolylineModel that
 * GetSelectedItems returns as the only selection item. Max is stored on that model, while Min is
 * kept here and checked only in OnFinish. OnFinish passes the points and the selected 3D view to
 * the target, and it tells the event handler only when the target accepts them. The operator owns
 * the polyline model and a line model, and it disposes both once.
 */
using Caliburn.Micro;
using HPS;
using SpinFire.Common;
using SpinFire.Graphics.Interfaces;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Models.Widgets;
using SpinFire.UI.Graphics.Views;
using SpinFire.Visualize.Utilities;
using SpinFire.UI.Graphics.Operators.Markups;

namespace SpinFire.UI.Graphics.Operators.Picking
{
    /// <summary>
    /// Implements an operator for picking 3D points with screen coordinates
    /// </summary>
    /// <seealso cref="GraphicsViewMarkupOperator"/>
    public class PickScreenPointsOperator : PickOperator<IPickScreenPointsTarget>
    {
        #region Member Variables        
        // The model used to select the points
        private readonly SelectedPolylineModel<Interactive3DCanvas, Interactive3DView> _selectedPolylineModel;
        /// <summary>
        /// Created in the constructor with the markup line color and a 2-pixel weight, and disposed
        /// together with the operator.
        /// </summary>
        private readonly UniversalLineModel _universalLineModel;
        /// <summary>
        /// Guards Dispose so that the owned models are disposed at most once.
        /// </summary>
        private bool _isDisposed;

        /// <summary>
        /// Zero unless it is set, so by default OnFinish accepts any number of points, including
        /// none.
        /// </summary>
        private uint _min;
        #endregion Member Variables     

        #region Public Properties
        /// <summary>
        /// The minimum number of screen points to select
        /// </summary>
        public uint Min
        {
            get { return _min; }
            set { _min = value; }
        }

        /// <summary>
        /// The maximum number of screen points to select
        /// </summary>
        public uint Max
        {
            // Unlike Min, Max is held by the selection model and not by this operator.
            get { return _selectedPolylineModel.Max; }
            set { _selectedPolylineModel.Max = value; }
        }
        #endregion Public Properties

        #region Public Methods

        protected override SelectedItemModel<Interactive3DCanvas, Interactive3DView>[] GetSelectedItems()
        {
            return new SelectedItemModel<Interactive3DCanvas, Interactive3DView>[] { _selectedPolylineModel };
        }

        /// <summary>
        /// Runs the base mouse-move handling and then returns true, whatever the base returned.
        /// </summary>
        public override bool OnMouseMove(GraphicsViewMarkupOperator<Interactive3DCanvas, Interactive3DView> graphicsViewMarkupOperator, MouseState mouseState)
        {
            base.OnMouseMove(graphicsViewMarkupOperator, mouseState);
            return true;
        }

        protected override bool OnFinish()
        {
            // Example: with Min set to 2, three selected points reach the target, while one point
            // skips it; the operator finishes in both cases.
            if (Target != null && _selectedPolylineModel.SelectedWorldPoints.Count >= Min)
            {
                // The points go over as an array; the event handler is told only when the target
                // returns true.
                if (Target.OnPickScreenPoints(_selectedPolylineModel.SelectedWorldPoints.ToArray(),InteractiveCanvas.Graphics3DModel.SelectedGraphics3DView))
                {
                    // Null-conditional because the handler may never have been set, and the base
                    // Deactivate clears it.
                    OperatorEventHandler?.OnPick();
                }  
            }

            // Returns true whether or not the target was called.
            return true;
        }

        protected override void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }

            // The owned models are disposed only when disposing is true; the flag is set in either
            // case, before the base class does its own disposal.
            if (disposing)
            {
                _universalLineModel.Dispose();
                _selectedPolylineModel.Dispose();
            }

            _isDisposed = true;

            base.Dispose(disposing);
        }
        #endregion Public Methods

        #region Constructor
        public PickScreenPointsOperator(IEventAggregator events, Interactive3DCanvas interactive3DCanvas)
            : base(events, interactive3DCanvas)
        {
            MeasurementDisplayNameResourceKey = "PickScreenPoints";

            _selectedPolylineModel = new SelectedPolylineModel<Interactive3DCanvas, Interactive3DView>(
                interactive3DCanvas, HighlightingSegmentKey);
            // Converts the canvas markup line color into the RGBA color that the line model takes.
            var markupLineColor = SpinFire.Graphics.Utilities.ColorUtilities.RGBAColorFromColor(interactive3DCanvas.Graphics3DModel.MarkupLineColor);
            _universalLineModel = new UniversalLineModel(HighlightingSegmentKey);
            _universalLineModel.SetLineColor(markupLineColor);
            _universalLineModel.SetWeight(2f, Line.SizeUnits.Pixels);

            // Shows a crosshair cursor while this operator picks points.
            CursorModel = new CrosshairCursorModel(events, interactive3DCanvas);
        }
        #endregion Constructor
    }
}
