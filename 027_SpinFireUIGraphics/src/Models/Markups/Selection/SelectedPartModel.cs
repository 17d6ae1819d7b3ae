/*
 * Picks whole assembly items in 3D at a configurable selection mode. On hover, Highlight resolves
 * the item under the cursor and highlights it only when it differs from the current one. On click,
 * Select succeeds only when the click resolves to the same item the hover stored, and it marks
 * that item selected for measurement. A miss in either method un-highlights and drops the current
 * item.
 */
using HPS;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Options;
using SpinFire.Graphics.Utilities;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Models.Markups.Selection
{
    public class SelectedPartModel:SelectedAssemblyModel
    {
        #region Public properties

        public override string InformationMessageResourceKey => "PickPart";
        /// <summary>
        /// Level at which a hit shell is resolved to an assembly item; it defaults to Part through
        /// the constructor.
        /// </summary>
        public SelectionModeOptionModel.SelectionMode SelectionMode { get; set; }

        #endregion

        #region Overrides

        public override bool Highlight(Interactive3DView interactiveView, MouseStateData mouseStateData)
        {
            DisposeSelectionItem();

            Component component;
            ShellKey shellKey;
            KeyPath keyPath;
            Key key;

            // SelectShell writes the hit into _selectionItem; a pick also needs a key path and a
            // selected key from that item.
            if (SelectShell(InteractiveCanvas.Graphics3DModel,
                    interactiveView.Graphics3DView, mouseStateData.WindowPoint, out _selectionItem,
                    out component,
                    out shellKey, out keyPath) && keyPath != null && _selectionItem.ShowSelectedItem(out key))
            {
                // The resolved key, not the shell, identifies the item, so hits on different
                // shells of one part resolve to the same item.
                AssemblyItemModel newAssemblyItemModel = OperatorUtilities.GetAssemblyItem(key, component, keyPath, InteractiveCanvas.Graphics3DModel, SelectionMode, true, -1);

                // The highlight is swapped only when a different item was found. The same item
                // keeps its highlight untouched, and a null lookup leaves the current item in
                // place.
                if (newAssemblyItemModel != null && newAssemblyItemModel != AssemblyItemModel)
                {
                    Highlight(false);
                    SelectedKey = key;
                    AssemblyItemModel = newAssemblyItemModel;
                    _selectedShellKey = shellKey;

                    Highlight(true);
                }

                // Any hit returns true, even when nothing changed or the lookup found no item.
                return true;
            }

            // Hovering empty space un-highlights and forgets the current item.
            if (AssemblyItemModel != null)
            {
                Highlight(false);

                AssemblyItemModel = null;
            }

            return false;
        }

        public override bool Select(Interactive3DView interactiveView, MouseStateData mouseStateData)
        {
            DisposeSelectionItem();

            Component component;
            ShellKey shellKey;
            KeyPath keyPath;
            Key key;

            if (SelectShell(InteractiveCanvas.Graphics3DModel,
                    interactiveView.Graphics3DView, mouseStateData.WindowPoint, out _selectionItem,
                    out component,
                    out shellKey, out keyPath) && keyPath != null && _selectionItem.ShowSelectedItem(out key))
            {
                AssemblyItemModel newAssemblyItemModel = OperatorUtilities.GetAssemblyItem(key, component, keyPath, InteractiveCanvas.Graphics3DModel, SelectionMode, true, -1);
                
                // The click must resolve to the exact item stored by the last hover; clicking
                // without a prior hover on that item fails.
                if (newAssemblyItemModel != null && newAssemblyItemModel == AssemblyItemModel && _selectionItem.ShowSelectedItem(out key))
                {
                    SelectedKey = key;
                    // Sets the item's IsSelectedForMeasurement flag; the hover highlight is left
                    // in place.
                    AssemblyItemModel.IsSelectedForMeasurement = true;

                    return true;
                }
            }

            // A failed click also drops the hovered item, so the next Select fails until a hover
            // succeeds again.
            if (AssemblyItemModel != null)
            {
                Highlight(false);

                AssemblyItemModel = null;
            }

            return false;
        }


        #endregion

        #region Method SelectedPartModel

        /// <summary>
        /// Defaults to selecting parts; other modes change only how hits resolve to items.
        /// </summary>
        public SelectedPartModel(Interactive3DCanvas interactive3DCanvas, SegmentKey highlightingSegmentKey, SelectionModeOptionModel.SelectionMode selectionMode = SelectionModeOptionModel.SelectionMode.Part)
            : base(interactive3DCanvas, highlightingSegmentKey)
        {
            SelectionMode = selectionMode;
        }

        #endregion // Method SelectedPartModel
    }
}
