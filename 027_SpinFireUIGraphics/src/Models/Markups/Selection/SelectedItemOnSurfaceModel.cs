/*
 * Tracks a point picked on a 3D surface, along with its shell, surface model, normal and key path,
 * and highlights the surface under the cursor. Highlight runs on hover: it picks the shell under
 * the mouse, reuses or looks up a surface model, computes the normal and stores the pick. Select
 * runs on click and succeeds only when the click hits the same shell at the same point that the
 * last Highlight stored, so Highlight must come first. SetItem stores a pick without leaving it
 * highlighted. While the model is active, faces are forced selectable on every attached view, and
 * deactivation pops that setting and clears the shell state.
 */
using System;
using HPS;
using SpinFire.IO.Data.Markups;
using SpinFire.Graphics;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Models.Options;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Utilities;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Models.Markups.Selection
{
    /// <summary>
    ///     SelectedItemOnSurfaceModel class
    /// </summary>
    public partial class SelectedItemOnSurfaceModel : SelectedSingleItemModel<Interactive3DCanvas, Interactive3DView>
    {
        #region Private Members

        /// <summary>
        /// When true, Select keeps the hover highlight, and the highlight is cleared only through
        /// ResetGraphicItems; when false, Select and RestoreCommonSettings clear it directly.
        /// </summary>
        private readonly bool _highlightSelectedSurface;
        /// <summary>
        /// Guards this class's own cleanup, separately from the base class flag, so a second
        /// Dispose skips it.
        /// </summary>
        private bool _isDisposed = false;
        /// <summary>
        /// Boundary markup whose shells were hit by the last hover; it is kept so Highlight(bool)
        /// can switch their highlighting off.
        /// </summary>
        private MarkupModel _highlightedMarkup;
        /// <summary>
        /// Set only when markup shells are highlighted; Highlight(false) un-highlights the markup
        /// only when this is non-null.
        /// </summary>
        private ShellKey _highlightedShellKey;
        /// <summary>
        /// Key path of the last stored pick; a new pick on a different key path counts as a
        /// different component and forces a fresh surface lookup.
        /// </summary>
        private KeyPath _keyPath;
        /// <summary>
        /// On-demand surface model built for a hovered shell that belongs to no markup; it is
        /// replaced whenever the shell changes.
        /// </summary>
        private OnDemandSurfaceItemModel _surfaceItemModel;

        #endregion // Private Members
        
        #region Protected Members
        
        /// <summary>
        /// Marker subsegment that is translated to the current pick point after every stored pick.
        /// </summary>
        protected readonly SegmentKey _highlightedItemSegmentKey;
        /// <summary>
        /// Shell of the last stored pick; Select accepts a click only on this shell.
        /// </summary>
        protected ShellKey _selectedShellKey;
        /// <summary>
        /// Surface that currently has the measurement-style highlight, kept so it can be switched
        /// off when the hover moves elsewhere.
        /// </summary>
        protected ISurface _highlightedSurfaceItemModel;
        protected HPS.Vector _selectionVector;
        protected Graphics3DView _selectedGraphics3DView;
        /// <summary>
        /// Passed to every SelectShell call in this class.
        /// </summary>
        protected bool _acceptNonAssemblySurfaces;

        #endregion // Protected Members

        #region Public Properties

        /// <summary> Gets or sets the selected surface model. </summary>
        /// <value> The selected surface model. </value>
        public ISurface SelectedSurfaceItemModel { get; set; }
        /// <summary> Gets or sets the previous selected surface model. </summary>
        /// <value> The selected surface model. </value>
        public ISurface PreviousSelectedSurfaceItemModel { get; set; }
        /// <summary> Gets the selected shell key. </summary>
        /// <value> The selected shell key. </value>
        public ShellKey SelectedShellKey { get; private set; }

        /// <summary>
        /// Net modelling matrix of the picked key path; only a successful Select sets it.
        /// </summary>
        public MatrixKit SelectionItemMatrix { get; private set; }

        /// <summary> Gets the normal. </summary>
        /// <value> The normal. </value>
        public HPS.Vector? Normal { get; private set; }
        /// <summary> Gets or sets the normal calculation type. </summary>
        /// <value> The type of the normal calculation. </value>
        public CalculationType? NormalCalculationType { get; private set; }

        /// <summary> Gets or sets the point. </summary>
        /// <value> The point. </value>
        public HPS.Point? SelectionPoint { get; private set; }

        /// <summary> Gets the information message resource key. </summary>
        /// <value> The information message resource key. </value>
        public override string InformationMessageResourceKey => "PickPointOnSurface";
        
        #endregion // Public Properties

        #region Dispose

        /// <summary>
        /// Deletes the marker segment before disposing its handle, then disposes the on-demand
        /// surface and clears the shell state before the base runs; unmanaged finalizer calls skip
        /// all of this.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }

            if (disposing)
            // Dispose managed objects
            {
                _highlightedItemSegmentKey.Delete();
                _highlightedItemSegmentKey.Dispose();
                _surfaceItemModel?.Dispose();
                ClearSelectedShell();
            }

            _isDisposed = true;

            base.Dispose(disposing);
        }

        #endregion // Dispose

        #region Protected override functions

        /// <summary>
        /// Select visual representation of the ItemModel
        /// </summary>
        /// <param name="interactiveView"></param>
        /// <param name="mouseStateData"></param>
        /// <returns></returns>
        public override bool Select(Interactive3DView interactiveView, MouseStateData mouseStateData)
        {
            SelectionItem selectionItem;
            ShellKey shellKey;
            Component component;
            HPS.Point? selectionPoint;
            KeyPath keyPath;
            // The pick counts only if a shell was hit and a 3D point came back; otherwise Select
            // returns false at once.
            if (OperatorUtilities.SelectShell(InteractiveCanvas.Graphics3DModel,
                interactiveView.Graphics3DView, mouseStateData.WindowPoint, out selectionItem,
                out shellKey, out component, out selectionPoint, out keyPath, _acceptNonAssemblySurfaces) && selectionPoint.HasValue)
            {
                HPS.Point selectPoint = selectionPoint.Value;
                
                // Only the adjusted point, which comes back through ref, is used here; the normal
                // is discarded because Highlight already stored it.
                OperatorUtilities.CalculateNormalOnSurface(selectionItem, shellKey, component, keyPath, mouseStateData.WindowPoint, ref selectPoint, out _);

                // The click must land on the shell stored by the last successful Highlight; a
                // shell that was never hovered fails here.
                if (shellKey == _selectedShellKey)
                {
                    if (SelectionPoint.HasValue)
                    {
                        // The clicked point must match the hovered point within 1e-05, so a cursor
                        // that moved between hover and click, even by 1e-3 on one axis, makes
                        // Select fail.
                        if (Math3DUtilities.Equal(selectPoint, SelectionPoint.Value, 1e-05))
                        {
                            SelectedShellKey = shellKey;
                            SelectionPoint = selectPoint;
                            // Records the key path's net modelling matrix so that callers get the
                            // point together with the transform of its instance.
                            keyPath.ShowNetModellingMatrix(out var returnMatrixExtended);
                            SelectionItemMatrix = new MatrixKit(returnMatrixExtended);

                            // In the default mode, confirming a selection drops the hover
                            // highlight.
                            if (!_highlightSelectedSurface)
                            {
                                Highlight(false);
                            }

                            // Does nothing in this class, so a subclass override is the only
                            // effect.
                            Select(true);
                            return true;
                        }
                    }
                }
            }
            // On any mismatch the stored pick is left as it was.
            return false;
        }

        /// <summary>
        /// Highlight visual representation of the ItemModel
        /// </summary>
        /// <param name="interactiveView"></param>
        /// <param name="mouseStateData"></param>
        /// <returns></returns>
        public override bool Highlight(Interactive3DView interactiveView, MouseStateData mouseStateData)
        {
            // Called before every new pick, as SetItem also does.
            DisposeSelectionItem();

            SelectionItem selectionItem;
            ShellKey shellKey;
            Component component;
            HPS.Point? selectionPoint;
            KeyPath keyPath;
            if (OperatorUtilities.SelectShell(InteractiveCanvas.Graphics3DModel,
                interactiveView.Graphics3DView, mouseStateData.WindowPoint, out selectionItem,
                out shellKey, out component, out selectionPoint, out keyPath, _acceptNonAssemblySurfaces) && selectionPoint.HasValue)
            {
                // Notes: We only need to look at the assembly items if there is no difference between the current and the previous surface key
                //        always assume that if you are not in compareMode and SurfacesOnDemand that each new surface is different
                bool diffComponent;

                // The component counts as different when the key path changed. On the same path,
                // it differs only when both the new component and the stored one exist and are not
                // Equal. A missing component on either side counts as the same.
                if (keyPath == _keyPath)
                {
                    if (component != null)
                    {
                        if (SelectedSurfaceItemModel?.Component != null)
                        {
                            diffComponent = !SelectedSurfaceItemModel.Component.Equals(component);
                        }
                        else
                        {
                            diffComponent = false;
                        }
                    }
                    else
                    {
                        diffComponent = false;
                    }
                }
                else
                {
                    diffComponent = true;
                }

                ISurface newSurfaceModel;
                // With the same component and surfaces-on-demand off, the stored surface model is
                // reused and no lookup is done.
                if (!diffComponent && !InteractiveCanvas.Graphics3DModel.IsSurfacesOnDemandEnabled)
                {
                    newSurfaceModel = SelectedSurfaceItemModel;
                }
                else
                {

                    // A lookup is needed when the component has a real type or when no
                    // model-compare surface exists for the shell; otherwise the compare surface
                    // returned by TryGetModelCompareSurfaceByKey is used as it is.
                    if ((component != null && component.Type() != HPS.Type.None) ||
                        !InteractiveCanvas.Graphics3DModel.TryGetModelCompareSurfaceByKey(shellKey, out newSurfaceModel))
                    {
                        if (diffComponent || InteractiveCanvas.Graphics3DModel.IsSurfacesOnDemandEnabled)
                        {
                            // The 'as' cast yields null when the assembly item is not a
                            // SurfaceItemModel, and the fallback below then applies.
                            newSurfaceModel =
                                OperatorUtilities.GetAssemblyItem(shellKey, component, keyPath, InteractiveCanvas.Graphics3DModel,
                                    SelectionModeOptionModel.SelectionMode.Surface) as SurfaceItemModel;
                        }
                        else
                        {
                            newSurfaceModel = SelectedSurfaceItemModel;
                        }

                        // When surfaces-on-demand is on and no surface model was found, the shell
                        // is wrapped in an on-demand surface tied to its owning part solid, which
                        // may itself be null.
                        if (newSurfaceModel == null && InteractiveCanvas.Graphics3DModel.IsSurfacesOnDemandEnabled)
                        {
                            AssemblyBranchItemModel newModel =
                                OperatorUtilities.GetSolid(shellKey, component, keyPath, InteractiveCanvas.Graphics3DModel,
                                    SelectionModeOptionModel.SelectionMode.Part) as
                                    AssemblyBranchItemModel;
                            newSurfaceModel = new OnDemandSurfaceItemModel(shellKey, null,
                                InteractiveCanvas.GraphicsModel.ViewControl.WindowKey, newModel);
                        }
                    }
                }
                

                // With surfaces-on-demand on, the pick is processed even without a surface model.
                if (newSurfaceModel != null || InteractiveCanvas.Graphics3DModel.IsSurfacesOnDemandEnabled)
                {
                    HPS.Point selectPoint = selectionPoint.Value;

                    // When the pick returned no component, the surface model's component is used,
                    // if there is one.
                    var newNormal = OperatorUtilities.CalculateNormalOnSurface(selectionItem, shellKey,
                        component ?? newSurfaceModel?.Component, keyPath,
                        mouseStateData.WindowPoint,
                        ref selectPoint, out CalculationType calculationType);

                    // A subclass can reject the pick here; the code then falls through to the
                    // markup and on-demand checks below.
                    if (SelectItemOnSurfaceModel(interactiveView, selectionItem, shellKey, newSurfaceModel, selectPoint,
                        newNormal))
                    {
                        _selectionItem = selectionItem;
                        _selectedShellKey = shellKey;
                        SelectionPoint = selectPoint;
                        SelectedSurfaceItemModel = newSurfaceModel;
                        Normal = newNormal;
                        NormalCalculationType = calculationType;
                        _keyPath = keyPath;
                        
                        // Moves the marker subsegment to the pick point, for example to a
                        // translation of (1, 2, 3) when the point is (1, 2, 3).
                        _highlightedItemSegmentKey.SetModellingMatrix(MatrixKit.GetDefault().Translate(SelectionPoint.Value.x,
                            SelectionPoint.Value.y, SelectionPoint.Value.z));

                        // A null model can reach this point only when surfaces-on-demand is on;
                        // the pick stays stored, and the code continues to the on-demand handling
                        // below.
                        if (newSurfaceModel != null)
                        {
                            Highlight(true);

                            return true;
                        }
                    }
                }

                // A null result means the shell belongs to no markup.
                SegmentKey highlightedMarkup = MarkupUtilities.GetMarkupSegmentFromShellKey(shellKey);
                
                // Do we need onDemand stuff?
                if (interactiveView.Graphics3DView.Graphics3DModel.IsSurfacesOnDemandEnabled && highlightedMarkup==null)
                {
                    // The on-demand model is rebuilt only when there is none or it belongs to a
                    // different shell than the stored one; otherwise the existing one is
                    // highlighted again.
                    if (_surfaceItemModel == null || _surfaceItemModel.ShellKey != _selectedShellKey)
                    {
                        // Switches off the old model's highlight before the reference is replaced,
                        // so it does not stay lit.
                        _surfaceItemModel?.SetHighlightForMeasurementStyle(false);

                        _surfaceItemModel =
                            new OnDemandSurfaceItemModel(shellKey, _selectionItem,
                                InteractiveCanvas.Graphics3DModel.ViewControl.WindowKey, null);
                    }
                    Highlight(true);
                    return true;
                }

                if(highlightedMarkup != null)
                {
                    MarkupModel markup = OperatorUtilities.GetMarkup(highlightedMarkup, InteractiveCanvas.Graphics3DModel);

                    // Only boundary markups are hoverable; any other markup falls through and
                    // clears the pick.
                    if (markup is BoundaryCenterByEdgesModel || markup is BoundaryVolumeBySurfacesModel)
                    {
                        _highlightedMarkup = markup;

                        HPS.Point selectPoint = selectionPoint.Value;
                        var newNormal = OperatorUtilities.CalculateNormalOnSurface(selectionItem, shellKey, component, keyPath,
                            mouseStateData.WindowPoint,
                            ref selectPoint, out _);

                        _selectionItem = selectionItem;
                        _selectedShellKey = shellKey;
                        SelectionPoint = selectPoint;
                        // Leaves no surface model for a markup hit, so Highlight(true) highlights
                        // the markup shells only when no surface is highlighted and
                        // surfaces-on-demand is off.
                        SelectedSurfaceItemModel = null;
                        Normal = newNormal;
                        _keyPath = keyPath;

                        _highlightedItemSegmentKey.SetModellingMatrix(MatrixKit.GetDefault().Translate(SelectionPoint.Value.x,
                            SelectionPoint.Value.y, SelectionPoint.Value.z));

                        Highlight(true);

                        return true;
                    }
                }

            }
            // Any miss clears the highlight and all stored pick state, so a following Select fails
            // until a new hover succeeds.
            Highlight(false);
            _selectionItem = null;
            _selectedShellKey = null;
            SelectionPoint = null;
            SelectedSurfaceItemModel = null;
            Normal = null;
            NormalCalculationType = null;
            _keyPath = null;

            return false;
        }

        /// <summary>
        /// Sets the item on the surface.
        /// </summary>
        /// <param name="interactiveView">The interactive view.</param>
        /// <param name="mouseStateData">The mouse state data.</param>
        public override void SetItem(Interactive3DView interactiveView, MouseStateData mouseStateData)
        {
            DisposeSelectionItem();

            SelectionItem selectionItem;
            ShellKey shellKey;
            Component component;
            HPS.Point? selectionPoint;
            KeyPath keyPath;
            if (OperatorUtilities.SelectShell(InteractiveCanvas.Graphics3DModel,
                interactiveView.Graphics3DView, mouseStateData.WindowPoint, out selectionItem,
                out shellKey, out component, out selectionPoint, out keyPath, _acceptNonAssemblySurfaces) && selectionPoint.HasValue)
            {
                ISurface surfaceModel;

                // Looks up the surface only when the key path changed since the last pick;
                // otherwise the stored model is reused, even if it is null.
                if (_keyPath != keyPath)
                {
                    surfaceModel =
                        OperatorUtilities.GetAssemblyItem(shellKey, component, keyPath, InteractiveCanvas.Graphics3DModel,
                            SelectionModeOptionModel.SelectionMode.Surface) as SurfaceItemModel;
                }
                else
                {
                    surfaceModel = SelectedSurfaceItemModel;
                }

                // Without a surface model the pick is discarded and the state is cleared below;
                // unlike Highlight, this path has no markup or on-demand fallback.
                if (surfaceModel != null)
                {
                    HPS.Point selectPoint = selectionPoint.Value;
                    
                    var newNormal = OperatorUtilities.CalculateNormalOnSurface(selectionItem, shellKey, 
                        component, keyPath,
                        mouseStateData.WindowPoint,
                        ref selectPoint, out _);

                    

                    if (SelectItemOnSurfaceModel(interactiveView, selectionItem, shellKey, surfaceModel, selectPoint,
                        newNormal))
                    {
                        _selectionItem = selectionItem;
                        _selectedShellKey = shellKey;
                        SelectionPoint = selectPoint;
                        SelectedSurfaceItemModel = surfaceModel;

                        Normal = newNormal;
                        _keyPath = keyPath;
                        
                        _highlightedItemSegmentKey.SetModellingMatrix(MatrixKit.GetDefault().Translate(SelectionPoint.Value.x,
                            SelectionPoint.Value.y, SelectionPoint.Value.z));
                        // The pick stays stored but is shown without a highlight.
                        Highlight(false);
                        return;
                    }
                }
            }
            Highlight(false);

            _selectionItem = null;
            _selectedShellKey = null;
            SelectionPoint = null;
            SelectedSurfaceItemModel = null;
            Normal = null;
            NormalCalculationType = null;
            _keyPath = null;
        }

        #endregion // Protected override functions
        

        #region Overrides

        /// <summary>
        /// Hook for subclasses; returning false keeps Highlight and SetItem from storing the pick.
        /// This class accepts every pick.
        /// </summary>
        protected virtual bool SelectItemOnSurfaceModel(Interactive3DView interactiveView, SelectionItem selectionItem, ShellKey selectedShellKey, ISurface selectedSurfaceItemModel,
            HPS.Point selectionPoint, HPS.Vector normal)
        {
            return true;
        }

        protected override void Highlight(bool value)
        {
            // A surface equal to the previously selected one is neither highlighted nor
            // un-highlighted; ResetGraphicItems clears PreviousSelectedSurfaceItemModel to lift
            // this block.
            if (PreviousSelectedSurfaceItemModel != null && PreviousSelectedSurfaceItemModel == SelectedSurfaceItemModel)
            {
                return;
            }

            if (value)
            {
                // When the surface changed, the old markup, the old surface and any on-demand
                // model are switched off, and the on-demand model is disposed, before the new
                // surface is lit.
                if (SelectedSurfaceItemModel != _highlightedSurfaceItemModel)
                {
                    if (_highlightedMarkup != null)
                    {
                        _highlightedMarkup.HighlightShells(false);
                        _highlightedMarkup = null;
                    }
                    _highlightedSurfaceItemModel?.SetHighlightForMeasurementStyle(false);
                    if (_surfaceItemModel != null)
                    {
                        _surfaceItemModel.SetHighlightForMeasurementStyle(false);
                        _surfaceItemModel.Dispose();
                        _surfaceItemModel = null;
                    }

                    if (SelectedSurfaceItemModel != null)
                    {
                        SelectedSurfaceItemModel.SetHighlightForMeasurementStyle(true);
                        _highlightedSurfaceItemModel = SelectedSurfaceItemModel;
                    }
                    else
                    {
                        _highlightedSurfaceItemModel = null;
                    }
                }
                else
                {
                    // Same surface as before, including both being null: the markup shells are lit
                    // when no surface exists and surfaces-on-demand is off, or the surface and
                    // on-demand model are lit when it is on.
                    if (_highlightedSurfaceItemModel == null && SelectedSurfaceItemModel == null &&
                        _selectedShellKey != null && !InteractiveCanvas.Graphics3DModel.IsSurfacesOnDemandEnabled)
                    {
                        _highlightedMarkup?.HighlightShells(true);
                        _highlightedShellKey = _selectedShellKey;
                    }
                    else if (_selectedShellKey != null &&
                        InteractiveCanvas.Graphics3DModel.IsSurfacesOnDemandEnabled)
                    {
                        if (SelectedSurfaceItemModel != null)
                        {
                            SelectedSurfaceItemModel.SetHighlightForMeasurementStyle(true);
                            _highlightedSurfaceItemModel = SelectedSurfaceItemModel;
                        }

                        _surfaceItemModel?.SetHighlightForMeasurementStyle(true);
                    }
                }
                // The markup preview is shown on every highlight that gets past the early return.
                MarkupPreview?.ShowPreview(true);
            }
            else
            {
                if (_highlightedSurfaceItemModel != null)
                {
                    _highlightedSurfaceItemModel.SetHighlightForMeasurementStyle(false);
                    _highlightedSurfaceItemModel = null;
                }
                // A markup is un-highlighted only when its shells were actually highlighted, as
                // recorded by _highlightedShellKey.
                if (_highlightedMarkup != null && _highlightedShellKey != null)
                {
                    _highlightedMarkup.HighlightShells(false);
                    _highlightedMarkup = null;
                }
                if (_surfaceItemModel != null)
                {
                    _surfaceItemModel.SetHighlightForMeasurementStyle(false);
                    _surfaceItemModel = null;
                }
                MarkupPreview?.HidePreview();
            }
        }

        /// <summary>
        /// Select visual representation of the ItemModel
        /// </summary>
        /// <param name="value"></param>
        protected override void Select(bool value)
        {

        }

        /// <summary>
        /// Forces faces to be selectable so SelectShell can hit shells; this push is paired with
        /// the pop in RestoreGraphicsViewSettings.
        /// </summary>
        public override void SetupGraphicsViewSettings(Interactive3DView interactiveView)
        {
            base.SetupGraphicsViewSettings(interactiveView);
            interactiveView.Graphics3DView.PushSelectabilitySafe(
                GraphicsView.DisabledSelectability.SetFaces(Selectability.Value.ForcedOn));
            // Redraws the view so the selectability change takes effect.
            interactiveView.Graphics3DView.Update();
        }

        /// <summary>
        /// Sets only the point; the shell, normal and surface stay as they are, and a later Select
        /// compares clicks against this point.
        /// </summary>
        public void SetSelectFromCoordinateInput(HPS.Point inputPoint)
        {
            SelectionPoint = inputPoint;
        }

        /// <summary>
        /// Undoes the push from SetupGraphicsViewSettings, in reverse order, before the base
        /// restore runs.
        /// </summary>
        public override void RestoreGraphicsViewSettings(Interactive3DView interactiveView)
        {
            interactiveView.Graphics3DView.PopSelectabilitySafe();
            interactiveView.Graphics3DView.Update();
            base.RestoreGraphicsViewSettings(interactiveView);
        }

        /// <summary>
        /// Acts only in highlight-selected-surface mode. Clearing the previous selection first
        /// stops the early return in Highlight(bool) from skipping the un-highlight. The base calls
        /// this when the last view detaches.
        /// </summary>
        public override void ResetGraphicItems()
        {
            if (_highlightSelectedSurface)
            {
                PreviousSelectedSurfaceItemModel = null;
                Highlight(false);
            }
        }

        /// <summary>
        /// Both modes end un-highlighted: directly when the flag is off, or through
        /// ResetGraphicItems when it is on. Then the shell state is cleared.
        /// </summary>
        protected override void RestoreCommonSettings()
        {
            if (!_highlightSelectedSurface)
            {
                Highlight(false);
            }

            ResetGraphicItems();

            ClearSelectedShell();
        }

        /// <summary>
        /// Clears only the shell and selection-item state; SelectionPoint, Normal and the surface
        /// models keep their values.
        /// </summary>
        private void ClearSelectedShell()
        {
            _selectedShellKey = null;
            _selectionItem = null;
            _highlightedShellKey = null;
        }

        #endregion // Overrides

        #region Method SelectedItemModel

        /// <summary>
        /// The last flag sets the highlight-selected-surface mode, which defaults to false.
        /// </summary>
        public SelectedItemOnSurfaceModel(Interactive3DCanvas interactive3DCanvas, SegmentKey highlightingSegmentKey, bool acceptNonAssemblySurfaces, bool highlightSelectedSurface = false)
            : base(interactive3DCanvas, highlightingSegmentKey)
        {
            _highlightSelectedSurface = highlightSelectedSurface;
            _acceptNonAssemblySurfaces = acceptNonAssemblySurfaces;

            // The marker subsegment is created hidden and not selectable, so it never appears in a
            // shell pick and nothing draws in it by default.
            _highlightedItemSegmentKey = MarkersSegmentKey.Subsegment();
            _highlightedItemSegmentKey.GetSelectabilityControl().SetEverything(Selectability.Value.NotSelectable);
            _highlightedItemSegmentKey.GetVisibilityControl().SetEverything(false);
        }

        #endregion // Method SelectedItemModel

    }
}
