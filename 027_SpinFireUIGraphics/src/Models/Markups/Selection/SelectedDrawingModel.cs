/*
 * Tracks a drawing item on a 2D canvas for measurement and manages its highlight. The current item
 * is held in DrawingItemModel, which is assigned through its setter. SetItem runs a pick but
 * discards its result, so it does not change that property itself. EnableHighlighting gates all
 * highlighting. EnableHighlightingOnSelect keeps an item that is selected for measurement lit when
 * an unhighlight is requested. Turning either flag off clears both the highlight and the
 * measurement selection of the current item. View setup pushes face visibility and forced face
 * selectability, and restore pops them in reverse order.
 */
using SpinFire.Graphics.Models.Drawing;
using SpinFire.Graphics.Utilities;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;
using HPS;

namespace SpinFire.UI.Graphics.Models.Markups.Selection
{
    public class SelectedDrawingModel : SelectedSingleItemModel<Interactive2DCanvas, Interactive2DView>
    {
        #region Fields

        private bool _enableHighlightingOnSelect;
        private bool _enableHighlighting;
        private bool _disposed = false;

        /// <summary>
        /// Assigned from outside; Highlight, ResetGraphicItems and both flag setters act on
        /// whatever item is stored here and skip everything when it is null.
        /// </summary>
        private DrawingItemModel _drawingItemModel;

        #endregion

        #region Public

        public DrawingItemModel DrawingItemModel 
        { 
            get => _drawingItemModel; 
            set => _drawingItemModel = value;
        }
        #endregion

        #region Interface implementation

        /// <summary>
        /// Determines if this selected drawing object must be highlighted upon selection
        /// </summary>
        public bool EnableHighlightingOnSelect
        {
            get => _enableHighlightingOnSelect;
            set
            {
                // The equality check means setting the same value again does nothing, including no
                // unhighlighting.
                if (_enableHighlightingOnSelect != value)
                {
                    _enableHighlightingOnSelect = value;

                    // Unhighlight last item if we disable highlighting
                    if (!_enableHighlightingOnSelect && _enableHighlighting && DrawingItemModel != null)
                    {
                        DrawingItemModel.SetHighlightForMeasurementStyle(false);
                        DrawingItemModel.IsSelectedForMeasurement = false;
                    }
                }
            }
        }

        /// <summary>
        /// Determines if hovering over the selectable items must highlight it or not
        /// </summary>
        public bool EnableHighlighting
        {
            get => _enableHighlighting;
            set
            {
                if (_enableHighlighting != value)
                {
                    _enableHighlighting = value;

                    // Unhighlight last item if we disable highlighting
                    if (!_enableHighlighting && DrawingItemModel != null)
                    {
                        DrawingItemModel.SetHighlightForMeasurementStyle(false);
                        DrawingItemModel.IsSelectedForMeasurement = false;
                    }
                }
            }
        }
        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (_disposed == true)
                return;
            // Dispose reuses ResetGraphicItems so a disposed model leaves no item highlighted or
            // selected for measurement.
            if (disposing)
                ResetGraphicItems();
            _disposed = true;
            base.Dispose(disposing);
        }
        #endregion

        #region ResetGraphicItems

        public override void ResetGraphicItems()
        {
            // The measurement flag is cleared first so that the guard in Highlight(false) no
            // longer treats the item as selected and lets the unhighlight through.
            if (DrawingItemModel != null)
                DrawingItemModel.IsSelectedForMeasurement = false;
            if (EnableHighlighting && EnableHighlightingOnSelect)
                Highlight(false);
        }
        #endregion

        #region SelectedItemModel<Interactive2DCanvas, Interactive2DView> overrides

        /// <summary>
        /// Perform selection operation
        /// </summary>
        /// <param name="interactive2DView">Canvas view</param>
        /// <param name="mouseStateData">Mouse state with the point on canvas in screen coordinates</param>
        public override void SetItem(Interactive2DView interactive2DView, MouseStateData mouseStateData)
        {
            // Releases the previous selection item before the new pick.
            DisposeSelectionItem();
            OperatorUtilities.SelectDrawingItem(InteractiveCanvas.Graphics2DModel, interactive2DView.Graphics2DView, mouseStateData.WindowPoint, out _);
        }

        protected override void Highlight(bool enable)
        {
            if (EnableHighlighting && DrawingItemModel != null)
            {
                // The non-short-circuit | evaluates every operand. For example, with OnSelect
                // enabled, enable false and the item selected for measurement, all three are
                // false, so the item stays lit. With enable true, it is always lit. With OnSelect
                // off, unhighlighting always proceeds.
                if (!EnableHighlightingOnSelect | enable | (!DrawingItemModel.IsSelectedForMeasurement))
                    DrawingItemModel.SetHighlightForMeasurementStyle(enable);
            }
        }

        /// <summary>
        /// Defines setup of the view settings for the operation processing
        /// </summary>
        /// <param name="interactive2DView">Canvas view</param>
        public override void SetupGraphicsViewSettings(Interactive2DView interactive2DView)
        {
            base.SetupGraphicsViewSettings(interactive2DView);
            // Faces are made visible and force-selectable so drawing items can be picked;
            // RestoreGraphicsViewSettings pops both pushes.
            interactive2DView.Graphics2DView.PushVisibility(new VisibilityKit().SetFaces(true));
            interactive2DView.Graphics2DView.PushSelectabilitySafe(SpinFire.Graphics.GraphicsView.DisabledSelectability.SetFaces(HPS.Selectability.Value.ForcedOn));
            interactive2DView.Graphics2DView.Update();
        }

        /// <summary>
        /// Restores view's settings
        /// </summary>
        /// <param name="interactive2DView">Canvas view</param>
        public override void RestoreGraphicsViewSettings(Interactive2DView interactive2DView)
        {
            // Pops in the reverse order of the pushes in SetupGraphicsViewSettings.
            interactive2DView.Graphics2DView.PopVisibility();
            interactive2DView.Graphics2DView.PopSelectabilitySafe();
            interactive2DView.Graphics2DView.Update();
            
            base.RestoreGraphicsViewSettings(interactive2DView);
        }
        #endregion

        /// <summary>
        /// SelectedDrawingModel object constructor
        /// </summary>
        /// <param name="interactive2DCanvas">Interactive 2D canvas</param>
        /// <param name="highlightingSegmentKey">Unique help segment key.</param>
        public SelectedDrawingModel(Interactive2DCanvas interactive2DCanvas, SegmentKey highlightingSegmentKey) : base(interactive2DCanvas, highlightingSegmentKey)
        {
            // by default enable/set highlightning.
            _enableHighlightingOnSelect = true;
            // Both flags start on, so hover highlighting works without any setup.
            _enableHighlighting = true;
        }
    }
}
