/*
 * Holds the parts chosen for packing into a container and keeps the owning packing window, the 3D
 * highlights and the shared hidden-item list in step with that choice. In Custom mode, picked
 * parts arrive as SurfacePartAssemblySelectionMessage, are wrapped as PackingPartViewModel with
 * the window's current margin, material and orientations, and are mirrored into the base class
 * SelectedItems. Later margin, material and orientation messages coming from the window's own
 * controls are copied onto every selected part. Changes to the mode, the selection or the enabled
 * state push PackEnabled, the reset flag and the preview mode back to the Packing3DViewModel taken
 * from the window passed to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Caliburn.Micro;
using SpinFire.Common;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Packing3D;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.Viewer.Managers;
using SpinFire.Viewer.Messages;
using SpinFire.Viewer.ViewModels.Markups;

namespace SpinFire.Viewer.ViewModels.Packing
{
    /// <summary>
    ///   A popup window to select the parameters for the packing of models in a container
    /// </summary>
    public class PackingPartSelectionBoxViewModel : SelectionBox3DViewModel, IDisposable, IHandle<SurfacePartAssemblySelectionMessage>,
        IHandle<MaterialMessage>, IHandle<PackingOrientationMessage>, IHandle<DimensionPackingMessage>
    {
        /// <summary>
        /// Obtained by casting the measurement window in the constructor, so it is null when that
        /// window is not a Packing3DViewModel; members dereference it without a check, so the
        /// window is expected to be one.
        /// </summary>
        private readonly Packing3DViewModel _packing3DViewModel;
        /// <summary>
        /// Subscribed in the constructor and unsubscribed in Dispose(true).
        /// </summary>
        private readonly IEventAggregator _events;
        /// <summary>
        /// Makes Dispose(bool) run its cleanup only once.
        /// </summary>
        private bool _isDisposed;
        /// <summary>
        /// Either AllParts, where the whole scene is packed, or Custom, where only
        /// SelectedPackingItems are packed.
        /// </summary>
        private SelectionMode _currentSelectionType;
        private bool _packOnlyFullModels;
        private bool _packAsFullModelEnabled;
        private bool _partsSelectionModeEnabled;
        /// <summary>
        /// Parallel to the base SelectedItems: each entry wraps one assembly item together with its
        /// own margin, material and orientations.
        /// </summary>
        private BindableCollection<PackingPartViewModel> _selectedPackingItems;
        private PackingPartViewModel _currentlySelectedPackingItem;
        private PackingPartSelectionBoxModel _packingPartSelectionBoxModel;

        /// <summary>
        /// clear Enabled, checks if there is any selected item or not,
        /// </summary>
        public override bool ClearEnabled => SelectedPackingItems.Count != 0;

        /// <summary>
        ///   Gets the model for this view model
        /// </summary>
        /// <value>
        ///   The model.
        /// </value>
        public PackingPartSelectionBoxModel PackingPartSelectionBoxModel
        {
            get { return _packingPartSelectionBoxModel; }
            set { _packingPartSelectionBoxModel = value; }
        }

        /// <summary>
        ///   Gets or sets a value indicating current selection type
        /// </summary>
        /// <value>
        ///   The CurrentSelectionType .
        /// </value>

        public SelectionMode CurrentSelectionType
        {
            get
            {
                return _currentSelectionType;
            }
            set
            {
                // Only a real change does any work, so assigning the current mode again, for
                // example through ResetCurrentSelectionType while already in AllParts, refreshes
                // nothing.
                if (_currentSelectionType != value)
                {
                    _currentSelectionType = value;

                    // Runs after the field is stored so Select sees the new mode: Custom starts
                    // picking in the canvas, any other mode only removes the highlights.
                    Select();

                    NotifyOfPropertyChange(() => CurrentSelectionType);

                    // AllParts can always be packed; Custom needs at least one chosen part, so
                    // Custom with 0 parts gives false and with 2 parts gives true.
                    _packing3DViewModel.PackEnabled =
                        value == SelectionMode.AllParts || SelectedPackingItems.Count > 0;
                    _packing3DViewModel.UpdateResetEnabledFlag();

                    // Packing a set of parts as one full model is offered only in AllParts mode.
                    PackAsFullModelEnabled = value == SelectionMode.AllParts;

                    // SetSelectedStyle(false) removes the invisible style, so AllParts shows every
                    // part in the hidden list, while Custom makes them invisible again.
                    if (value == SelectionMode.AllParts)
                    {
                        // display all custom selected items
                        foreach (AssemblyItemModel assemblyItemModel in _interactive3DCanvas.Graphics3DModel.Packing3DHiddenAssemblyItemModels)
                        {
                            SetSelectedStyle(assemblyItemModel, false);
                        }
                    }
                    else
                    {
                        // hide custom selected items
                        foreach (AssemblyItemModel assemblyItemModel in _interactive3DCanvas.Graphics3DModel.Packing3DHiddenAssemblyItemModels)
                        {
                            SetSelectedStyle(assemblyItemModel, true);
                        }
                    }

                    // The preview is refreshed first and the active view is then redrawn so both
                    // modes show their new visibility.
                    _packing3DViewModel.SetPreviewMode();

                    _interactive3DCanvas.Graphics3DModel.SelectedGraphics3DView.Update();
                }
            }
        }

        /// <summary>
        ///   Gets or sets a value indicating whether to pack only full models
        /// </summary>
        /// <value>
        ///   <c>true</c> if only full models are packed; otherwise, <c>false</c>.
        /// </value>
        public bool PackOnlyFullModels
        {
            get
            {
                return _packOnlyFullModels;
            }
            set
            {
                if (_packOnlyFullModels != value)
                {
                    _packOnlyFullModels = value;
                    NotifyOfPropertyChange(() => PackOnlyFullModels);
                }

                // Runs even when the value is unchanged, so picking single parts stays enabled
                // exactly when not restricted to full models.
                PartsSelectionModeEnabled = !_packOnlyFullModels;

                // The constructor assigns this property too, and the reset-flag update is skipped
                // while the window does not yet hold a selection box reference.
                if (_packing3DViewModel.PackingPartSelectionBoxViewModel != null)
                {
                    _packing3DViewModel.UpdateResetEnabledFlag();
                }
            }
        }


        /// <summary>
        /// shows whether is available to pack a set of parts as a full model or not.
        /// when only parts selection type is selected
        /// </summary>
        public bool PackAsFullModelEnabled
        {
            get
            {
                return _packAsFullModelEnabled;
            }
            set
            {
                if (_packAsFullModelEnabled != value)
                {
                    _packAsFullModelEnabled = value;
                    NotifyOfPropertyChange(() => PackAsFullModelEnabled);
                }
            }
        }
        /// <summary>
        /// Part selection Mode Enabled
        /// </summary>
        public bool PartsSelectionModeEnabled
        {
            get
            {
                return _partsSelectionModeEnabled;
            }
            set
            {
                if (_partsSelectionModeEnabled != value)
                {
                    _partsSelectionModeEnabled = value;
                    NotifyOfPropertyChange(() =>
                        PartsSelectionModeEnabled);
                }
            }
        }
        /// <summary>
        /// The Currently selected PackingItem from the list in the packing part selection
        /// </summary>
        public PackingPartViewModel CurrentlySelectedPackingItem
        {
            get
            {
                return _currentlySelectedPackingItem;
            }
            set
            {
                // CurrentlySelectedItem in the base class follows the wrapped assembly item and
                // becomes null when no packing item is current.
                if (_currentlySelectedPackingItem != value)
                {
                    _currentlySelectedPackingItem = value;
                    CurrentlySelectedItem = _currentlySelectedPackingItem?.AssemblyItemModel;
                }

                // Runs on every assignment, including null or an unchanged value, and always
                // leaves packing enabled.
                _packing3DViewModel.PackEnabled = true;
                _packing3DViewModel.SetPreviewMode();
            }
        }

        ///<summary>
        /// List of the Selected Packing Items only
        ///</summary>
        public BindableCollection<PackingPartViewModel> SelectedPackingItems
        {
            get
            {
                return _selectedPackingItems;
            }
            set
            {
                // A new collection also replaces the base SelectedItems with a fresh list built
                // from the wrapped assembly items, so both lists begin with the same parts.
                if (_selectedPackingItems != value)
                {
                    _selectedPackingItems = value;

                    // update selected assembly items
                    SelectedItems = new BindableCollection<AssemblyItemModel>(SelectedPackingItems.Select(p => p.AssemblyItemModel));

                    NotifyOfPropertyChange(() => SelectedPackingItems);
                }

                // Reads value.Count on every assignment, so the assigned collection must not be
                // null.
                _packing3DViewModel.PackEnabled =
                    CurrentSelectionType == SelectionMode.AllParts || value.Count > 0;

                _packing3DViewModel.UpdateResetEnabledFlag();
                _packing3DViewModel.SetPreviewMode();

            }
        }

        #region MethodOverride

        /// <summary>
        /// Converts each orientation to its enum integer in collection order, for example three
        /// selected orientations give an array of length 3; an empty collection gives an empty
        /// array.
        /// </summary>
        private static int[] GetSelectedList(ObservableCollection<PackingOrientation> orientations)
        {
            int[] list = new int[orientations.Count];

            for (int i = 0; i < orientations.Count; i++)
            {
                list[i] = (int)orientations[i].PackingOrientationType;
            }

            return list;
        }
        /// <summary>
        ///   Displays the selected orientation.
        /// </summary>
        public void DisplaySelectedOrientation()
        {
            // Display Orientation for all items
            if (CurrentSelectionType == SelectionMode.AllParts || CurrentlySelectedPackingItem == null)
            {
                // With no single part to show, orientation shells are built for every top-level
                // scene child using the window's global orientation choice.
                PackingPartSelectionBoxModel.DisplayOrientationShell(_interactive3DCanvas.Graphics3DModel.Scene.Children.Select(a => a.UniqueAssemblyId).ToArray(), GetSelectedList(_packing3DViewModel.PackingOrientation.SelectedOrientations), _packing3DViewModel.Packing3DContainerModel.InnerPackingContainer, Packing3DViewModel.StackingDirection);
                return;
            }
            // Otherwise only the current part is shown, using its own orientation choice; both
            // calls pass the same inner container and stacking direction.
            PackingPartSelectionBoxModel.DisplayOrientationShell(new[] { CurrentlySelectedItem.UniqueAssemblyId }, GetSelectedList(CurrentlySelectedPackingItem.PackingOrientation.SelectedOrientations), _packing3DViewModel.Packing3DContainerModel.InnerPackingContainer, Packing3DViewModel.StackingDirection);
        }

        /// <summary>
        /// Copies a margin value to every selected part, but only when the message comes from the
        /// window's own control of the matching direction.
        /// </summary>
        public void Handle(DimensionPackingMessage message)
        {
            switch (message.PackingDimensionControl.DimensionSpaceType)
            {
                case PackingDimensionSpaceControlViewModel.PackingDimensionSpaceType.LeftRight:
                    // A LeftRight message from any other control of that type, such as one owned
                    // by a single part, leaves the parts unchanged.
                    if (message.PackingDimensionControl == _packing3DViewModel.DimensionMargin.LeftRightControl)
                        _selectedPackingItems.Apply(a => a.Margin.LeftRight = message.Value);
                    break;
                case PackingDimensionSpaceControlViewModel.PackingDimensionSpaceType.FrontBack:
                    if (message.PackingDimensionControl == _packing3DViewModel.DimensionMargin.FrontBackControl)
                        _selectedPackingItems.Apply(a => a.Margin.FrontBack = message.Value);
                    break;
                case PackingDimensionSpaceControlViewModel.PackingDimensionSpaceType.TopBottom:
                    if (message.PackingDimensionControl == _packing3DViewModel.DimensionMargin.TopBottomControl)
                        _selectedPackingItems.Apply(a => a.Margin.TopBottom = message.Value);
                    break;
                // Unknown dimension types change nothing.
                default:
                    return;
            }
        }
        /// <summary>
        ///   Selects this instance.
        /// </summary>
        protected override void Select()
        {
            // Without a loaded model there is nothing to pick or highlight.
            if (_interactive3DCanvas.Graphics3DModel == null)
                return;

            _interactive3DCanvas.CancelMeasurements();

            // Works on a copy so paired-group items added below never enter SelectedPackingItems
            // itself.
            var packingItemList = SelectedPackingItems.ToList();

            if (PairedSelectionGroup != null)
            {
                // Items from the paired group are wrapped with no margin, material or orientation
                // copied from the window, and are appended to SelectedItems only when not already
                // present.
                packingItemList.AddRange(PairedSelectionGroup.SelectedItems.Select(a => new PackingPartViewModel(_events, _interactive3DCanvas.Graphics3DModel, _packing3DViewModel, a, _packing3DViewModel.Material.UseWeights, null)).ToList());

                // Goes over own and paired items alike; the Contains check keeps an assembly item
                // from appearing twice in SelectedItems.
                foreach (PackingPartViewModel packingPartViewModel in packingItemList)
                {
                    if (!SelectedItems.Contains(packingPartViewModel.AssemblyItemModel))
                        SelectedItems.Add(packingPartViewModel.AssemblyItemModel);
                }
            }

            // Custom mode hands the current parts to the canvas as preselected items for picking
            // in the active views.
            if (CurrentSelectionType == SelectionMode.Custom)
            {
                _interactive3DCanvas.PickPartUsingActiveViews(this, packingItemList.Select(a => a.AssemblyItemModel).ToList());
            }
            else
            {
                UpdateHighlight(false);
            }
        }


        /// <summary>
        ///   Tests whether the assembly item can be selected for packing.
        /// </summary>
        public override bool IsAssemblyItemValid(AssemblyItemModel assemblyModel)
        {
            // Any pick outside Custom mode is rejected, so
            // Handle(SurfacePartAssemblySelectionMessage) ignores clicks while AllParts is active.
            return CurrentSelectionType == SelectionMode.Custom &&
                   Packing3DViewModel.IsAssemblyItemValidForSelection(assemblyModel);
        }
        /// <summary>
        ///   Called if selection enabled changes.
        /// </summary>
        protected override void OnSelectionEnabledChanged(bool selectionEnabled)
        {
            // Turning selection off switches the highlight of the chosen parts on; turning it on
            // leaves highlights as they are.
            if (!selectionEnabled)
                UpdateHighlight(true);
            _packing3DViewModel.SetPreviewMode();
            _packing3DViewModel.UpdateResetEnabledFlag();
            _interactive3DCanvas.Graphics3DModel.SelectedGraphics3DView.Update();
        }

        /// <summary>
        ///   Clears this instance.
        /// </summary>
        public override void Clear()
        {
            // remove all highlights of selected items
            base.Clear();
            // Must come before SelectedPackingItems is emptied, because UpdateHighlight reads that
            // list to know which parts to unhighlight.
            UpdateHighlight(false);

            // display all hidden assemblies
            foreach (AssemblyItemModel assemblyItemModel in _interactive3DCanvas.Graphics3DModel.Packing3DHiddenAssemblyItemModels)
            {
                // Every entry of the shared hidden list is made visible again, not only the ones
                // this selection added.
                SetSelectedStyle(assemblyItemModel, false);
            }

            // empty all selections
            foreach (PackingPartViewModel packingPartModel in SelectedPackingItems)
            {
                // Only this selection's parts are removed from the shared hidden list, while the
                // loop above restored visibility for all of its entries.
                _interactive3DCanvas.Graphics3DModel.Packing3DHiddenAssemblyItemModels.Remove(packingPartModel.AssemblyItemModel);
            }

            SelectedPackingItems.Clear();
            SelectedItems.Clear();
            // With nothing chosen, packing is still enabled here whatever the current mode is.
            _packing3DViewModel.PackEnabled = true;

            // Also switches part picking back on through the PackOnlyFullModels setter.
            PackOnlyFullModels = false;
            _packing3DViewModel.SetPreviewMode();
            // The count is now zero, so the bound clear button must refresh.
            NotifyOfPropertyChange(() => ClearEnabled);
        }

        /// <summary>
        /// Returns to whole-scene packing, with the mode change side effects only when the mode was
        /// Custom.
        /// </summary>
        public void ResetCurrentSelectionType()
        {
            CurrentSelectionType = SelectionMode.AllParts;
        }

        /// <summary>
        ///   Removes this instance.
        /// </summary>
        public override void Remove()
        {
            // Only a current packing item is detached here; base.Remove below runs in every case.
            if (_currentlySelectedPackingItem != null)
            {
                // When a selected part is removed, its highlight is turned off
                _interactive3DCanvas.Graphics3DModel.UpdateHighlightForMeasurement(new List<AssemblyItemModel> { _currentlySelectedPackingItem.AssemblyItemModel }, false);

                // remove the item from the hidden items
                _interactive3DCanvas.Graphics3DModel.Packing3DHiddenAssemblyItemModels.Remove(_currentlySelectedPackingItem.AssemblyItemModel);
                // Restores the visible style removed when the part was picked.
                SetSelectedStyle(_currentlySelectedPackingItem.AssemblyItemModel, false);

                SelectedPackingItems.Remove(_currentlySelectedPackingItem);

                if (_currentlySelectedPackingItem != null)
                {
                    SelectedItems.Remove(_currentlySelectedPackingItem.AssemblyItemModel);
                }

                // Removing the last part in Custom mode turns packing off; in AllParts mode it
                // stays on.
                _packing3DViewModel.PackEnabled =
                    CurrentSelectionType == SelectionMode.AllParts || SelectedPackingItems.Count > 0;
                _packing3DViewModel.SetPreviewMode();
            }

            base.Remove();
        }

        /// <summary>
        ///   Handles the given material message.
        /// </summary>
        public void Handle(MaterialMessage message)
        {
            // Only the window's own material control changes the material of every selected part.
            if (message.PackingMaterialControl == _packing3DViewModel.Material)
                _selectedPackingItems.Apply(a => a.Material.SelectedMaterial = message.Material);
        }

        /// <summary>
        ///   Handles the given packing orientations message.
        /// </summary>
        public void Handle(PackingOrientationMessage message)
        {
            // Only the window's own orientation control updates every selected part's allowed
            // orientations.
            if (message.PackingOrientationControl == _packing3DViewModel.PackingOrientation)
                _selectedPackingItems.Apply(a => a.PackingOrientation.UpdateSelectedOrientations(message.Orientations));
        }
        #endregion

        /// <summary>
        ///   Handles the given message.
        /// </summary>
        public void Handle(SurfacePartAssemblySelectionMessage message)
        {
            AssemblyItemModel assemblyItemModel = message.AssemblyItem;

            // Rejects picks outside Custom mode and items Packing3DViewModel does not allow.
            if (!IsAssemblyItemValid(assemblyItemModel)) return;

            // Add the new selected assembly item model.
            PackingPartViewModel packingPartViewModel = new PackingPartViewModel(_events, _interactive3DCanvas.Graphics3DModel, _packing3DViewModel, assemblyItemModel, _packing3DViewModel.Material.UseWeights, null)
            {
                Margin = { LeftRight = _packing3DViewModel.DimensionMargin.LeftRight,  FrontBack = _packing3DViewModel.DimensionMargin.FrontBack, TopBottom = _packing3DViewModel.DimensionMargin.TopBottom },
                Material = { SelectedMaterial = _packing3DViewModel.Material.SelectedMaterial }
            };

            // The new part starts with the window's current orientation choice, just as the
            // initializer above copies margin and material.
            packingPartViewModel.PackingOrientation.UpdateSelectedOrientations(_packing3DViewModel.PackingOrientation.SelectedOrientations);

            // Both lists get the part so base-class logic and packing logic see the same
            // selection.
            SelectedPackingItems.Add(packingPartViewModel);
            SelectedItems.Add(assemblyItemModel);

            // The highlight and the measurement flag follow the base class setting for
            // highlighting on select.
            assemblyItemModel.SetHighlightForMeasurementStyle(_enableHighlightingOnSelect);
            assemblyItemModel.IsSelectedForMeasurement = _enableHighlightingOnSelect;

            NotifyOfPropertyChange(() => ClearEnabled);
            // Marking the part as selected makes it invisible in all views, and the hidden-list
            // entry below lets mode switches and Clear show it again.
            SetSelectedStyle(assemblyItemModel, true);
            // At least one part is now chosen, so packing is allowed.
            _packing3DViewModel.PackEnabled = true;

            _interactive3DCanvas.Graphics3DModel.Packing3DHiddenAssemblyItemModels.Add(packingPartViewModel.AssemblyItemModel);
        }

        /// <summary>
        /// Switches highlighting for all chosen parts in one call; with no parts the list passed is
        /// empty.
        /// </summary>
        public void UpdateHighlight(bool enable)
        {
            _interactive3DCanvas.Graphics3DModel.UpdateHighlightForMeasurement(SelectedPackingItems.Select(a => a.AssemblyItemModel).ToList(), enable);
        }

        /// <summary>
        /// For packing, "selected" means drawn with the invisible style on the default layer; null
        /// items are ignored.
        /// </summary>
        protected override void SetSelectedStyle(AssemblyItemModel assemblyItem, bool isSelected)
        {
            if (assemblyItem != null)
            {
                _interactive3DCanvas.Graphics3DModel.SetInvisibleStyleForAssemblyItemInAllViews(assemblyItem, isSelected, Graphics.Models.Views.AssemblyItemStates.SegmentStateStyle.Layer.Default);
            }
        }

        /// <summary>
        /// Clearing the list and unsubscribing happen only for explicit disposal; the flag is set
        /// on both paths so a second call does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_isDisposed) return;

            if (disposing)
            {
                _selectedPackingItems.Clear();

                _events.Unsubscribe(this);
            }

            _isDisposed = true;
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.

            Dispose(true);

            // Dispose(true) has already done all cleanup, so a finalizer run for this object is
            // suppressed.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        ///   Initializes a new instance of the <see cref="PackingPartSelectionBoxViewModel" /> class.
        /// </summary>
        public PackingPartSelectionBoxViewModel(AssemblyItemSelectionWindowViewModel measurementWindow,
            IEventAggregator events, Interactive3DCanvas interactive3DCanvas, string groupName) : base(measurementWindow,
            events, interactive3DCanvas, groupName, true)
        {
            _events = events;
            // Subscribes first so the message handlers are registered as soon as the instance
            // exists.
            _events.Subscribe(this);

            // Created before any member can read it, since ClearEnabled, Select and the handlers
            // use it without a null check.
            _selectedPackingItems = new BindableCollection<PackingPartViewModel>();


            // Set through the field so the setter's Select call and window updates do not run
            // during construction.
            _currentSelectionType = SelectionMode.AllParts;
            _packing3DViewModel = measurementWindow as Packing3DViewModel;
            PackingPartSelectionBoxModel = new PackingPartSelectionBoxModel(interactive3DCanvas.Graphics3DModel);
            // These go through the setters so bindings receive change notifications;
            // PackOnlyFullModels = false also keeps part picking enabled.
            PartsSelectionModeEnabled = true;
            PackAsFullModelEnabled = true;
            PackOnlyFullModels = false;
        }
    }
}
