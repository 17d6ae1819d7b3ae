using System;
using System.Collections.Generic;
using HPS;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;
using SpinFire.UI.Graphics.Interfaces;

namespace SpinFire.UI.Graphics.Models.Markups.Selection
{
    /// <summary>
    /// Base for selection tools bound to one canvas. It tracks attached views and applies per-view
    /// settings while active; the default hooks do nothing or return false.
    /// </summary>
    public class SelectedItemModel<TInteractiveCanvas, TInteractiveView>:IDisposable
        where TInteractiveCanvas: InteractiveCanvas
        where TInteractiveView:InteractiveView
    {
        #region Private members

        private bool _isDisposed = false;
        private readonly TInteractiveCanvas _interactiveCanvas;
        /// <summary>
        /// Every attached view, whether or not the tool is active, so a later Activate can set each
        /// one up.
        /// </summary>
        private readonly List<TInteractiveView> _interactiveView;

        #endregion // Private members

        #region Protected properties

        /// <summary> Gets the interactive canvas. </summary>
        /// <value> The interactive canvas. </value>
        protected TInteractiveCanvas InteractiveCanvas => _interactiveCanvas;

        /// <summary> Gets a value indicating whether this SelectedItemModel is active. </summary>
        /// <value> True if this SelectedItemModel is active, false if not. </value>
        protected bool IsActive { get; private set; }

        #endregion // Protected properties

        #region Public Properties

        public IMarkupPreview MarkupPreview { get; set; }
        /// <summary>
        /// Gets the attached views.
        /// </summary>
        protected List<TInteractiveView> AttachedInteractiveViews => _interactiveView;
        
        /// <summary> Gets the information message resource key. </summary>
        /// <value> The information message resource key. </value>
        public virtual string InformationMessageResourceKey => null;

        #endregion // Public Properties

        #region Destructor

        /// <summary>
        /// The finalizer only marks the instance disposed; managed cleanup runs only through
        /// Dispose().
        /// </summary>
        ~SelectedItemModel()
        {
            Dispose(false);
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Repeat calls return at once. Derived overrides keep their own flag and call this last.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }

            _isDisposed = true;
        }

        #endregion // Dispose

        #region Method SelectedItemModel

        protected SelectedItemModel(TInteractiveCanvas interactiveCanvas)
        {
            _interactiveCanvas = interactiveCanvas;
            _interactiveView = new List<TInteractiveView>();
        }

        #endregion // Method SelectedItemModel

        #region Virtual functions

        /// <summary>
        /// Select measurement at the specified point.
        /// </summary>
        /// <param name="interactiveView">The interactive view.</param>
        /// <param name="mouseStateData">The mouse state data.</param>
        /// <returns></returns>
        public virtual bool Select(TInteractiveView interactiveView, MouseStateData mouseStateData)
        {
            return false;
        }

        /// <summary>
        /// Highlights the measurement at the specified point.
        /// </summary>
        /// <param name="interactiveView"></param>
        /// <param name="mouseStateData"></param>
        /// <returns></returns>
        public virtual bool Highlight(TInteractiveView interactiveView, MouseStateData mouseStateData)
        {
            return false;
        }

        /// <summary>
        /// Sets the item on the screen.
        /// </summary>
        /// <param name="interactiveView">The interactive view.</param>
        /// <param name="mouseStateData">The mouse state data.</param>
        public virtual void SetItem(TInteractiveView interactiveView, MouseStateData mouseStateData)
        {
        }

        /// <summary>
        /// Highlight visual representation of the ItemModel
        /// </summary>
        /// <param name="value">Defines if the ItemModel should be highlighted or not</param>
        protected virtual void Highlight(bool value)
        {
            // Do Nothing Here
        }

        /// <summary>
        /// Select visual representation of the ItemModel
        /// </summary>
        /// <param name="value">Defines if the ItemModel should be selected or not</param>
        protected virtual void Select(bool value)
        {
            // Do Nothing Here
        }

