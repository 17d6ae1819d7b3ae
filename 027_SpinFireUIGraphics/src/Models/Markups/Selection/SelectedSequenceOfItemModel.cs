/*
 * Runs a sequence of single-item selection models. One current item receives the Select, Highlight
 * and SetItem calls, and SelectNextItem moves it into the committed list and asks CreateNextItem
 * for a fresh one. The constructor and Reset both go through InitializeSelectedSingleItems, so a
 * derived CreateNextItem runs during base construction, before the derived constructor body.
 * Dispose and Reset both dispose the committed items and the current item.
 */
using HPS;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;
using System.Collections.Generic;

namespace SpinFire.UI.Graphics.Models.Markups.Selection
{
    public class SelectedSequenceOfItemModel<TInteractiveCanvas, TInteractiveView> : SelectedItemModel<TInteractiveCanvas, TInteractiveView>
        where TInteractiveCanvas : InteractiveCanvas
        where TInteractiveView : InteractiveView
    {
        #region Private Members

        private readonly SegmentKey m_HighlightingSegmentKey;
        private List<SelectedSingleItemModel<TInteractiveCanvas, TInteractiveView>> m_SelectedSingleItemModels;
        private SelectedSingleItemModel<TInteractiveCanvas, TInteractiveView> m_SelectedSingleItemModel;

        #endregion Private Members
        #region Constructors

        protected SelectedSequenceOfItemModel(TInteractiveCanvas interactiveCanvas, SegmentKey highlightingSegmentKey)
            : base(interactiveCanvas)
        {
            m_HighlightingSegmentKey = highlightingSegmentKey;
            InitializeSelectedSingleItems(this);
        }

        #endregion Constructors
        #region Public Properties

        /// <summary>
        /// Only derived classes set this to true; Reset is the only place here that clears it.
        /// </summary>
        protected bool SelectionFinished { get; set; }

        protected SegmentKey HighlightingSegmentKey
        {
            get { return m_HighlightingSegmentKey; }
        }

        public List<SelectedSingleItemModel<TInteractiveCanvas, TInteractiveView>> SelectedSingleItemModels 
        {
            get { return m_SelectedSingleItemModels; }
            private set { m_SelectedSingleItemModels = value; }
        }

        protected SelectedSingleItemModel<TInteractiveCanvas, TInteractiveView> SelectedSingleItemModel
        {
            get { return m_SelectedSingleItemModel; }
            private set { m_SelectedSingleItemModel = value; }
        }

        #endregion Public Properties
        #region Private Methods

        /// <summary>
        /// The list has to exist before SelectNextItem runs, because derived CreateNextItem
        /// overrides read it to build exclusion key lists. The current item is null at this point,
        /// so nothing gets committed.
        /// </summary>
        private static void InitializeSelectedSingleItems(SelectedSequenceOfItemModel<TInteractiveCanvas, TInteractiveView> selectedSequenceOfItemModel)
        {
            selectedSequenceOfItemModel.SelectedSingleItemModels = new List<SelectedSingleItemModel<TInteractiveCanvas, TInteractiveView>>();
            selectedSequenceOfItemModel.SelectNextItem();
        }
        #endregion Private Methods
        #region Protected Methods

        /// <summary>
        /// Derived classes must override this. Select, Highlight, SetItem and ResetGraphicItems all
        /// dereference the current item without a null check.
        /// </summary>
        protected virtual SelectedSingleItemModel<TInteractiveCanvas, TInteractiveView> CreateNextItem()
        {
            return null;
        }

        /// <summary>
        /// Disposes the committed items first and then the current one, leaving both null. The
        /// forwarding methods cannot be used again until InitializeSelectedSingleItems runs, as
        /// Reset does.
        /// </summary>
        private void DisposeUnmanagedResources()
        {
            if (SelectedSingleItemModels != null)
            {
                foreach (SelectedSingleItemModel<TInteractiveCanvas, TInteractiveView> selectedSingleModel in SelectedSingleItemModels)
                {
                    selectedSingleModel.Dispose();
                }
                SelectedSingleItemModels.Clear();
                SelectedSingleItemModels = null;
            }
            if (SelectedSingleItemModel != null)
            {
                SelectedSingleItemModel.Dispose();
                SelectedSingleItemModel = null;
            }
        }

        private bool m_IsDisposed;

        protected override void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls return early, so items are not disposed twice.
            if (m_IsDisposed)
                return;

            if (disposing)
                DisposeUnmanagedResources();

            m_IsDisposed = true;
            base.Dispose(disposing);
        }

        #endregion Protected Methods
        #region Public Methods

        /// <summary>
        /// Always returns true here. The current item is committed only when it is non-null, so the
        /// first call during initialization only creates the first item.
        /// </summary>
        public virtual bool SelectNextItem()
        {
            if (SelectedSingleItemModel != null)
            {
                SelectedSingleItemModels.Add(SelectedSingleItemModel);
            }
            SelectedSingleItemModel = CreateNextItem();
            return true;
        }

        public override bool Select(TInteractiveView interactiveView, MouseStateData mouseStateData)
        {
            return SelectedSingleItemModel.Select(interactiveView, mouseStateData);
        }

        public override bool Highlight(TInteractiveView interactiveView, MouseStateData mouseStateData)
        {
            return SelectedSingleItemModel.Highlight(interactiveView, mouseStateData);
        }

        public override void SetItem(TInteractiveView interactiveView, MouseStateData mouseStateData)
        {
            SelectedSingleItemModel.SetItem(interactiveView, mouseStateData);
        }

        public override void ResetGraphicItems()
        {
            SelectedSingleItemModel.ResetGraphicItems();
            // Resets the graphics of the current item and of every committed item; it throws if
            // called after disposal, when the list is null.
            foreach (SelectedSingleItemModel<TInteractiveCanvas, TInteractiveView> selectedSingleItemModel in SelectedSingleItemModels)
            {
                selectedSingleItemModel.ResetGraphicItems();
            }
        }

        public override void Reset()
        {
            // The order matters here: the flag is cleared, the old items are disposed, and then a
            // new list and first item are created through CreateNextItem.
            SelectionFinished = false;
            DisposeUnmanagedResources();
            InitializeSelectedSingleItems(this);
        }

        #endregion Public Methods
    }
}
