/*
 * View model for one node of a 3D assembly tree. It wraps an AssemblyItemModel and registers
 * itself on that model, then exposes the tree's visibility checkbox, selection, highlighting,
 * renaming and per-selection display settings to the UI. Most commands only publish an
 * AssemblyTreeMessage or a similar message on the event aggregator for handlers outside this
 * class. Settings that act on the whole selection read or write every item in the browser's
 * SelectionModel and then clear the selection. Localized strings are looked up once, cached in
 * static fields, and reloaded only after ResetTranslations clears them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Messages;
using SpinFire.Common.Models;
using SpinFire.Common.Transactions;
using SpinFire.Common.Utilities;
using SpinFire.Common.ViewModels;
using SpinFire.Controls.TreeListView;
using SpinFire.Graphics;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Models.Views.AssemblyItemStates;
using SpinFire.IO.Options.Visualization;
using SpinFire.UI.Graphics.Messages;
using SpinFire.Viewer.Messages;
using SpinFire.Viewer.Transactions;
using Application = System.Windows.Application;
using SpinFire.IO.Data.Markups.Linear;

#pragma warning disable 1591

namespace SpinFire.Viewer.ViewModels.Assembly
{
    public class AssemblyItemViewModel : PropertyChangedBase, 
        IAssemblyItemViewModel, 
        ISelectable,
        IEditable,
        IGroupType,
        IDragDroppable, 
        ITreeSort
    {
        #region ISelectable, IDragDroppable, IEditable, IGroupType, ITreeSort Interface
        /// <summary>
        /// Explicit ISelectable parent, so tree selection logic can walk up to the branch that
        /// holds this node.
        /// </summary>
        ISelectable ISelectable.Parent
        {
            get
            {
                return _parent;
            }
        }

        /// <summary>
        /// Forwards to the wrapped model; SetMaterial assigns it on every selected item, and
        /// Materials reads it as a fallback.
        /// </summary>
        private MaterialViewModel SelectedMaterial
        {
            get
            {
                return _assemblyItemModel.SelectedMaterial;
            }
            set
            {
                _assemblyItemModel.SelectedMaterial = value;
            }
        }

        /// <summary>
        /// Lazily cached: the resource is looked up on the first read only, and ResetTranslations
        /// sets the cache back to null so the next read queries the resources again.
        /// </summary>
        protected static string HideTranslation
        {
            get
            {
                return _hideTranslation ?? (_hideTranslation =
                           Application.Current.TryFindResource("Hide").ToString());
            }
        }

        protected static string ShowTranslation
        {
            get
            {
                return _showTranslation ?? (_showTranslation =
                           Application.Current.TryFindResource("Show").ToString());
            }
        }

        /// <summary>
        /// Empty in this class; it is passed into TitleText as the type label, so subclasses
        /// override it to name their item type.
        /// </summary>
        protected virtual string TypeText
        {
            get
            {
                return string.Empty;
            }
        }

        public static string TitleItemTextTranslation
        {
            get
            {
                return _titleItemTextTranslation ?? (_titleItemTextTranslation =
                           Application.Current.TryFindResource("TitleItemText").ToString());
            }
        }

        public static string HideSelectedItemsTranslation
        {
            get
            {
                return _hideSelectedItemsTranslation ?? (_hideSelectedItemsTranslation =
                           Application.Current.TryFindResource("HideSelectedItems").ToString());
            }
        }

        public static string ShowSelectedItemsTranslation
        {
            get
            {
                return _showSelectedItemsTranslation ?? (_showSelectedItemsTranslation =
                           Application.Current.TryFindResource("ShowSelectedItems").ToString());
            }
        }

        /// <summary>
        /// The four type flags are OR-ed into one mask, and a bitwise AND tests whether the item's
        /// type has any of them. For example, Type = OpenShell leaves a nonzero result and returns
        /// true, while a type with none of the four bits gives 0 and returns false.
        /// </summary>
        public virtual bool ThisOrChildrenSurfaceOrShell
        {
            get
            {
                const AssemblyItemModel.AssemblyItemType surfaceOrShell =
                    AssemblyItemModel.AssemblyItemType.Surface |
                    AssemblyItemModel.AssemblyItemType.OpenShell |
                    AssemblyItemModel.AssemblyItemType.SurfaceGroup |
                    AssemblyItemModel.AssemblyItemType.ShellGroup;

                return (AssemblyItemModel.Type & surfaceOrShell) != 0;
            }
        }

        public static string HideShowItemTranslation
        {
            get
            {
                return _hideShowItemTranslation ?? (_hideShowItemTranslation =
                           Application.Current.TryFindResource("HideShowItemString").ToString());
            }
        }

        public virtual bool IsCollapseExpandVisible
        {
            get
            {
                return false;
            }
        }

        public virtual bool CanBeDropped
        {
            get
            {
                return true;
            }
        }

        public virtual bool CanBeDragged
        {
            get
            {
                // Dragging is switched on or off by one application-wide setting, not per item.
                return ApplicationProperties.IsAssemblyTreeDragAndDropAndTransformWithCopyEnabled;
            }
        }

        public virtual bool CanBeTransformed
        {
            get
            {
                return false;
            }
        }

        public virtual bool CanBeRenamed
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Subclasses return their own id; this class returns 1.
        /// </summary>
        public virtual int TypeId
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// Three-state checkbox value taken directly from the model's nullable visibility, where
        /// null is the partial state between shown and hidden.
        /// </summary>
        public bool? IsChecked
        {
            get
            {
                return _assemblyItemModel.IsVisible;
            }
            set
            {
                // The undo transaction records the new and old visibility before the model
                // changes; building it after the assignment would capture the new value as the old
                // one. Null counts as visible on both sides because of the != false tests.
                AssemblyItemModel.Graphics3DModel.Push(new AssemblyItemVisibilityTransaction(AssemblyItemModel, value != false, AssemblyItemModel.IsVisible != false));
                AssemblyItemModel.IsVisible = value;
                // The section cut is rebuilt and the active 3D view redrawn so the visibility
                // change appears at once.
                _graphics3DModel.RefreshSectionCut();
                _graphics3DModel.SelectedGraphics3DView.Update();
            }
        }

        #endregion ISelectable, IDragDroppable, IEditable, IGroupType, ITreeSort Interface

        /// <summary>
        /// Static caches for the lazily loaded translation properties; ResetTranslations clears
        /// each of them.
        /// </summary>
        private static string _hideTranslation;
        private static string _showTranslation;
        private static string _titleItemTextTranslation;
        private static string _hideSelectedItemsTranslation;
        private static string _showSelectedItemsTranslation;
        private static string _hideShowItemTranslation;

        protected readonly ICustomMainWindowManager _windowManager;
        protected readonly IEventAggregator _events;
        protected readonly Graphics3DModel _graphics3DModel;

        /// <summary>
        /// The wrapped model; both constructors set its AssemblyItemViewModel back-reference to
        /// this instance.
        /// </summary>
        protected readonly AssemblyItemModel _assemblyItemModel;
        /// <summary>
        /// Tree parent; null for a root node. Remove, ExpandParent, AncestorInList and the ancestor
        /// walks all go through it.
        /// </summary>
        protected AssemblyBranchItemViewModel _parent;

        private bool _isSelected;

        /// <summary>
        /// True while the tree shows an inline rename editor for this node.
        /// </summary>
        private bool _isEditing;
        /// <summary>
        /// Backing store for DisplayName, which holds the name being edited; it is written to Name
        /// when editing ends.
        /// </summary>
        private string _savedName;

        /// <summary>
        /// Shared with subclasses and cleared by ResetTranslations.
        /// </summary>
        protected static string _showAllPartsTranslation;

        /// <summary>
        /// Owning tree browser; it supplies the current selection, the material list, the
        /// held-notification list and the additional-column settings.
        /// </summary>
        protected readonly Browser3DAssemblyViewModel _browser3DAssemblyViewModel;
        protected bool _isEnabled;
        private bool _isSecondarilyHighlighted;

        /// <summary>
        /// Computed once in the constructor; it stays null when the extra column is off or the item
        /// has no matching attribute.
        /// </summary>
        private readonly string _additionalColumnValue;

        /// <summary>
        /// Transform reset is refused for single surface and open-shell items; any other type may
        /// have its transform reset.
        /// </summary>
        public virtual bool IsTransformResetAllowed
        {
            get
            {
                return
                    AssemblyItemModel.Type != AssemblyItemModel.AssemblyItemType.Surface &&
                    AssemblyItemModel.Type != AssemblyItemModel.AssemblyItemType.OpenShell;
            }
        }

        public virtual bool IsRenderModeResetAllowed
        {
            get
            {
                return true;
            }
        }

		public virtual bool CanBeResetToDefault
        {
            get
            {
                // The transform is counted only when it is both allowed for this type and actually
                // changed; any changed render mode, alpha or color also enables the reset.
                return (IsTransformResetAllowed && CanTransformBeReset) || CanRenderModeBeReset || CanAlphaBeReset || CanColorBeReset;
            }
        }

        public bool CanFrontColorBeReset
        {
            get
            {
                // The flag is nullable, so null counts as changed here and enables the reset.
                return AssemblyItemModel.IsFrontFaceColorChanged != false;
            }
        }

        public bool CanBackColorBeReset
        {
            get
            {
                return AssemblyItemModel.IsBackFaceColorChanged != false;
            }
        }

        public bool CanColorBeReset
        {
            get
            {
                return CanFrontColorBeReset || CanBackColorBeReset;
            }
        }

        public bool CanAlphaBeReset
        {
            get
            {
                return AssemblyItemModel.IsAlphaChanged != false;
            }
        }

        public bool CanRenderModeBeReset
        {
            get
            {
                return AssemblyItemModel.IsRenderModeChanged != false;
            }
        }

        public bool CanTransformBeReset
        {
            get
            {
                // When the item has no branch model, the null-conditional yields null, and null !=
                // false evaluates to true, so the reset is offered.
                return AssemblyItemModel.AssemblyBranchItemModel?.IsTransformed != false;
            }
        }

        public AssemblyItemModel AssemblyItemModel
        {
            get
            {
                return _assemblyItemModel;
            }
        }

        public AssemblyItemViewModel Parent
        {
            get
            {
                return _parent;
            }
        }

        IAssemblyItemViewModel IAssemblyItemViewModel.Parent
        {
            get
            {
                return _parent;
            }
        }

        public IAssemblyBranchItemViewModel AssemblyBranchItemViewModel
        {
            get
            {
                // Reaches the branch view model through the model chain; it is null if the model
                // or its branch model is null.
                return AssemblyItemModel?.AssemblyBranchItemModel?.AssemblyBranchItemViewModel;
            }
        }

        public string Name
        {
            get
            {
                return _assemblyItemModel.Name;
            }
            set
            {
                // The model is renamed and a change notification raised only when the value
                // differs, which avoids extra notifications.
                if (!_assemblyItemModel.Name.Equals(value))
                {
                    _assemblyItemModel.ChangeName(value);
                    NotifyOfPropertyChange(() => Name);
                }
            }
        }

        string IAssemblyItemViewModel.Name
        {
            get
            {
                return Name;
            }
            set
            {
                // The interface setter also updates DisplayName, so both the committed name and
                // the editable name match afterwards.
                Name = value;
                DisplayName = value;
            }
        }

        // From ISelectable.
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                // Repeated assignments of the current value return here, so views are not flagged
                // and no message is sent again.
                if (value == _isSelected)
                    return;

                _isSelected = value;
                // Marks the browser's 3D views for redraw after any selection change.
                BrowserCommonViewModel.ViewsNeedUpdate = true;

                // Only visible or partly visible items change their highlight style; fully hidden
                // items keep theirs.
                if (_assemblyItemModel.IsVisible != false)
                {
                    SetHighlightStyle(value);
                }

                // A selection message is published only when selecting, not when deselecting, and
                // never for items already chosen for measurement or for curves.
                if (value && !_assemblyItemModel.IsSelectedForMeasurement && _assemblyItemModel.Type != AssemblyItemModel.AssemblyItemType.Curve)
                {
                    _events.PublishOnUIThread(new SurfacePartAssemblySelectionMessage(AssemblyItemModel));
                }

                NotifyOfPropertyChange(() => IsSelected);
            }
        }

        // Some derived classes are not selectable.
        public virtual bool CanBeSelected
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// A second highlight level separate from selection; it raises a notification only when the
        /// value changes.
        /// </summary>
        public bool IsSecondarilyHighlighted
        {
            get
            {
                return _isSecondarilyHighlighted;
            }
            set
            {
                if (_isSecondarilyHighlighted != value)
                {
                    _isSecondarilyHighlighted = value;
                    NotifyOfPropertyChange(() => IsSecondarilyHighlighted);
                }
            }
        }

        public void ClearSecondaryHighlight()
        {
            IsSecondarilyHighlighted = false;
        }

        // From IEditable.
        public virtual bool IsEditing
        {
            get
            {
                return _isEditing;
            }
            set
            {
                if (value == _isEditing)
                    return;

                _isEditing = value;
                NotifyOfPropertyChange(() => IsEditing);

                // When editing ends, a blank DisplayName is first reset to the current Name, and
                // then DisplayName is committed through Name. For example, if the user clears the
                // box while the name is "Bolt", DisplayName becomes "Bolt" and Name stays "Bolt";
                // typing "Nut" renames the model to "Nut".
                if (!_isEditing)
                {
                    if (string.IsNullOrWhiteSpace(DisplayName))
                        DisplayName = Name;
                    Name = _savedName;
                }
            }
        }

        // From IEditable.
        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                if (value == _isEnabled)
                    return;

                _isEnabled = value;
                NotifyOfPropertyChange(() => IsEnabled);
            }
        }

        // From IEditable.
        public virtual string DisplayName
        {
            get
            {
                return _savedName;
            }
            set
            {
                // TitleText is built from DisplayName, so both are notified together.
                if (value != _savedName)
                {
                    _savedName = value;
                    NotifyOfPropertyChange(() => DisplayName);
                    NotifyOfPropertyChange(() => TitleText);
                }
            }
        }

        public string ShowOrHideSelectedItemsText
        {
            get
            {
                // Only the unchecked state offers "show"; checked and partial both offer "hide".
                return IsChecked == false ? ShowSelectedItemsTranslation : HideSelectedItemsTranslation;
            }
        }

        public virtual string TitleText
        {
            get
            {
                // Arguments fill the translated template in order: type label, the "Name"
                // resource, then the display name with each underscore doubled so WPF shows it as
                // a literal character and not as an access-key marker.
                return string.Format(
                    TitleItemTextTranslation,
                    TypeText,
                    Application.Current.TryFindResource("Name"),
                    DisplayName.Replace("_", "__"));
            }
        }

        public virtual string ShowOrHideText
        {
            get
            {
                // Unlike the other texts, this one looks up the resource on every call and does
                // not use the static cache.
                if (IsChecked == false)
                    return Application.Current.TryFindResource("Show").ToString();

                return Application.Current.TryFindResource("Hide").ToString();
            }
        }

        private static string _showOnlyTranslation;
        private static string _onlyTranslation;

        private static string ShowOnlyTranslation
        {
            get
            {
                return _showOnlyTranslation ?? (_showOnlyTranslation = Application.Current.TryFindResource("ShowOnlyText").ToString());
            }
        }

        private static string OnlyTranslation
        {
            get
            {
                return _onlyTranslation ?? (_onlyTranslation = Application.Current.TryFindResource("Only").ToString());
            }
        }

        public virtual string ShowOnlyText
        {
            get
            {
                // Builds the text from three cached translations: the template, "show" and "only".
                return string.Format(ShowOnlyTranslation, ShowTranslation, OnlyTranslation);
            }
        }

        public virtual bool CanCollapseAll
        {
            get
            {
                return true;
            }
        }

        public bool ContainsGeometry
        {
            get
            {
                // Reports on the whole current selection, not only this node: it is true only if
                // every selected item contains geometry, and true when nothing is selected.
                return _browser3DAssemblyViewModel.SelectionModel.SelectedItems.All(a => a.AssemblyItemModel.ContainsGeometry());
            }
        }

        public bool IsSectionEnabled
        {
            get
            {
                return _graphics3DModel.SectionCutModel.IsEnabled;
            }
        }

        public bool ShowCutMaterial
        {
            get
            {
                // Shown as on only when no selected item hides cut material.
                return !_browser3DAssemblyViewModel.SelectionModel.SelectedItems.Any(a => a.AssemblyItemModel.HideCutMaterial);
            }
            set
            {
                // Applies the setting to every selected item, publishes the scene's resulting
                // cut-material state, then clears the selection and redraws.
                foreach (AssemblyItemViewModel item in _browser3DAssemblyViewModel.SelectionModel.SelectedItems)
                {
                    item.AssemblyItemModel.HideCutMaterial = !value;
                }
                _events.PublishOnUIThread(new SectionCutMaterialMessage(!_graphics3DModel.Scene.HideCutMaterial));
                _browser3DAssemblyViewModel.ClearSelectionAndUpdateCanvas();
            }
        }

        public bool DisplayPoints
        {
            get
            {
                // True if any selected item shows points; the setter writes the same value to all
                // selected items.
                return _browser3DAssemblyViewModel.SelectionModel.SelectedItems.Any(a => a.AssemblyItemModel.DisplayPoints);
            }
            set
            {
                foreach (AssemblyItemViewModel item in _browser3DAssemblyViewModel.SelectionModel.SelectedItems)
                {
                    item.AssemblyItemModel.DisplayPoints = value;
                }
                _browser3DAssemblyViewModel.ClearSelectionAndUpdateCanvas();
            }
        }

        public bool DisplayWireframe
        {
            get
            {
                return _browser3DAssemblyViewModel.SelectionModel.SelectedItems.Any(a => a.AssemblyItemModel.DisplayCurveAndPolyWire);
            }
            set
            {
                foreach (AssemblyItemViewModel item in _browser3DAssemblyViewModel.SelectionModel.SelectedItems)
                {
                    item.AssemblyItemModel.DisplayCurveAndPolyWire = value;
                }
                _browser3DAssemblyViewModel.ClearSelectionAndUpdateCanvas();
            }
        }

        public bool DisplaySurfacesAndSolids
        {
            get
            {
                return _browser3DAssemblyViewModel.SelectionModel.SelectedItems.Any(a => a.AssemblyItemModel.DisplaySurfacesAndSolids);
            }
            set
            {
                foreach (AssemblyItemViewModel item in _browser3DAssemblyViewModel.SelectionModel.SelectedItems)
                {
                    item.AssemblyItemModel.DisplaySurfacesAndSolids = value;
                }
                _browser3DAssemblyViewModel.ClearSelectionAndUpdateCanvas();
            }
        }

        public bool IsGraphicsModelLoadedPartially
        {
            get
            {
                return _graphics3DModel.IsLoadedPartially;
            }
        }

        public string AdditionalColumnValue => _additionalColumnValue;

        public bool UseAdditionalColumn
        {
            get
            {
                // The column shows only when the browser exists, enables it, and this item found a
                // non-empty attribute value in the constructor.
                return _browser3DAssemblyViewModel?.UseAdditionalColumn == true &&
                       !string.IsNullOrEmpty(AdditionalColumnValue);
            }
        }

        public bool SelectedItemsCanBeAdded
        {
            get
            {
                return _browser3DAssemblyViewModel?.SelectedItemsCanBeAdded == true;
            }
        }

        public bool SelectedItemsCanBeDeleted
        {
            get
            {
                return _browser3DAssemblyViewModel?.SelectedItemsCanBeDeleted == true;
            }
        }

        public List<MaterialViewModel> Materials
        {
            get
            {
                // Groups the browser's materials by Key and keeps the first of each group, so
                // duplicate keys collapse into one entry; the result is null when there is no
                // browser.
                var materialsDictionary = _browser3DAssemblyViewModel?.Materials
                    .GroupBy(a => a.Key).ToDictionary(a => a.Key, a => a.First());
                if (materialsDictionary != null)
                {
                    // Every material is deselected first, so only the ones chosen below end up
                    // selected.
                    materialsDictionary.Values.Apply(b => b.Deselect());

                    // The graphics model's selected material serves as the base material for parts
                    // that have no material of their own; it is null when its key is not in the
                    // list.
                    materialsDictionary.TryGetValue(_graphics3DModel.SelectedMaterial.Key, out var baseMaterialViewModel);

                    var selectedAssemblyItemMaterials = new Dictionary<string, MaterialViewModel>();
                    var needBaseMaterial = false;
                    // Walks the parts of every selected item and collects their distinct materials
                    // by key. For example, parts with materials A, A and none give {A} and set
                    // needBaseMaterial, so the base material is added as well.
                    foreach (var assemblyItemViewModel in _browser3DAssemblyViewModel.SelectionModel.SelectedItems)
                    {
                        var assemblyItemParts = AssemblyItemModel
                            .GetAssemblyItemParts(assemblyItemViewModel.AssemblyItemModel?.AssemblyBranchItemModel);
                        foreach (var assemblyBranchItemModel in assemblyItemParts)
                        {
                            var materialViewModel = assemblyBranchItemModel.SelectedMaterial;
                            if (materialViewModel != null)
                                selectedAssemblyItemMaterials[materialViewModel.Key] = materialsDictionary[materialViewModel.Key];
                            else if (baseMaterialViewModel != null)
                                needBaseMaterial = true;
                        }
                    }
                    if (needBaseMaterial)
                        selectedAssemblyItemMaterials[baseMaterialViewModel.Key] = baseMaterialViewModel;
                    // If any materials were collected, each is selected; otherwise this item's own
                    // material is selected, or the base material when it has none.
                    if (selectedAssemblyItemMaterials.Count > 0)
                        selectedAssemblyItemMaterials.Values.Apply(a => a?.Select(Enumerable.Empty<MaterialViewModel>()));
                    else
                        (SelectedMaterial ?? baseMaterialViewModel)?.Select(Enumerable.Empty<MaterialViewModel>());
                }

                return materialsDictionary?.Values.ToList();
            }
        }

        public void SetMaterial(MaterialViewModel materialViewModel)
        {
            // Resolves the argument by key to the browser's own instance, then assigns that
            // instance to every selected item; nothing changes when no key matches.
            var materialViewModelSelected = _browser3DAssemblyViewModel.Materials.Find(a => a.Key == materialViewModel.Key);
            if (materialViewModelSelected != null)
            {
                foreach (var item in _browser3DAssemblyViewModel.SelectionModel.SelectedItems)
                {
                    item.SelectedMaterial = materialViewModelSelected;
                }
            }
        }

        private void SetHighlightStyle(bool highlight)
        {
            _assemblyItemModel.SetHighlightStyle(highlight);
        }

        object ITreeSort.GetSortingValue(string propertyName)
        {
            return GetSortingValue(propertyName);
        }

        void IAssemblyItemViewModel.Remove()
        {
            Remove();
        }

        protected bool IsAnyParentSelected()
        {
            // Recurses up the parent chain and stops at the first selected ancestor or at the
            // root.
            return Parent != null && (Parent.IsSelected || Parent.IsAnyParentSelected());
        }


        protected object GetSortingValue(string propertyName)
        {
            // Reads the named public property by reflection for tree sorting; it returns null when
            // this runtime type has no such property.
            return GetType().GetProperty(propertyName)?.GetValue(this, null);
        }

        protected void Remove()
        {
            // Detaches this node from its parent's Children collection; it needs a non-null
            // parent.
            _parent.Children.Remove(this);
        }

        /// <summary>
        /// Clears every cached translation, including the subclass-shared show-all-parts text, so
        /// the next reads load fresh resources.
        /// </summary>
        public static void ResetTranslations()
        {
            _hideSelectedItemsTranslation = null;
            _showSelectedItemsTranslation = null;
            _hideShowItemTranslation = null;
            _titleItemTextTranslation = null;
            _hideTranslation = null;
            _showTranslation = null;
            _showOnlyTranslation = null;
            _onlyTranslation = null;
            _showAllPartsTranslation = null;
        }

        /// <summary>
        /// Publishes the calculation request.
        /// </summary>
        public static void PerformCalculateSelected(PhysicalProperty property, IEventAggregator events)
        {
            // Maps the property to its calculation message; a value with no case publishes no
            // calculation but still sends the selection message below.
            switch (property)
            {
                case PhysicalProperty.Volume:
                    events.PublishOnUIThread(new AssemblyTreeMessage(AssemblyTreeMessage.MessageType.CalculateVolume));
                    break;

                case PhysicalProperty.SurfaceArea:
                    events.PublishOnUIThread(new AssemblyTreeMessage(AssemblyTreeMessage.MessageType.CalculateSurfaceArea));
                    break;

                case PhysicalProperty.CenterOfMass:
                    events.PublishOnUIThread(new AssemblyTreeMessage(AssemblyTreeMessage.MessageType.CalculateCenterOfMass));
                    break;

                case PhysicalProperty.Weight:
                    events.PublishOnUIThread(new AssemblyTreeMessage(AssemblyTreeMessage.MessageType.CalculateWeight));
                    break;
            }
            // A selection message with a null item follows every request.
            events.PublishOnUIThread(new AssemblyItemSelectedMessage(null));
        }

        /// <summary>
        /// Publishes the calculation request.
        /// </summary>
        public static void PerformCalculateSelectedBoundingBox(BoundingBoxType boundingBox, IEventAggregator events)
        {
            // Only the minimum and axis-aligned kinds have a request; the selection message is
            // sent in every case.
            switch (boundingBox)
            {
                case BoundingBoxType.Minimum:
                    events.PublishOnUIThread(new AssemblyTreeMessage(AssemblyTreeMessage.MessageType.CalculateMinimumBoundingBox));
                    break;

                case BoundingBoxType.AxisAligned:
                    events.PublishOnUIThread(new AssemblyTreeMessage(AssemblyTreeMessage.MessageType.CalculateAxisAlignedBoundingBox));
                    break;
            }
            events.PublishOnUIThread(new AssemblyItemSelectedMessage(null));
        }

        public static void PerformShowSelected(IEventAggregator events)
        {
            events.PublishOnUIThread(new AssemblyTreeMessage(AssemblyTreeMessage.MessageType.ShowSelected));
        }

        public static void PerformHideSelected(IEventAggregator events)
        {
            events.PublishOnUIThread(new AssemblyTreeMessage(AssemblyTreeMessage.MessageType.HideSelected));
        }

        public static void PerformShowOnlySelected(IEventAggregator events)
        {
            events.PublishOnUIThread(new AssemblyTreeMessage(AssemblyTreeMessage.MessageType.ShowOnlySelected));
        }

        /// <summary>
        /// True when this node or any ancestor is selected, meaning the node lies inside a selected
        /// branch.
        /// </summary>
        public virtual bool IsBranchSelected()
		{
			return IsSelected || IsAnyParentSelected();
		}

        protected internal virtual void SetName()
        {
         }

        /// <summary>
        /// Always confirms; no target is ever refused.
        /// </summary>
        public bool GetConfirmation(object target)
        {
            return true;
        }

        /// <summary>
        /// Tests ancestors only, not the node itself: it checks the parent, then recurses upward,
        /// and returns false once the root is passed.
        /// </summary>
        public bool AncestorInList(List<AssemblyItemViewModel> assemblyItemViewModels)
        {
            if (_parent == null)
                return false;

            if (assemblyItemViewModels.Contains(_parent))
                return true;

            return _parent.AncestorInList(assemblyItemViewModels);
        }

        public void HideShow()
        {
            // Checked and partial states both lead to hiding; only a fully unchecked item is
            // shown.
            if (IsChecked != false)
            {
                AssemblyItemViewModel.PerformHideSelected(_events);
            }
            else
            {
                AssemblyItemViewModel.PerformShowSelected(_events);
            }
        }

        public void InvertVisibility()
        {
            _events.PublishOnUIThread(new AssemblyTreeMessage(AssemblyTreeMessage.MessageType.InvertVisibility));
        }

        public void CollapseAll()
        {
            _events.PublishOnUIThread(new AssemblyTreeMessage(AssemblyTreeMessage.MessageType.CollapseAll));
        }

        public void ShowOnly()
        {
            AssemblyItemViewModel.PerformShowOnlySelected(_events);
        }

        public void Focus()
        {
            // Frames the item in the active view, refreshes that view's grid if it has one, and
            // redraws before announcing the change.
            _graphics3DModel.SelectedGraphics3DView.FocusOnAssemblyItem(_assemblyItemModel);
            _graphics3DModel.SelectedGraphics3DView.GridModel?.UpdateGrid();
            _graphics3DModel.SelectedGraphics3DView.Update();
            _events.PublishOnUIThread(new AssemblyItemSelectedMessage(null));
        }

        public void ColorFrontAndBack()
        {
            _events.PublishOnUIThread(new AssemblyTreeMessage(AssemblyTreeMessage.MessageType.UpdateBothColors));
        }

        public void ColorFront()
        {
            _events.PublishOnUIThread(new AssemblyTreeMessage(AssemblyTreeMessage.MessageType.UpdateFrontColor));
        }

        public void ColorBack()
        {
            _events.PublishOnUIThread(new AssemblyTreeMessage(AssemblyTreeMessage.MessageType.UpdateBackColor));
        }

        public void Transparency()
        {
            _events.PublishOnUIThread(new AssemblyTreeMessage(AssemblyTreeMessage.MessageType.ChangeTransparency));
        }

        public void SetRenderMode(RenderMode renderMode)
        {
            _events.PublishOnUIThread(new RenderingForSelectedAssemblyItemsMessage(renderMode));
        }

        public void Properties()
        {
            _events.PublishOnUIThread(new AssemblyTreeMessage(AssemblyTreeMessage.MessageType.Properties));
        }

        public void ResetAllStates()
        {
            // Collects one flag for each kind of change that can be reset. For example, changed
            // alpha and front color give Alpha | FrontColor, and Transform is added only when the
            // type allows it and the transform changed.
            var states = AssemblyItemState.AssemblyItemStateType.None;

            if (CanAlphaBeReset)
            {
                states |= AssemblyItemState.AssemblyItemStateType.Alpha;
            }

            if (CanFrontColorBeReset)
            {
                states |= AssemblyItemState.AssemblyItemStateType.FrontColor;
            }

            if (CanBackColorBeReset)
            {
                states |= AssemblyItemState.AssemblyItemStateType.BackColor;
            }

            if (CanRenderModeBeReset)
            {
                states |= AssemblyItemState.AssemblyItemStateType.RenderMode;
            }

            if (IsTransformResetAllowed && CanTransformBeReset)
            {
                states |= AssemblyItemState.AssemblyItemStateType.Transform;
            }

            // The reset runs only when at least one flag is set, and it acts on the top selected
            // models, not only on this item.
            if (states != AssemblyItemState.AssemblyItemStateType.None)
            {
                AssemblyItemModel.ResetAllState(
                    _browser3DAssemblyViewModel.GetTopSelectedAssemblyItemModels(),
                    states);
            }
            // The selection message is published even when nothing was reset.
            _events.PublishOnUIThread(new AssemblyItemSelectedMessage(null));
        }

        public void ResetState(AssemblyItemState.AssemblyItemStateType typeToReset)
        {
            var itemsToReset = _browser3DAssemblyViewModel.GetTopSelectedAssemblyItemModels();
            // A front-color request resets whichever of the front and back colors changed, so a
            // single color reset clears both sides.
            if (typeToReset == AssemblyItemState.AssemblyItemStateType.FrontColor)
            {
                var states = AssemblyItemState.AssemblyItemStateType.None;
                if (CanFrontColorBeReset)
                {
                    states |= AssemblyItemState.AssemblyItemStateType.FrontColor;
                }
                if (CanBackColorBeReset)
                {
                    states |= AssemblyItemState.AssemblyItemStateType.BackColor;
                }
                if (states != AssemblyItemState.AssemblyItemStateType.None)
                {
                    AssemblyItemModel.ResetAllState(itemsToReset, states);
                }
            }
            else
            {
                // Any other state type is passed straight through to every top selected item.
                AssemblyItemModel.ResetAllState(itemsToReset, typeToReset);
            }
            _events.PublishOnUIThread(new AssemblyItemSelectedMessage(null));
        }

        public void Calculate(PhysicalProperty property)
        {
            CalculatePhysicalProperty(property);
        }

        public void CalculatePhysicalProperty(PhysicalProperty property)
        {
            // Calculates for this single item only; the out result is discarded.
            AssemblyItemModel.CalculatePhysicalPropertyTask(
                property,
                new List<AssemblyItemModel> { _assemblyItemModel },
                out _);
            _events.PublishOnUIThread(new AssemblyItemSelectedMessage(null));
        }

        public Task CreateBoundingBoxMarkup(BoundingBoxType boundingBox)
        {
            // The work runs in a local async function; the selection message is published only
            // after the markup has been created.
            return CreateBoundingBox();
            async Task CreateBoundingBox()
            {
                await AssemblyItemModel.CreateBoundingBoxMarkupAsync(
                    boundingBox, 
                    new List<AssemblyItemModel> { _assemblyItemModel },
                    _events);
                _events.PublishOnUIThread(new AssemblyItemSelectedMessage(null));
            }
        }

        public void CalculateSelected(PhysicalProperty property)
        {
            // Unlike Calculate, this goes through a message, so the handler acts on the whole
            // selection.
            AssemblyItemViewModel.PerformCalculateSelected(property, _events);
        }

        public void CalculateSelectedBoundingBox(BoundingBoxType boundingBox)
        {
            AssemblyItemViewModel.PerformCalculateSelectedBoundingBox(boundingBox, _events);
        }

        public void Rename()
        {
            // Starts inline renaming; the new name is committed when IsEditing turns false again.
            IsEditing = true;
        }

        public void ProfileColor()
        {
            _browser3DAssemblyViewModel.UpdateSectionProfileColor();
        }

        public void ExpandParent()
        {
            if (_parent != null)
            {
                _parent.IsExpanded = true;
            }
        }

        public void AddToHeldNotificationItems()
        {
            // Adds this node and then every ancestor up to the root, so their notifications can be
            // raised together later.
            _browser3DAssemblyViewModel.HeldNotificationItems.Add(this);
            for (var vm = _parent; vm != null; vm = vm._parent)
            {
                _browser3DAssemblyViewModel.HeldNotificationItems.Add(vm);
            }
        }

        public void NotifyOfIsCheckedChanged()
        {
            // While the browser holds notifications, nothing is raised; otherwise the checkbox and
            // the three texts that depend on it are refreshed together.
            if (!_browser3DAssemblyViewModel.HoldNotification)
            {
                NotifyOfPropertyChange(() => IsChecked);
                NotifyOfPropertyChange(() => ShowOnlyText);
                NotifyOfPropertyChange(() => ShowOrHideSelectedItemsText);
                NotifyOfPropertyChange(() => ShowOrHideText);
            }
        }

        public void NotifyOfCutMaterialChanged()
        {
            NotifyOfPropertyChange(() => ShowCutMaterial);
        }

        public void NotifyOfDisplayPointsChanged()
        {
            NotifyOfPropertyChange(() => DisplayPoints);
        }

        public void NotifyOfDisplayWireframeChanged()
        {
            NotifyOfPropertyChange(() => DisplayWireframe);
        }

        public void NotifyOfDisplaySurfacesAndSolidsChanged()
        {
            NotifyOfPropertyChange(() => DisplaySurfacesAndSolids);
        }

        public bool IsNeedAssemblyItemVisibilityTransaction()
        {
            // Poly and point-set items never need a visibility transaction.
            var type = AssemblyItemModel.Type;
            if (type == AssemblyItemModel.AssemblyItemType.Poly ||
                type == AssemblyItemModel.AssemblyItemType.Pointset)
            {
                return false;
            }
            // With known visibility, a selected item needs one when it is not visible, and an
            // unselected item when whether its branch is selected differs from its visibility;
            // with partial visibility, only selection counts. For example, selected and hidden
            // gives true, while unselected under a selected visible parent gives false.
            var isParentVisible = AssemblyItemModel.IsVisible != null
                ? IsSelected ? AssemblyItemModel.IsVisible != IsSelected : IsBranchSelected() != AssemblyItemModel.IsVisible
                : IsSelected;
            var children = (this as AssemblyBranchItemViewModel)?.Children;
            if (isParentVisible || children == null)
            {
                return isParentVisible;
            }

            // When this node does not need one, a branch asks its children recursively and returns
            // true if any child does.
            return children.Any(a => a.IsNeedAssemblyItemVisibilityTransaction());
        }

        public void BeginUpdate()
        {
            // Both calls forward to the browser and do nothing without one.
            _browser3DAssemblyViewModel?.BeginUpdate();
        }

        public void EndUpdate()
        {
            _browser3DAssemblyViewModel?.EndUpdate();
        }

        #region Constructor

        /// <summary>
        /// Main constructor; the browser must not be null, because its additional-column setting is
        /// read here.
        /// </summary>
        public AssemblyItemViewModel(
            ICustomMainWindowManager windowManager,
            IEventAggregator events,
            Graphics3DModel graphics3DModel,
            AssemblyItemModel assemblyItemModel,
            AssemblyBranchItemViewModel parent,
            Browser3DAssemblyViewModel browser3DAssemblyViewModel)
        {
            _windowManager = windowManager;
            _events = events;
            _graphics3DModel = graphics3DModel;
            _assemblyItemModel = assemblyItemModel;
            _assemblyItemModel.AssemblyItemViewModel = this;
            // The editable name starts equal to the model's name.
            _savedName = _assemblyItemModel.Name;
            _parent = parent;
            _isEnabled = true;

            _browser3DAssemblyViewModel = browser3DAssemblyViewModel;
            if (_browser3DAssemblyViewModel.UseAdditionalColumn)
            {
                // The extra column shows the value of the first attribute whose name matches the
                // browser's column name, ignoring case; it is null if none matches.
                _additionalColumnValue = AssemblyItemModel.GetAttributes().Find(a => string.Compare(a.Name, _browser3DAssemblyViewModel.AdditionalColumnName, StringComparison.OrdinalIgnoreCase) == 0)?.Value;
            }
        }

        /// <summary>
        /// Builds a view model over the same model as an existing one; with a null source it
        /// returns at once and leaves every field at its default.
        /// </summary>
        public AssemblyItemViewModel(AssemblyItemViewModel assemblyItemViewModel, IEventAggregator events)
        {
            if (assemblyItemViewModel == null)
                return;

            _events = events;
            _windowManager = null;
            _assemblyItemModel = assemblyItemViewModel.AssemblyItemModel;
            // The shared model now points back to this new instance rather than to the source view
            // model.
            _assemblyItemModel.AssemblyItemViewModel = this;
            _savedName = _assemblyItemModel.Name;
            // Copies the source's enabled state and browser; the window manager is set to null.
            _isEnabled = assemblyItemViewModel.IsEnabled;
            _browser3DAssemblyViewModel = assemblyItemViewModel._browser3DAssemblyViewModel;
            if (_browser3DAssemblyViewModel.UseAdditionalColumn)
            {
                _additionalColumnValue = AssemblyItemModel.GetAttributes().Find(a => string.Compare(a.Name, _browser3DAssemblyViewModel.AdditionalColumnName, StringComparison.OrdinalIgnoreCase) == 0)?.Value;
            }
        }

        #endregion Constructor
    }
}
