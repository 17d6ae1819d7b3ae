using Caliburn.Micro;
using HPS;
using SpinFire.Graphics.Utilities;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Views;
using Point = HPS.Point;

namespace SpinFire.UI.Graphics.Operators.Markups
{
    /// <summary>
    /// Represent a base for operators that could place a markup into a 3D scene.
    /// </summary>
    public class PlaceMarkupOperator : MarkupOperator<Interactive3DCanvas, Interactive3DView>
    {
        #region Private Fields

        /// <summary>
        /// Model that is used as a selection in place markup operator.
        /// </summary>
        private readonly SelectedPointModel<Interactive3DCanvas, Interactive3DView> m_selectedPointModel;

        /// <summary>
        /// The current point where the markup will be placed.
        /// </summary>
        private Point m_selectionPoint;

        #endregion Private Fields

        #region Public Properties

        /// <summary>
        /// The current point where the markup will be placed.
        /// </summary>
        public Point SelectionPoint
        {
            get => m_selectionPoint;
            set => m_selectionPoint = value;
        }

        #endregion Public Properties

        #region Protected methods

        /// <inheritdoc/>
        protected override bool OnFinish()
        {
            // The markup is added to the view only when one was created and the view that was
            // active at creation has a user view item.
            if (MarkupCreated && _interactiveViewActivatedMeasurement.Graphics3DView.UserViewItemModel != null)
            {
                MarkupModel.AddMarkupToView(_interactiveViewActivatedMeasurement.Graphics3DView);
            }
            return true;
        }

        /// <inheritdoc/>
        protected override SelectedItemModel<Interactive3DCanvas, Interactive3DView>[] GetSelectedItems()
        {
            // The single selection point is the only item this operator exposes for highlighting.
            return new SelectedItemModel<Interactive3DCanvas, Interactive3DView>[] { m_selectedPointModel };
        }

        #endregion Protected methods

        #region Public Methods

        /// <summary>
        /// Creates the markup at the selection point.
        /// </summary>
        public virtual void CreateMarkup()
        {
            // Only one markup is created per operator; repeated calls do nothing once it exists.
            if (!MarkupCreated)
            {
                // The view is captured at creation so OnFinish adds the markup to that same view,
                // even if another view becomes selected later.
                _interactiveViewActivatedMeasurement = InteractiveCanvas.SelectedInteractive3DView;
                DrawMarkup(SelectionPoint);
            }
        }

        #endregion Public Methods

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PlaceMarkupOperator"/> class.
        /// </summary>
        /// <param name="events">An event aggregator used from the measurement view model.</param>
        /// <param name="interactive3DCanvas">An interactive 3D canvas used by the operator to display the feature markup.</param>
        protected PlaceMarkupOperator(IEventAggregator events, Interactive3DCanvas interactive3DCanvas)
            : base(events, interactive3DCanvas, HPS.Coordinate.Space.World)
        {
            MeasurementDisplayNameResourceKey = "PlaceMarkup";
            m_selectedPointModel = new SelectedPointModel<Interactive3DCanvas, Interactive3DView>(interactive3DCanvas, HighlightingSegmentKey);
            // The point model starts from the current selection point, which has not been assigned
            // by this point in construction.
            m_selectedPointModel.SetPoint(SelectionPoint);
        }

        #endregion Constructors
    }
}
