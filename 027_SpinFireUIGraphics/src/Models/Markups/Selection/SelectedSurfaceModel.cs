/*
 * Picks a surface in the 3D view and maps it to an assembly item at Part selection level for hover
 * highlighting and click selection. Highlight is the hover step: it resolves the shell under the
 * cursor to an assembly item and switches the highlight only when that item changes. When the item
 * is a branch with unloaded surfaces, Highlight loads them and refreshes the tree instead of
 * highlighting. Select succeeds only when the clicked item is the same object Highlight stored, so
 * a hover must come before the click. Both methods clear the highlight and the stored item when
 * nothing matches.
 */
using HPS;
using SpinFire.Graphics;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Models.Markups.Selection
{
    /// <summary>
    /// Represent selected surface model
    /// </summary>
    public class SelectedSurfaceModel : SelectedAssemblyModel
    {
        /// <inheritdoc />   
        public override string InformationMessageResourceKey => "PickSurface";

        /// <inheritdoc />   
        protected override bool SelectShell(Graphics3DModel graphics3DModel, Graphics3DView graphics3DView, Point windowPoint, out SelectionItem selectionItem,
            out Component component, out ShellKey shellKey, out KeyPath keyPath)
        {
            // On success the base outputs are passed through unchanged.
            if (base.SelectShell(graphics3DModel, graphics3DView, windowPoint, out selectionItem, out component, out shellKey, out keyPath))
            {
                return true;
            }

            // On failure the selection item, component and shell key are forced to null, while
            // keyPath keeps whatever the base call set.
            selectionItem = null;
            component = null;
            shellKey = null;
            return false;
        }

        /// <inheritdoc />   
        public override bool Highlight(Interactive3DView interactive3DView, MouseStateData mouseStateData)
        {
            // The old selection item is disposed before the out argument replaces the field.
            DisposeSelectionItem();

            // The conditions run left to right, so keyPath is checked for null before
            // ShowSelectedItem is asked for the selected key.
            if (SelectShell(InteractiveCanvas.Graphics3DModel, interactive3DView.Graphics3DView,
                    mouseStateData.WindowPoint, out _selectionItem, out var component, out var shellKey,
                    out var keyPath) && keyPath != null && _selectionItem.ShowSelectedItem(out var selectedKey))
            {
                // The key is resolved to an assembly item at Part selection mode, and the trailing
                // arguments are fixed.
                var assemblyItemModel = SpinFire.Graphics.Utilities.OperatorUtilities.GetAssemblyItem(selectedKey, component, keyPath,
                    InteractiveCanvas.Graphics3DModel,
                    SpinFire.Graphics.Models.Options.SelectionModeOptionModel.SelectionMode.Part, false, -1, false);
                // The property pattern matches only branch items whose HasUnloadedSurfaces is
                // true.
                if (assemblyItemModel is AssemblyBranchItemModel { HasUnloadedSurfaces : true } tempBranch)
                {
                    tempBranch.LoadSurfaces();
                    if (tempBranch.AssemblyBranchItemViewModel == null)
                    {
                        // A branch with no view model of its own refreshes children from the
                        // scene's root view model instead.
                        InteractiveCanvas.Graphics3DModel.Scene.AssemblyBranchItemViewModel.ForceGetChildren();
                    }
                    else
                    {
                        tempBranch.AssemblyBranchItemViewModel.ForceGetChildren();
                    }

                    // Clearing the flag means the next hover over this branch skips loading and
                    // goes on to normal highlighting.
                    tempBranch.HasUnloadedSurfaces = false;
                    tempBranch.AssemblyBranchItemViewModel?.NotifyOfUnloadedSurfacesStatusChanged();
                    InteractiveCanvas.Graphics3DModel.OnVisibilityChanged(tempBranch);
                    // This pass returns false after loading and highlights nothing, leaving any
                    // earlier highlight as it was.
                    return false;
                }

                // The comparison is by reference, so hovering within the same item keeps the
                // current highlight without toggling it.
                if (assemblyItemModel != AssemblyItemModel)
                {
                    // The old item is unhighlighted before the fields change, so Highlight(false)
                    // acts on the previous item and Highlight(true) on the new one.
                    Highlight(false);
                    SelectedKey = selectedKey;
                    AssemblyItemModel = assemblyItemModel;
                    _selectedShellKey = shellKey;
                    Highlight(true);
                }

                return true;
            }

            // Nothing valid is under the cursor, so any existing highlight is dropped.
            if (AssemblyItemModel != null)
            {
                Highlight(false);
                AssemblyItemModel = null;
            }

            return false;
        }

        /// <inheritdoc />   
        public override bool Select(Interactive3DView interactive3DView, MouseStateData mouseStateData)
        {
            // The old selection item is disposed before the out argument replaces the field.
            DisposeSelectionItem();

            // The final clause compares against the item stored by the last Highlight, so clicking
            // an item other than the hovered one fails.
            if (SelectShell(InteractiveCanvas.Graphics3DModel, interactive3DView.Graphics3DView, mouseStateData.WindowPoint,
                    out _selectionItem, out var component, out var shellKey, out var keyPath)
                && keyPath != null
                && _selectionItem.ShowSelectedItem(out var selectedKey)
                && SpinFire.Graphics.Utilities.OperatorUtilities.GetAssemblyItem(selectedKey, component, keyPath, InteractiveCanvas.Graphics3DModel,
                    SpinFire.Graphics.Models.Options.SelectionModeOptionModel.SelectionMode.Part, false, -1, false) == AssemblyItemModel)
            {
                SelectedKey = selectedKey;

                // Measurement selection is marked only when EnableHighlightingOnSelect is true.
                AssemblyItemModel.IsSelectedForMeasurement = EnableHighlightingOnSelect;

                return true;
            }

            // A failed click clears the hover state as well.
            if (AssemblyItemModel != null)
            {
                Highlight(false);
                AssemblyItemModel = null;
            }

            return false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectedSurfaceModel"/> class.
        /// </summary>
        /// <param name="interactive3DCanvas"></param>
        /// <param name="highlightingSegmentKey"></param>
        public SelectedSurfaceModel(Interactive3DCanvas interactive3DCanvas, SegmentKey highlightingSegmentKey)
            : base(interactive3DCanvas, highlightingSegmentKey)
        {
        }
    }
}
