/*
 * Picks one shell of an assembly in a 3D view and drives measurement highlighting on an attached
 * AssemblyItemModel. SetItem discards the previous selection item, then
 * OperatorUtilities.SelectShell fills the selection item, shell key and selection point from the
 * mouse's window point. Two flags gate highlighting: EnableHighlighting switches it off entirely,
 * and EnableHighlightingOnSelect keeps an item that is marked as selected for measurement from
 * losing its highlight. Turning either flag off clears the highlight and the measurement mark on
 * the item model. SetupGraphicsViewSettings pushes face visibility and face selectability onto the
 * view, and RestoreGraphicsViewSettings pops them, so the two calls must be paired.
 */
using HPS;
using SpinFire.Graphics;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Utilities;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Models.Markups.Selection
{
    public class SelectedAssemblyModel : SelectedSingleItemModel<Interactive3DCanvas, Interactive3DView>
    {
        /// <summary>
        /// Makes Dispose run the reset and the base disposal at most once.
        /// </summary>
        private bool _isSelectedProductDisposed;
        private bool _enableHighlightingOnSelect;
        private bool _enableHighlighting;
        /// <summary>
        /// These fields are protected so that selection calls, including overrides of SelectShell,
        /// can fill them directly as out arguments.
        /// </summary>
        protected ShellKey _selectedShellKey;
        protected Point? _selectionPoint;
        private AssemblyItemModel _assemblyItemModel;

        private Key _selectedKey;
        private Key[] _excludeFromSelectionKeyList;

        public AssemblyItemModel AssemblyItemModel
        {
            get { return _assemblyItemModel; }
            set { _assemblyItemModel = value; }
        }

        public bool EnableHighlightingOnSelect
        {
            get { return _enableHighlightingOnSelect; }
            set
            {
                // Acts only when the value actually changes, so setting the same value again
                // leaves the item model untouched.
                if (_enableHighlightingOnSelect != value)
                {
                    _enableHighlightingOnSelect = value;
                    // Switching select-driven highlighting off while highlighting is on removes
                    // both the highlight and the measurement mark from the current item. Otherwise
                    // the item would stay lit with nothing left to clear it.
                    if (!_enableHighlightingOnSelect && _enableHighlighting)
                    {
                        if (AssemblyItemModel != null)
                        {
                            AssemblyItemModel.SetHighlightForMeasurementStyle(false);
                            AssemblyItemModel.IsSelectedForMeasurement = false;
                        }


                    }
                }
            }
        }

        public bool EnableHighlighting
        {
            get { return _enableHighlighting; }
            set
            {
                if (_enableHighlighting != value)
                {
                    _enableHighlighting = value;
                    // Switching highlighting off always clears the item's highlight and
                    // measurement mark, whatever EnableHighlightingOnSelect is.
                    if (!_enableHighlighting && _assemblyItemModel != null)
                    {
                        _assemblyItemModel.SetHighlightForMeasurementStyle(false);
                        _assemblyItemModel.IsSelectedForMeasurement = false;
                    }
                }
            }
        }

        public Key SelectedKey
        {
            get { return _selectedKey; }
            protected set { _selectedKey = value; }
        }

        public Key[] ExcludeFromSelectionKeyList
        {
            get { return _excludeFromSelectionKeyList; }
            set { _excludeFromSelectionKeyList = value; }
        }

        public ShellKey SelectedShellKey
        {
            get { return _selectedShellKey; }
        }

        public Point? SelectionPoint
        {
            get { return _selectionPoint; }
        }

        public override string InformationMessageResourceKey
        {
            get { return "PickAssembly"; }
        }

        #region
        /// <summary>
        /// Overridable shell pick. It selects against the canvas's Graphics3DModel and writes the
        /// hit location straight into _selectionPoint.
        /// </summary>
        protected virtual bool SelectShell(Graphics3DModel graphics3DModel, Graphics3DView graphics3DView, Point windowPoint,
                                           out SelectionItem selectionItem, out Component component, out ShellKey shellKey, out KeyPath keyPath)
        {
            return OperatorUtilities.SelectShell(InteractiveCanvas.Graphics3DModel, graphics3DView,
                                                 windowPoint, out selectionItem, out shellKey,
                                                 out component, out _selectionPoint, out keyPath, false);
        }

        #endregion


        protected override void Dispose(bool disposing)
        {
            // A second Dispose call returns here before reaching the base class.
            if (_isSelectedProductDisposed) return;

            if (disposing)
            {
                ResetGraphicItems();
            }
            _isSelectedProductDisposed = true;
            base.Dispose(disposing);
        }
        /// <summary>
        /// The measurement mark is cleared before un-highlighting, and the order matters.
        /// Highlight(false) skips items still marked as selected while EnableHighlightingOnSelect
        /// is on. With both flags true and the mark already cleared, the test !true || false ||
        /// !false is true, so the highlight is removed.
        /// </summary>
        public override void ResetGraphicItems()
        {
            if (_assemblyItemModel != null)
                _assemblyItemModel.IsSelectedForMeasurement = false;

            if (EnableHighlighting && EnableHighlightingOnSelect)
                this.Highlight(false);
        }

        /// <summary>
        /// Calls OperatorUtilities.SelectShell directly rather than the overridable SelectShell,
        /// and discards the component and key path it returns.
        /// </summary>
        public override void SetItem(Interactive3DView interactive3DView, MouseStateData mouseStateData)
        {
            DisposeSelectionItem();
            Component component;
            KeyPath kp;
            OperatorUtilities.SelectShell(InteractiveCanvas.Graphics3DModel, interactive3DView.Graphics3DView,
                                          mouseStateData.WindowPoint,
                                          out _selectionItem, out _selectedShellKey, out component,
                                          out _selectionPoint, out kp, false);
        }

        protected override void Highlight(bool enable)
        {
            // With highlighting disabled, neither turning on nor turning off reaches the item
            // model.
            if(!_enableHighlighting) return;
           

            if (_assemblyItemModel != null)
            {
                // Turning on is always applied. Turning off is skipped only when both on-select
                // highlighting is on and the item is marked as selected for measurement. Example:
                // a marked item that was hovered and then left keeps its highlight.
                if (!_enableHighlightingOnSelect || enable || !_assemblyItemModel.IsSelectedForMeasurement)
                    _assemblyItemModel.SetHighlightForMeasurementStyle(enable);
            }
        }

        public SelectedAssemblyModel(Interactive3DCanvas interactive3DCanvas, SegmentKey highlightingSegmentKey)
            : base(interactive3DCanvas, highlightingSegmentKey)
        {
            // Both highlighting flags start enabled.
            _enableHighlightingOnSelect = true;
            _enableHighlighting = true;
        }
        public override void SetupGraphicsViewSettings(Interactive3DView interactive3DView)
        {
            // Base settings are pushed first, and RestoreGraphicsViewSettings undoes them in
            // reverse order with the base restore last.
            base.SetupGraphicsViewSettings(interactive3DView);
            interactive3DView.Graphics3DView.PushVisibility(new VisibilityKit().SetFaces(true));
            // Forces faces to be selectable, starting from the view's disabled-selectability
            // settings, so the shell pick can hit faces.
            interactive3DView.Graphics3DView.PushSelectabilitySafe(GraphicsView.DisabledSelectability.SetFaces(Selectability.Value.ForcedOn));
            interactive3DView.Graphics3DView.Update();
            
        }

        public override void RestoreGraphicsViewSettings(Interactive3DView interactive3DView)
        {
            interactive3DView.Graphics3DView.PopVisibility();
            interactive3DView.Graphics3DView.PopSelectabilitySafe();
            interactive3DView.Graphics3DView.Update();
            base.RestoreGraphicsViewSettings(interactive3DView);
        }
    }
}
