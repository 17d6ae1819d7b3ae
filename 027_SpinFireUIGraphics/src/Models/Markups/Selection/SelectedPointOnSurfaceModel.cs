/*
 * Marks a point picked on a 3D surface with two vertex markers, both placed in the
 * highlighted-item segment. One marker is visible while the point is highlighted and the other
 * while it is selected. When the coordinates popup option is on, highlighting with a known
 * selection point shows that point's coordinates in the canvas's 3D model popup. Unhighlighting,
 * or highlighting with no selection point, hides the measurement popup. Both markers are created
 * in the constructor and disposed once, together with the model.
 */
using HPS;
using SpinFire.Graphics;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.UI.Graphics.Canvases;

namespace SpinFire.UI.Graphics.Models.Markups.Selection
{
    public class SelectedPointOnSurfaceModel : SelectedItemOnSurfaceModel
    {
        private readonly HighlightedVertexMarkerModel _highlightedVertexMarkerModel;
        private readonly SelectedVertexMarkerModel _selectedVertexMarkerModel;
        private readonly bool _showCoordinatesPopupWindow;

        private bool _isDisposed;

        /// <summary>
        ///     Highlights this item.
        /// </summary>
        /// <param name="value">if <c>true</c> - highlight, unhighlight otherwise.</param>
        protected override void Highlight(bool value)
        {
            base.Highlight(value);

            _highlightedVertexMarkerModel.IsVisible = value;

            // The popup is touched only when the constructor enabled it. A null SelectionPoint
            // goes to the hide branch, so the cast to Point below is reached only with a value.
            if(_showCoordinatesPopupWindow)
            {
                if (value && SelectionPoint != null)
                {
                    this.InteractiveCanvas.Graphics3DModel.ShowCoordinatePopup((Point)SelectionPoint, null);
                }
                else
                {
                    this.InteractiveCanvas.Graphics3DModel.HideMeasurementPopup();
                }
            }
        }

        /// <summary>
        ///     Selects this model item.
        /// </summary>
        /// <param name="value">if <c>true</c> - select, unselect otherwise.</param>
        protected override void Select(bool value)
        {
            base.Select(value);

            _selectedVertexMarkerModel.IsVisible = value;
        }

        /// <summary>
        /// Only the selected marker is hidden here. The highlighted marker keeps its visibility
        /// until the next Highlight call changes it.
        /// </summary>
        public override void ResetGraphicItems()
        {
            _selectedVertexMarkerModel.IsVisible = false;
        }

        /// <summary>
        /// The _isDisposed flag turns repeated calls into no-ops. The markers are disposed only
        /// when disposing is true, and the base class is disposed after them in either case.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    _highlightedVertexMarkerModel.Dispose();
                    _selectedVertexMarkerModel.Dispose();
                }
                _isDisposed = true;

                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// The markers are built after the base constructor has run because they attach to
        /// _highlightedItemSegmentKey, which is inherited rather than declared here. The popup
        /// option defaults to off.
        /// </summary>
        public SelectedPointOnSurfaceModel(Interactive3DCanvas interactive3DCanvas, SegmentKey highlightingSegmentKey, bool showCoordinatesPopupWindow = false) : base(interactive3DCanvas, highlightingSegmentKey, true, false)
        {
            _showCoordinatesPopupWindow = showCoordinatesPopupWindow;
            _highlightedVertexMarkerModel = new HighlightedVertexMarkerModel(_highlightedItemSegmentKey);
            _selectedVertexMarkerModel = new SelectedVertexMarkerModel(_highlightedItemSegmentKey);
        }
    }
}
