/*
 * Groups the graphic items of one markup under a single segment, applies each operation to every
 * item in the Items list, and attaches the segment to a view. The second constructor creates a
 * fresh root segment tagged with the markup signature. AddToView then places that segment at the
 * insertion point and includes it under the overlay, when one was given, or else under the view's
 * markups segment. KeyPath rebuilds the route from the markup segment up through that include,
 * overlay and view, skipping links that are not set. Dispose tears down the items first, then the
 * segment.
 */
namespace SpinFire.Graphics.Models.Markups.Graphics
{
    using System.Collections.Generic;


    public class MarkupGraphicsModel
    {
        private int _markupIndex;
        private OverlayModel _overlayModel;
        /// <summary>
        /// Include made by AddToView; it stays null until then, and KeyPath leaves it out while it
        /// is null.
        /// </summary>
        private HPS.IncludeKey _graphicSegmentIncludeKey;
        private MarkupTextModel _noteTextModel;
        private List<MarkupGraphicItemModel> _items;
        private GraphicsView _graphicsView;
        private HPS.SegmentKey _markupSegment;


        public MarkupTextModel NoteTextModel
        {
            get { return this._noteTextModel; }
            set { this._noteTextModel = value; }
        }


        public List<MarkupGraphicItemModel> Items
        {
            get { return this._items; }
            private set { this._items = value; }
        }


        public GraphicsView GraphicsView
        {
            get { return _graphicsView; }
            private set { _graphicsView = value; }
        }


        public HPS.SegmentKey MarkupSegment
        {
            get { return this._markupSegment; }
            private set { this._markupSegment = value; }
        }


        public HPS.KeyPath KeyPath
        {
            get
            {
                // Keys are pushed from the markup segment outward: segment, include, overlay
                // segment, then the view's own path.
                HPS.KeyPath keyPath = new HPS.KeyPath();

                keyPath.PushBack(MarkupSegment);

                if (_graphicSegmentIncludeKey != null)
                {
                    keyPath.PushBack(_graphicSegmentIncludeKey);
                }
                
                if (_overlayModel != null)
                {
                    keyPath.PushBack(_overlayModel.OverlaySegmentKey);
                }
                
                if (GraphicsView != null)
                {
                    keyPath.PushBack(GraphicsView.KeyPath);
                }

                return keyPath;
            }
        }


        public void SetVisible(bool isVisible)
        {
            foreach (MarkupGraphicItemModel item in Items)
            {
                // An item's CalculateVisibility decides its visibility from the markup's flag;
                // items without one simply take the flag.
                item.IsVisible = (item.CalculateVisibility?.Invoke(isVisible) ?? isVisible);
            }
        }


        public virtual void Highlight()
        {
            foreach (MarkupGraphicItemModel item in Items)
            {
                item.IsHighlighted = true;
            }
        }


        public virtual void Unhighlight()
        {
            foreach (MarkupGraphicItemModel item in Items)
            {
                item.IsHighlighted = false;
            }
        }
        
        
        public virtual void HighlightForDragging()
        {
            foreach (MarkupGraphicItemModel item in Items)
            {
                item.IsHighlightedForDragging = true;
            }
        }

        
        public virtual void UnhighlightForDragging()
        {
            foreach (MarkupGraphicItemModel item in Items)
            {
                item.IsHighlightedForDragging = false;
            }
        }


        public void SetDepthRange()
        {
            // The markup's own z depth comes from its index, which is 0 when the model is built
            // from an existing segment; the items then apply their own depth settings.
            Utilities.DepthRangeUtilities.SetZDepth(MarkupSegment, Utilities.DepthRangeUtilities.GetMarkupZDepth(_markupIndex));
            
            foreach (MarkupGraphicItemModel item in Items)
            {
                item.SetDepthRange();
            }
        }


        public void UnsetDepthRange()
        {
            Utilities.MarkupUtilities.UnsetZDepth(MarkupSegment);
            
            foreach (MarkupGraphicItemModel item in Items)
            {
                item.UnsetDepthRange();
            }
        }

        
        public void AddToView(GraphicsView graphicsView, HPS.Point insertPoint)
        {
            // The translation is added to the segment's modelling matrix, which is why item
            // geometry such as CircleModel's is built relative to insertPoint.
            MarkupSegment.GetModellingMatrixControl().Translate(insertPoint.x, insertPoint.y, insertPoint.z);
            
            if (_overlayModel != null)
            {
                _graphicSegmentIncludeKey = _overlayModel.IncludeSegment(MarkupSegment);
            }
            else
            {
                _graphicSegmentIncludeKey = graphicsView.MarkupsSegmentKey.IncludeSegment(MarkupSegment);
            }
        }


        public void Translate(float deltaX, float deltaY, float deltaZ)
        {
            // Moves go to each item rather than to the markup segment, so each item applies its
            // own locks.
            foreach (MarkupGraphicItemModel item in Items)
            {
                item.Translate(deltaX, deltaY, deltaZ);
            }
        }


        public void ViewSizeChanged(GraphicsView graphicsView)
        {
            foreach (MarkupGraphicItemModel item in Items)
            {
                item.ViewSizeChanged(graphicsView);
            }
        }


        public void Dispose()
        {
            // Items are disposed while the markup segment still exists, since each one deletes a
            // child segment of it; the list is then emptied and the segment deleted, and a null
            // check makes a second Dispose skip that step.
            foreach (MarkupGraphicItemModel item in Items)
            {
                item.Dispose();
            }

            NoteTextModel = null;
            Items.Clear();

            if (MarkupSegment != null)
            {
                MarkupSegment.Delete();
                MarkupSegment.Dispose();
                MarkupSegment = null;
            }

            _graphicSegmentIncludeKey = null;
        }


        public MarkupGraphicsModel(HPS.SegmentKey markupSegment, byte[] signature)
        {
            // Takes the given segment as the markup segment, shows lines, faces and text with
            // cutting sections off, and tags it with the signature at user-data index zero.
            MarkupSegment = markupSegment;
            MarkupSegment.GetVisibilityControl().SetLines(true).SetFaces(true).SetText(true).SetCuttingSections(false);
            MarkupSegment.SetUserData(System.IntPtr.Zero, signature);
            Items = new List<MarkupGraphicItemModel>();
            _markupIndex = 0;
        }
        
        
        public MarkupGraphicsModel(int markupIndex, GraphicsView graphicsView, OverlayModel overlayModel = null)
            : this(HPS.Database.CreateRootSegment(), Utilities.MarkupUtilities.MarkupSignature)
        {
            _markupIndex = markupIndex;
            GraphicsView = graphicsView;
            _overlayModel = overlayModel;
        }
    }
}