        /// <summary>
        /// Activate SelectedItemModel, all settings should be saved and SelectedItemModel should be setup respectively
        /// </summary>
        public void Activate()
        {
            // Common settings come before per-view settings; Deactivate undoes them in reverse
            // order.
            SetupCommonSettings();
            foreach (TInteractiveView graphicsView in AttachedInteractiveViews)
            {
                SetupGraphicsViewSettings(graphicsView);
            }

            // Set only after every attached view is set up, so OnViewAttached does not push
            // settings while setup is still running.
            IsActive = true;
        }

        /// <summary>
        /// Deactivate SelectedItemModel, all settings should be restored back to original values
        /// </summary>
        public void Deactivate()
        {
            // Cleared first so a view detached during restore is not restored a second time by
            // OnViewDetached.
            IsActive = false;

            foreach (TInteractiveView graphicsView in AttachedInteractiveViews)
            {
                RestoreGraphicsViewSettings(graphicsView);
            }
            RestoreCommonSettings();
        }

        /// <summary>
        /// When new GraphicsView is attached to the Canvas the interactiveView should be saved and SelectedItemModel shoud be setup accordingly if required
        /// </summary>
        /// <param name="interactiveView">The interactive view.</param>
        public void OnViewAttached(TInteractiveView interactiveView)
        {
            AttachedInteractiveViews.Add(interactiveView);

            // A view attached while active gets the same settings at once. This keeps one push per
            // view to match the pop on Deactivate or detach.
            if (IsActive)
            {
                SetupGraphicsViewSettings(interactiveView);
            }
        }

        /// <summary>
        /// When GraphicsView is detached from the Canvas it should be removed from the collections and all settings of the SelectedItemModel should be restored if required
        /// </summary>
        /// <param name="interactiveView">The interactive view.</param>
        public void OnViewDetached(TInteractiveView interactiveView)
        {
            // Restore only views that were set up; restoring while inactive would pop settings
            // that were never pushed.
            if (IsActive)
            {
                RestoreGraphicsViewSettings(interactiveView);
            }
            AttachedInteractiveViews.Remove(interactiveView);

            // Once the last view is gone, nothing is left to draw on, so the graphic items are
            // reset.
            if (AttachedInteractiveViews.Count == 0)
            {
                ResetGraphicItems();
            }
        }

        /// <summary>
        /// Resets the graphic items.
        /// </summary>
        public virtual void ResetGraphicItems()
        {
        }

        #endregion // Virtual functions

        #region Protected virtual functions

        protected virtual void SetupCommonSettings()
        {
        }

        protected virtual void RestoreCommonSettings()
        {
        }

        /// <summary>
        /// Legacy selection makes vertices visible as pick targets; otherwise markers are used. The
        /// caller's restore must pop this push.
        /// </summary>
        protected static void PushSelectablePointVisibility(TInteractiveView interactiveView, bool legacyPointSelection)
        {
            if (legacyPointSelection)
            {
                interactiveView.GraphicsView.PushVisibility(new VisibilityKit().SetVertices(true));
            }
            else
            {
                interactiveView.GraphicsView.PushVisibility(new VisibilityKit().SetMarkers(true));
            }
        }

        #endregion // Protected virtual functions

        #region Overrides

        /// <summary>
        /// Setups the graphics view settings.
        /// </summary>
        /// <param name="interactiveView">The graphics interactiveView.</param>
        public virtual void SetupGraphicsViewSettings(TInteractiveView interactiveView)
        {
        }

        /// <summary>
        /// Restores the graphics view settings.
        /// </summary>
        /// <param name="interactiveView">The graphics interactiveView.</param>
        public virtual void RestoreGraphicsViewSettings(TInteractiveView interactiveView)
        {
        }

        /// <summary>
        /// Reset SelectedItemModel to the default (clear selected item and highlighted item)
        /// </summary>
        public virtual void Reset()
        {
        }

        #endregion // Overrides

        #region Public functions

        public void Dispose()
        {
            Dispose(true);
            // Finalization is no longer needed once Dispose(true) has run.
            GC.SuppressFinalize(this);
        }

        #endregion // Public functions
    }
}
