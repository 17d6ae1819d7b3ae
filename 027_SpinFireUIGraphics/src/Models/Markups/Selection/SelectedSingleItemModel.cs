using HPS;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Models.Markups.Selection
{
    /// <summary>
    /// Represent current selected single item model markup model.
    /// </summary>
    /// <typeparam name="TInteractiveCanvas"></typeparam>
    /// <typeparam name="TInteractiveView"></typeparam>
    public class SelectedSingleItemModel<TInteractiveCanvas, TInteractiveView> : SelectedItemModel<TInteractiveCanvas, TInteractiveView>
        where TInteractiveCanvas : InteractiveCanvas
        where TInteractiveView : InteractiveView
    {
        /// <summary>
        /// Is dispose
        /// </summary>
        private bool _isDispose;

        /// <summary>
        /// Selection item.
        /// </summary>
        protected SelectionItem _selectionItem;

        /// <summary>
        /// Markers segment key.
        /// </summary>
        private readonly SegmentKey _markersSegmentKey;

        /// <summary>
        /// Markers segment key.
        /// </summary>
        protected SegmentKey MarkersSegmentKey
        {
            // Null when the model was built without a highlighting segment key, so callers must
            // check before using it.
            get { return _markersSegmentKey; }
        }

        /// <summary>
        /// Gets the value indicating is item selected.
        /// </summary>
        public bool IsItemSelected
        {
            // True only between a successful pick and the next DisposeSelectionItem, since a
            // failed pick leaves the field null.
            get { return _selectionItem != null; }
        }

        /// <summary>
        /// Dispose selection item.
        /// </summary>
        protected void DisposeSelectionItem()
        {
            if (_selectionItem != null)
            {
                // Clearing the field after disposing keeps a second call, and IsItemSelected, from
                // touching a disposed item.
                _selectionItem.Dispose();
                _selectionItem = null;
            }
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            // Guards against running the cleanup twice, because the markers segment would
            // otherwise be deleted again.
            if (_isDispose)
            {
                return;
            }

            if (disposing)
            {
                if (MarkersSegmentKey != null)
                {
                    // The segment is deleted from the scene before its key is disposed, because
                    // the key is no longer usable once disposed.
                    MarkersSegmentKey.Delete();
                    MarkersSegmentKey.Dispose();
                }

                DisposeSelectionItem();
            }

            _isDispose = true;

            // The base class runs after this class has released its own graphics, even when
            // disposing is false.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectedSingleItemModel{TInteractiveCanvas,TInteractiveView}"/> class.
        /// </summary>
        /// <param name="interactiveCanvas"></param>
        /// <param name="highlightingSegmentKey"></param>
        protected SelectedSingleItemModel(TInteractiveCanvas interactiveCanvas, SegmentKey highlightingSegmentKey = null)
            : base(interactiveCanvas)
        {
            // Show markers.
            if (highlightingSegmentKey != null)
            {
                // Markers live in a child of the highlighting segment, so deleting this child
                // removes them without touching the parent.
                _markersSegmentKey = highlightingSegmentKey.Subsegment();
            }
        }
    }
}
