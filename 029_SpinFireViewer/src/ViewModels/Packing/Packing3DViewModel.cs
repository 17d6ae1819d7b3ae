/*
 * Drives the 3D packing window for an assembly. It gathers the packable assembly items and turns
 * them into selected parts, using the chosen orientations, margins and material weights. It builds
 * an outer container and a padded inner container, then runs the packing model on a worker thread.
 * Opening the window saves the view's visibility, hides annotations and markups, and applies the
 * default orientations; OnClosing, also reached through OnDeactivate, puts them back using the
 * shared sets _assemblyItemModelsSet and _markupIdsToRestore. PreviewMode hides the scene geometry
 * and draws the container and orientation shells, and SetPreviewMode recomputes it from window,
 * view and selection state. UpdateResetEnabledFlag reruns after most setting changes to compare
 * them with the defaults.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using SpinFire.Common;
using SpinFire.Common.Messages;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Common.ViewModels;
using SpinFire.Controls.MessageBox;
using SpinFire.Geometry.Algorithms.Packing3D;
using static SpinFire.Geometry.Algorithms.Packing3D.StackPacking;
using static SpinFire.Geometry.Algorithms.Packing3D.StackPacking;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Annotations;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Packing3D;
using SpinFire.Graphics.Models.Views;
using SpinFire.Graphics.Models.Views.AssemblyItemStates;
using SpinFire.Graphics.Models.Views.Serialization;
using SpinFire.IO.Data.Assembly;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.Viewer.Messages;
using SpinFire.Viewer.ViewModels.Markups;
using UnitsNet;

namespace SpinFire.Viewer.ViewModels.Packing
{
    /// <summary>
    ///     "ViewModel for 3D Packing for Assemblies"
    /// </summary>
    public class Packing3DViewModel : AssemblyItemSelectionWindowViewModel,
        IHandle<UpdateLanguageMessage>, IHandle, IHandle<DimensionPackingMessage>, IPacking3DViewModel
    {
        /// <summary>
        /// Gives access to the browser's markups, views and assembly panels; the packing-results
        /// dialog is opened and closed through the assembly panel.
        /// </summary>
        private readonly Document3DBrowserViewModel _document3DBrowserViewModel;
        /// <summary>
        /// Markups that ClearMarkups found checked and unchecked; OnClosing re-checks exactly these
        /// and then empties the set. Because it is a set, the second ClearMarkups pass during
        /// opening adds nothing twice.
        /// </summary>
        private readonly HashSet<MarkupItemViewModel> _markupIdsToRestore;

        /// <summary>
        /// Planes and outline curves that were visible when the window opened, filled by
        /// OpenPacking3DSystemDialog and read by OnClosing to decide which annotations become
        /// visible again.
        /// </summary>
        private HashSet<AssemblyItemModel> _assemblyItemModelsSet;
        /// <summary>
        /// Only the setter uses this field, to skip notifications for an unchanged value; the
        /// getter reads the abbreviation from the graphics model.
        /// </summary>
        private string _lengthUnitAbbreviation;
        private string _weightUnitAbbreviation;
        /// <summary>
        /// Combined in the PackEnabled getter with the packing model's own flag.
        /// </summary>
        private bool _packEnabled;
        private bool _resetEnabled;
        /// <summary>
        /// Passed to Pack on every run.
        /// </summary>
        private bool _dropFromCenter;
        /// <summary>
        /// The setter reads the previous value before overwriting it, so it can zoom-fit only on a
        /// real change from preview to non-preview.
        /// </summary>
        private bool _previewMode;
        /// <summary>
        /// True only while SetDefaultOrientations is replacing the orientation control's selection.
        /// </summary>
        private bool _isUpdatingSelectedOrientations;
        /// <summary>
        /// Tracks Packing3DAlgorithmType: true only for the Pyramid algorithm.
        /// </summary>
        private bool _bulkPackingOptionsEnabled;
        private bool _useWeights;
        /// <summary>
        /// Snapshot of the selected orientations taken by UpdateSelectedOrientations when the
        /// window closes. SetDefaultOrientations applies it once on the next open and sets it back
        /// to null; while it is null the algorithm defaults are used.
        /// </summary>
        private ObservableCollection<PackingOrientation> _selectedOrientations;
        private bool _isPackingResultsWindowOpen;

        /// <summary>
        ///     Gets or sets a value indicating whether the packing window is open or not
        /// </summary>
        private bool _isPackingWindowOpen;

        /// <summary>
        /// Every geometry item in the scene, captured when the window opens; PreviewMode hides or
        /// restores each of them in the selected view.
        /// </summary>
        private AssemblyItemModel[] _assemblyItemModels;

        /// <summary>
        ///     backing field for <see cref="Packing3DAlgorithmType" />
        /// </summary>
        private Packing3DModel.Packing3DAlgorithmType _packing3DAlgorithmType;

        /// <summary>
        ///     backing field for <see cref="PackingAlgorithmSelectionEnabled" />
        /// </summary>
        private bool _packingAlgorithmSelectionEnabled;

        /// <summary>
        ///     Used in the <see cref="RunPacking" /> method
        /// </summary>
        private Task<bool> _packingTask;

        /// <summary>
        /// Fixed at LongestDiagonal and handed to Pack on every run.
        /// </summary>
        public static StackingDirection StackingDirection => StackingDirection.LongestDiagonal;

        /// <summary>
        /// Copies the current selection into a new collection, so the snapshot is a collection
        /// separate from the control's own; OnClosing calls this before any early return.
        /// </summary>
        private void UpdateSelectedOrientations()
        {
            _selectedOrientations = new ObservableCollection<PackingOrientation>();
            foreach (PackingOrientation selectedOrientation in PackingOrientation.SelectedOrientations)
                _selectedOrientations.Add(selectedOrientation);
        }

        /// <summary>
        /// Null until the first RunPackingAsync, which replaces it on every run; this is why most
        /// uses go through the null-conditional operator.
        /// </summary>
        internal Packing3DModel Packing3DModel { get; set; }

        public PackingPartSelectionBoxViewModel PackingPartSelectionBoxViewModel { get; set; }

        public Packing3DContainerBoxViewModel Packing3DContainerBoxViewModel { get; set; }

        public Packing3DContainerModel Packing3DContainerModel { get; set; }

        public PackingParametersViewModel DimensionMargin { get; set; }

        public PackingMaterialControlViewModel Material { get; set; }

        /// <summary>
        /// Inside this class, member access on the name PackingOrientation reaches this control
        /// property; "new PackingOrientation(...)" and loop variable declarations still mean the
        /// type.
        /// </summary>
        public PackingOrientationControlViewModel PackingOrientation { get; set; }

        /// <summary>
        /// Set true by OpenPacking3DSystemDialog and false by OnClosing. It raises no change
        /// notification and is the first condition in SetPreviewMode.
        /// </summary>
        public bool IsPacking3DWindowOpen
        {
            get => _isPackingWindowOpen;
            set => _isPackingWindowOpen = value;
        }

        /// <summary>
        /// True only for the duration of CreateUserView, so a SetPreviewMode evaluated meanwhile
        /// keeps preview off.
        /// </summary>
        public bool UserViewIsBeingCreated { get; set; }

        /// <summary>
        ///     Return true if <see cref="AssemblyItemModel" /> is a solid or exchange data item.
        /// </summary>
        public static bool IsAssemblyItemValidForSelection(AssemblyItemModel assemblyModel)
        {
            // Because && binds tighter than ||, this reads: selectable part AND (product
            // occurrence with exchange data OR coincidental group OR this item and its siblings
            // all Solid or OpenShell). For example, a selectable Solid whose sibling is a
            // TessellatedSurface fails the last test, so it is rejected unless one of the other
            // two cases holds.
            return assemblyModel.IsSelectableAssemblyPart
                   && (assemblyModel.Type == AssemblyItemModel.AssemblyItemType.ProductOccurrence
                       && ContainsExchangeData(assemblyModel)
                       || assemblyModel.Type == AssemblyItemModel.AssemblyItemType.CoincidentalGroup
                       || assemblyModel.AreThisAndSiblingsOfEqualType(
                           AssemblyItemModel.AssemblyItemType.Solid
                           | AssemblyItemModel.AssemblyItemType.OpenShell));
        }

        /// <summary>
        /// For a product occurrence with at least one exchange part definition, the result is true
        /// only when the first definition's branch has no child that itself passes
        /// IsAssemblyItemValidForSelection; this recurses through the selection test. If that
        /// branch holds a selectable solid, the result is false, so the occurrence is not offered
        /// and its solids can be picked individually. Every other item falls back to
        /// ContainsSolidsOnly.
        /// </summary>
        private static bool ContainsExchangeData(AssemblyItemModel a)
        {
            if (a is ProductOccurrenceItemModel p)
            {
                // Get all ExchangeData PartDefinition
                List<AssemblyItemModel> exchangeDatas = p.GetExchangePartDefinitions();

                // If only one it will be in spinXml so check if its first child is null.
                // If more than one the spinXml is loaded so assume its fine.
                if (exchangeDatas.Count >= 1)
                    return exchangeDatas[0].AssemblyBranchItemModel.Children.FirstOrDefault(IsAssemblyItemValidForSelection) == null;
            }
            return a.ContainsSolidsOnly;
        }

        /// <summary>
        ///     Gets or sets a value indicating whether the packing results window is open or not
        /// </summary>
        public bool IsPackingResultsWindowOpen
        {
            get => _isPackingResultsWindowOpen;
            set
            {
                // Returning on an unchanged value keeps the dependent flags below from being
                // rewritten needlessly.
                if (value == _isPackingResultsWindowOpen) return;
                _isPackingResultsWindowOpen = value;
                // While results are shown, user-view creation is enabled, and part selection,
                // full-model packing and algorithm choice are locked. Closing the results reverses
                // this, but part selection stays off while PackOnlyFullModels is set.
                CreateUserViewEnabled = value;
                PackingPartSelectionBoxViewModel.PartsSelectionModeEnabled = !value && !PackingPartSelectionBoxViewModel.PackOnlyFullModels;
                PackingPartSelectionBoxViewModel.PackAsFullModelEnabled = !value;
                PackingAlgorithmSelectionEnabled = !value;
                // The reset flag depends on this window's state: UpdateResetEnabledFlag always
                // enables reset while results are open.
                UpdateResetEnabledFlag();
                NotifyOfPropertyChange(() => IsPackingResultsWindowOpen);
            }
        }

        /// <summary>
        ///     Returns _isPackingResultsWindowOpen
        /// </summary>
        public bool CheckIfPackingResultsIsWindowOpen()
        {
            return IsPackingResultsWindowOpen;
        }

        /// <summary>
        ///     Gets or sets <see cref="LengthUnitAbbreviation" />
        /// </summary>
        public string LengthUnitAbbreviation
        {
            // Reads the graphics model; the setter below only stores a field and notifies.
            get => _interactive3DCanvas.Graphics3DModel.LengthUnitAbbreviation;
            set
            {
                if (value == _lengthUnitAbbreviation) return;
                _lengthUnitAbbreviation = value;
                NotifyOfPropertyChange(() => LengthUnitAbbreviation);
            }
        }

        /// <summary>
        ///     Gets or sets <see cref="Packing3DViewModel.WeightUnitAbbreviation" />
        /// </summary>
        public string WeightUnitAbbreviation
        {
            get => _interactive3DCanvas.Graphics3DModel.WeightUnitAbbreviation;
            set
            {
                if (value == _weightUnitAbbreviation) return;
                _weightUnitAbbreviation = value;
                NotifyOfPropertyChange(() => WeightUnitAbbreviation);
            }
        }

        /// <summary>
        ///     Gets or sets whether <see cref="PackEnabled" />
        /// </summary>
        public bool PackEnabled
        {
            // Pack is reported as enabled only when the packing model, once created, allows it as
            // well; before any packing run only the backing field decides.
            get => _packEnabled && (Packing3DModel?.IsPackingEnabled ?? true);
            set
            {
                // The notification reports the combined getter, which also depends on
                // Packing3DModel.IsPackingEnabled.
                _packEnabled = value;
                NotifyOfPropertyChange(() => PackEnabled);
            }
        }

        /// <summary>
        ///     Gets or sets whether <see cref="ResetEnabled" />
        /// </summary>
        public bool ResetEnabled
        {
            get => _resetEnabled;
            set
            {
                _resetEnabled = value;
                NotifyOfPropertyChange(() => ResetEnabled);
            }
        }

        /// <summary>
        ///     Gets or sets whether <see cref="DropFromCenter" />
        /// </summary>
        public bool DropFromCenter
        {
            get => _dropFromCenter;
            set
            {
                _dropFromCenter = value;
                NotifyOfPropertyChange(() => DropFromCenter);
            }
        }

        /// <summary>
        ///     Gets or sets whether <see cref="PreviewMode" />
        /// </summary>
        public bool PreviewMode
        {
            get => _previewMode;
            set
            {
                // Entering preview hides every item captured in _assemblyItemModels in the
                // selected view only, on the default layer.
                if (value)
                {
                    // Update the assembly items visibilities in the selected view to be invisible.
                    foreach (AssemblyItemModel assemblyItemModel in _assemblyItemModels)
                    {
                        _interactive3DCanvas.Graphics3DModel.SetInvisibleStyleForAssemblyItemInSelectedView(assemblyItemModel, true, SegmentStateStyle.Layer.Default);
                    }
                    // Display orientations
                    if (PackingPartSelectionBoxViewModel.PackingPartSelectionBoxModel.IsOrientationBeingDisplayed)
                    {
                        PackingPartSelectionBoxViewModel.PackingPartSelectionBoxModel.DeleteOrientationShell();
                        PackingPartSelectionBoxViewModel.DisplaySelectedOrientation();
                    }
                    else
                    {
                        PackingPartSelectionBoxViewModel.DisplaySelectedOrientation();
                        _interactive3DCanvas.Graphics3DModel.FocusOn3DBox(
                            Packing3DContainerModel.OuterPackingContainer.Bounds.Min,
                            Packing3DContainerModel.OuterPackingContainer.Bounds.Max);
                    }
                    // Render Packing3DContainer model
                    Packing3DContainerModel.UpdateAndShowPackingContainer();
                }
                else
                {
                    // Restore the assembly items visibility in the selected view to be visible.
                    if (_assemblyItemModels == null)
                    {
                        _assemblyItemModels = _interactive3DCanvas.Graphics3DModel.Scene.GetAllGeometryItems().ToArray();
                    }

                    // All captured items are made visible again before the selection-specific
                    // hiding below.
                    foreach (AssemblyItemModel assemblyItemModel in _assemblyItemModels)
                    {
                        _interactive3DCanvas.Graphics3DModel.SetInvisibleStyleForAssemblyItemInSelectedView(assemblyItemModel, false, SegmentStateStyle.Layer.Default);
                    }
                    
                    // Remove Orientations and containers from display
                    if (PackingPartSelectionBoxViewModel.CurrentSelectionType == SelectionMode.Custom)
                    {
                        foreach (AssemblyItemModel assemblyItemModel in _interactive3DCanvas.Graphics3DModel.Packing3DHiddenAssemblyItemModels)
                        {
                            _interactive3DCanvas.Graphics3DModel.SetInvisibleStyleForAssemblyItemInSelectedView(assemblyItemModel, true, SegmentStateStyle.Layer.Default);
                        }
                    }

                    // Leaving preview always deletes the orientation shell and hides the
                    // container, even if preview was already off.
                    PackingPartSelectionBoxViewModel.PackingPartSelectionBoxModel.DeleteOrientationShell();
                    RemovePackingContainer();
                    // Zoom-fit happens only when preview was on before this assignment, so
                    // repeated false assignments do not move the camera.
                    if (_previewMode)
                    {
                        _interactive3DCanvas.Graphics3DModel.ZoomFit(false);
                    }
                }
                // Stored after the branches run, so the branches see the old value.
                _previewMode = value;
                NotifyOfPropertyChange(() => PreviewMode);
            }
        }

        /// <summary>
        ///     Gets or sets whether <see cref="IsUpdatingSelectedOrientations" />
        /// </summary>
        public bool IsUpdatingSelectedOrientations
        {
            get => _isUpdatingSelectedOrientations;
            set => _isUpdatingSelectedOrientations = value;
        }

        /// <summary>
        ///     Sets the default orientations depending on the packing type, assume not multiple selected is a given.
        /// </summary>
        public void SetDefaultOrientations()
        {
            // With no saved snapshot, the defaults depend on the algorithm. Box3D and Pyramid get
            // one AxisAligned1 orientation; every other algorithm, including
            // RightRectangularPrism, gets MinimumBox1 to MinimumBox3 in that order, which is what
            // HasMinBoxOrientationsSelected checks. A snapshot left by OnClosing wins over these
            // defaults and is consumed once.
            IsUpdatingSelectedOrientations = true;

            if (_selectedOrientations == null)
            {
                var selectedOrientations = new ObservableCollection<PackingOrientation>();
                // Shown if no orientation was previously selected
                switch (Packing3DAlgorithmType)
                {
                    default:
                        selectedOrientations.Add(new PackingOrientation(PackingOrientationType.MinimumBox1, PackingOrientation));
                        selectedOrientations.Add(new PackingOrientation(PackingOrientationType.MinimumBox2, PackingOrientation));
                        selectedOrientations.Add(new PackingOrientation(PackingOrientationType.MinimumBox3, PackingOrientation));
                        break;

                    case Packing3DModel.Packing3DAlgorithmType.Box3D:
                    case Packing3DModel.Packing3DAlgorithmType.Pyramid:
                        selectedOrientations.Add(new PackingOrientation(PackingOrientationType.AxisAligned1, PackingOrientation));
                        break;
                }

                // Each new orientation is constructed with the orientation control as its owner.
                PackingOrientation.UpdateSelectedOrientations(selectedOrientations);
            }
            else
            {
                PackingOrientation.UpdateSelectedOrientations(_selectedOrientations);
                _selectedOrientations = null;
            }

            IsUpdatingSelectedOrientations = false;
            // Preview is re-evaluated after the orientations change, so the shown orientation
            // shell matches them.
            SetPreviewMode();
        }

        public void CancelPacking()
        {
            // Before the first packing run there is no model, so this does nothing.
            Packing3DModel?.PackingCancellationTokenSource.Cancel();
        }

        public void SetPreviewMode()
        {
            // Preview is on only when all of these hold: the window is open; no user view is being
            // created; the current view is not a user view, or its geometry data is of type
            // Packing3D; no results window is open; and selection is not Custom, or Custom
            // selection is disabled. For example, with the window open on a user view whose data
            // is not packing geometry, preview turns off.
            PreviewMode = IsPacking3DWindowOpen && !UserViewIsBeingCreated
                           && (!_interactive3DCanvas.Graphics3DModel.IsCurrentViewAUserView
                               || _interactive3DCanvas.Graphics3DModel.SelectedGraphics3DView.GeometryData.Type == GeometryData.GeometryDataType.Packing3D)
                           && !IsPackingResultsWindowOpen
                           && (PackingPartSelectionBoxViewModel.CurrentSelectionType != SelectionMode.Custom
                               || !PackingPartSelectionBoxViewModel.SelectionEnabled);
        }

        /// <summary>
        ///     Gets or sets <see cref="BulkPackingOptionsEnabled" />
        /// </summary>
        public bool BulkPackingOptionsEnabled
        {
            get => _bulkPackingOptionsEnabled;
            set
            {
                _bulkPackingOptionsEnabled = value;
                NotifyOfPropertyChange(() => BulkPackingOptionsEnabled);
            }
        }

        /// <summary>
        ///     Gets or sets the dictionary to hold 3D packing results window settings
        /// </summary>
        public Dictionary<string, object> Cached3DPackingResultsWindowSettingsByName { get; set; }

        /// <summary>
        ///     Gets or sets whether <see cref="UseWeights" /> is true or false.
        /// </summary>
        public bool UseWeights
        {
            get => _useWeights;
            set
            {
                _useWeights = value;
                UpdateResetEnabledFlag();
                NotifyOfPropertyChange(() => UseWeights);
                _events.PublishOnUIThread(new UseWeightsMessage(_useWeights));
            }
        }

        /// <summary>
        ///     Gets or sets the selected <see cref="Packing3DModel.Packing3DAlgorithmType" />
        /// </summary>
        public Packing3DModel.Packing3DAlgorithmType Packing3DAlgorithmType
        {
            get => _packing3DAlgorithmType;
            set
            {
                if (_packing3DAlgorithmType == value) return;
                _packing3DAlgorithmType = value;
                // Bulk options are offered only for the Pyramid algorithm.
                BulkPackingOptionsEnabled = _packing3DAlgorithmType == Packing3DModel.Packing3DAlgorithmType.Pyramid;
                NotifyOfPropertyChange(() => Packing3DAlgorithmType);
                // Containers are rebuilt only while no results are shown, so a displayed result
                // keeps the container it was packed in.
                if (!IsPackingResultsWindowOpen)
                {
                    UpdateContainers();
                }
                UpdateResetEnabledFlag();
            }
        }

        /// <summary>
        ///     Gets or sets whether <see cref="PackingAlgorithmSelectionEnabled" /> is true or false.
        /// </summary>
        public bool PackingAlgorithmSelectionEnabled
        {
            get => _packingAlgorithmSelectionEnabled;
            set
            {
                if (_packingAlgorithmSelectionEnabled != value)
                {
                    _packingAlgorithmSelectionEnabled = value;
                    NotifyOfPropertyChange(() => PackingAlgorithmSelectionEnabled);
                }
            }
        }

        public void Clear()
        {
            // Going through the property setter means that, when the value actually changes, bulk
            // options, containers and the reset flag update as well.
            Packing3DAlgorithmType = Packing3DModel.Packing3DAlgorithmType.RightRectangularPrism;
        }

        public List<AssemblyItemModel> FetchPackableItemsFromAssemblyTree()
        {
            // The walk is an iterative depth-first search from the scene root using an explicit
            // stack, so children are visited in reverse order and deep trees do not recurse.
            Stack<AssemblyItemModel> nodesToPush = new Stack<AssemblyItemModel>();
            nodesToPush.Push(_interactive3DCanvas.Graphics3DModel.Scene.AssemblyBranchItemModel);
            var parts = new List<AssemblyItemModel>();

            while (nodesToPush.Count != 0)
            {
                // Null nodes and nodes without a branch model are skipped.
                AssemblyBranchItemModel branch = nodesToPush.Pop()?.AssemblyBranchItemModel;

                if (branch == null) continue;

                switch (branch.Type)
                {
                    // Assembly is ProductOccurrence in this program (its own case below); the scene
                    // root and the CAD models under it are the assemblies walked here.
                    case AssemblyItemModel.AssemblyItemType.Scene:
                    case AssemblyItemModel.AssemblyItemType.CADModel:
                    case AssemblyItemModel.AssemblyItemType.ProductDefinition:
                        // A ProductDefinition is both collected and descended into, so it and
                        // items below it can both appear in the list before the final filter.
                        if (branch.Type == AssemblyItemModel.AssemblyItemType.ProductDefinition)
                            parts.Add(branch);
                        foreach (AssemblyItemModel assemblyItemModel in branch.Children)
                            nodesToPush.Push(assemblyItemModel);
                        break;
                    case AssemblyItemModel.AssemblyItemType.ProductOccurrence:
                        {
                            // Treat SpinXML (ProductOccurrence w/ ExchangeData PartDefinition) separately
                            // since the ExchangeData has been converted to a multitude of usable solid bodies. We have to handle
                            // each solid body independently and not in tandem with one another, despite being siblings.
                            // Will move thru the tree, since technically tree structure is Assembly->ProductOccurrence->(SpinXML)ExchangeData Tree
                            int count = branch.GetAllAssemblyItemsByBaseType(
                                AssemblyItemModel.AssemblyItemType.Solid
                                | AssemblyItemModel.AssemblyItemType.OpenShell).Count();
                            
                            if (count > 0 || (count == 0 && branch.GetAllAssemblyItemsByTwoBaseTypes<AssemblyItemModel>(
                                    AssemblyItemModel.AssemblyItemType.TessellatedSurface
                                    | AssemblyItemModel.AssemblyItemType.CustomGeometry,
                                    AssemblyItemModel.AssemblyItemType.MaterialComponent).Any()))
                            {
                                parts.Add(branch);
                                
                                // Continue on the hunt to a PartDefinition buried deep in assembly branch.
                                foreach (var child in branch.Children)
                                {
                                    nodesToPush.Push(child);
                                }
                            }
                            break;
                        }
                    // These grouping types are never collected themselves; only their children are
                    // walked.
                    case AssemblyItemModel.AssemblyItemType.Body:
                    case AssemblyItemModel.AssemblyItemType.CoincidentalGroup:
                    case AssemblyItemModel.AssemblyItemType.MaterialComponent:
                        foreach (AssemblyItemModel child in branch.Children)
                            nodesToPush.Push(child);
                        break;
                    case AssemblyItemModel.AssemblyItemType.Solid:
                    case AssemblyItemModel.AssemblyItemType.OpenShell:
                    case AssemblyItemModel.AssemblyItemType.TessellatedSurface:
                    case AssemblyItemModel.AssemblyItemType.CustomGeometry:
                        // A geometry item is collected only when none of its children is a solid
                        // or open shell; otherwise its children are examined instead. For example,
                        // a Solid with two Solid children yields those children (if they have no
                        // solid children of their own) rather than the parent.
                        if (branch.Children.All(t => !t.IsSolidOrOpenShell()))
                            parts.Add(branch);
                        else
                            foreach (AssemblyItemModel child in branch.Children)
                                nodesToPush.Push(child);
                        break;
                }
            }

            // The final filter keeps only items that pass IsAssemblyItemValidForSelection, in the
            // order they were found.
            return parts.Where(IsAssemblyItemValidForSelection).ToList();
        }

        private void UpdateTitles()
        {
            // The title comes from the application resources, so rerunning this after a language
            // change relocalises it.
            DisplayName = Application.Current.TryFindResource("Packing3D").ToString();
            Packing3DContainerBoxViewModel.UpdateTitles();
            PackingPartSelectionBoxViewModel.NotifyOfPropertyChange(() => PackingPartSelectionBoxViewModel.Name);
        }

        private bool HasMinBoxOrientationsSelected()
        {
            // Checks for exactly three orientations in the order MinimumBox1, MinimumBox2,
            // MinimumBox3; the same three in another order give false, and so reset stays enabled.
            return PackingOrientation.SelectedOrientations.Count == 3 &&
                   PackingOrientation.SelectedOrientations[0].PackingOrientationType == PackingOrientationType.MinimumBox1 &&
                   PackingOrientation.SelectedOrientations[1].PackingOrientationType == PackingOrientationType.MinimumBox2 &&
                   PackingOrientation.SelectedOrientations[2].PackingOrientationType == PackingOrientationType.MinimumBox3;
        }

        /// <summary>
        ///     Removes the packing container from the view
        /// </summary>
        public void RemovePackingContainer()
        {
            Packing3DContainerModel.HidePackingContainer();
        }

        /// <summary>
        ///     Checking for if the packing reset button should enabled due to custom parameters
        /// </summary>
        public bool CheckForDefaultPaddingAndMargins()
        {
            // All six values must be exactly zero, compared as unit quantities. For example, a 5
            // mm left/right margin makes this false, which keeps reset enabled.
            return Packing3DContainerBoxViewModel.DimensionPadding.LeftRight == Length.Zero &&
                   Packing3DContainerBoxViewModel.DimensionPadding.FrontBack == Length.Zero &&
                   Packing3DContainerBoxViewModel.DimensionPadding.TopBottom == Length.Zero &&
                   DimensionMargin.LeftRight == Length.Zero &&
                   DimensionMargin.FrontBack == Length.Zero &&
                   DimensionMargin.TopBottom == Length.Zero;
        }

        /// <summary>
        ///     Update the Enablement of the ResetEnabled property
        /// </summary>
        public void UpdateResetEnabledFlag()
        {
            // The default container is the setting's Selected3DPackingContainer when it is
            // non-empty, otherwise the name of the first default container, and otherwise an empty
            // string.
            var defaultSelectedContainer = !string.IsNullOrEmpty(Viewer3DSettings.Default?.Selected3DPackingContainer)
                ? Viewer3DSettings.Default?.Selected3DPackingContainer ?? string.Empty
                : Packing3DContainerUtilities.GetDefaultPacking3DContainers()?.FirstOrDefault()?.Name ?? string.Empty;

            // Reset is disabled only when every setting is at its default: a known default
            // container name, no open results, that container selected, zero padding and margins,
            // and weights off. In addition, AllParts selection, no full-model packing, the
            // RightRectangularPrism algorithm and the three minimum-box orientations. Any single
            // difference falls through to enabling reset.
            if (!string.IsNullOrEmpty(defaultSelectedContainer) && !IsPackingResultsWindowOpen)
            {
                if ((Packing3DContainerBoxViewModel?.SelectedContainer?.Name ?? string.Empty) == defaultSelectedContainer
                    && CheckForDefaultPaddingAndMargins() && !UseWeights)
                {
                    if (PackingPartSelectionBoxViewModel?.CurrentSelectionType == SelectionMode.AllParts)
                    {
                        if (PackingPartSelectionBoxViewModel?.PackOnlyFullModels == false
                            && Packing3DAlgorithmType == Packing3DModel.Packing3DAlgorithmType.RightRectangularPrism
                            && HasMinBoxOrientationsSelected())
                        {
                            ResetEnabled = false;
                            return;
                        }
                    }
                }
            }

            ResetEnabled = true;
        }

        /// <summary>
        ///     Clears the markups that are currently visible in the view that are not in the current view.
        /// </summary>
        private void ClearMarkups()
        {
            // Each checked markup is recorded before it is unchecked, so OnClosing can tell which
            // markups to turn back on.
            foreach (MarkupGroupItemViewModel markupGroupItem in _document3DBrowserViewModel.Browser3DMarkupsViewModel.MarkupGroupItemViewModels)
            {
                foreach (MarkupItemViewModel markupItem in markupGroupItem.MarkupItemViewModels)
                {
                    if (markupItem.IsChecked == true)
                    {
                        _markupIdsToRestore.Add(markupItem);
                        markupItem.IsChecked = false;
                    }
                }
            }
        }

        /// <summary>
        ///     Sets the annotations visible or invisible.
        /// </summary>
        public void SetAnnotationsVisible(bool isVisible)
        {
            // The set of previously visible annotations is discarded here; only the opening path
            // keeps it.
            GetPlanesAndOutlineCurves(isVisible, out _);
        }

        /// <summary>
        ///     Sets the annotations visible or invisible depending on if Annotations is true, Or if the annotations were
        ///     previously visible, the boolean `originalVisibleAnnotations` stores visible annotations before
        ///     changing them to invisible and should be used to set the annotations to visible again.
        /// </summary>
        private void GetPlanesAndOutlineCurves(bool annotations, out HashSet<AssemblyItemModel> originalVisibleAnnotations)
        {
            // The set is rebuilt on every call, so it reflects visibility just before this change.
            // IsVisible is compared with true because it can be null.
            originalVisibleAnnotations = new HashSet<AssemblyItemModel>();
            AssemblyItemModel[] assemblyItemModels = _interactive3DCanvas.Graphics3DModel
                                                                         .AnnotationSceneItemModel.PlanesItemModel.Children
                                                                         .Select(a => a.AssemblyItemModel)
                                                                         .Concat(_interactive3DCanvas.Graphics3DModel.Scene.GetAllAssemblyItemsByType(AssemblyItemModel.AssemblyItemType.OutlineCurve))
                                                                         .ToArray();
            foreach (AssemblyItemModel assemblyItemModel in assemblyItemModels)
            {
                if (assemblyItemModel.IsVisible == true)
                {
                    originalVisibleAnnotations.Add(assemblyItemModel);
                }

                // Visibility is set in the selected view only, identified by its index.
                assemblyItemModel.SetIsVisible(annotations,
                    _interactive3DCanvas.Graphics3DModel.SelectedGraphics3DView.Index, true,
                    true, true, null);
            }
        }

        /// <summary>
        ///     Helper function: updated selected parts.
        ///     Uses <see cref="AssemblyItemModel" /> from the view to select parts
        /// </summary>
        public void UpdateSelectedPartsFromAssemblyItems(Packing3DModel packing3DModel,
            Packing3DGeometryData packing3DGeometryData)
        {
            // With no orientations, the model's SelectedParts becomes null instead of an empty
            // array.
            if (PackingOrientation.SelectedOrientations.Count == 0)
            {
                packing3DModel.SelectedParts = null;
                return;
            }

            List<Packing3DModel.SelectedPart> parts = new List<Packing3DModel.SelectedPart>();
            foreach (AssemblyPathData assemblyPathData in packing3DGeometryData.AssemblyItems)
            {
                AssemblyItemModel assemblyItemModel = _interactive3DCanvas.Graphics3DModel.GetAssemblyItemModel(assemblyPathData.AssemblyPath);
                double volume = 0;
                double weight = 0;
                // Volume and weight stay 0 unless weights are in use; weight is converted from the
                // accurate volume with the shared material and the graphics model's weight unit.
                if (Material.UseWeights)
                {
                    volume = Packing3DModel.ComputeAccurateVolumeFromAssemblyItem(assemblyItemModel);
                    weight = _interactive3DCanvas.Graphics3DModel.ConvertVolumeToSpecifiedWeightUnit(volume,
                        _interactive3DCanvas.Graphics3DModel.WeightUnit, Material.SelectedMaterial);
                }

                // One SelectedPart is added per orientation. For example, 4 items with 3
                // orientations give 12 entries, each carrying the margins in millimetres in the
                // order LeftRight, FrontBack, TopBottom and the orientation type as an int.
                foreach (PackingOrientation orientation in PackingOrientation.SelectedOrientations)
                {
                    parts.Add(new Packing3DModel.SelectedPart(
                        assemblyItemModel,
                        weight,
                        volume,
                        DimensionMargin.LeftRight.Millimeters,
                        DimensionMargin.FrontBack.Millimeters,
                        DimensionMargin.TopBottom.Millimeters,
                        (int)orientation.PackingOrientationType));
                }
            }

            packing3DModel.SelectedParts = parts.ToArray();
        }

        /// <summary>
        ///     Helper function: updated selected parts. Returns whether selected parts are valid or not
        /// </summary>
        /// <param name="selectedParts"> selected parts output</param>
        /// <returns> true if selected parts are valid or false otherwise</returns>
        private bool UpdateSelectedParts(out Packing3DModel.SelectedPart[] selectedParts)
        {
            // Full-model packing uses only direct scene children of type ProductDefinition. The
            // missing-orientations check runs inside the loop, so when no child qualifies the
            // method returns true with an empty array.
            if (PackingPartSelectionBoxViewModel.PackOnlyFullModels)
            {
                var parts = new List<Packing3DModel.SelectedPart>();
                foreach (AssemblyItemModel part in _interactive3DCanvas.Graphics3DModel.Scene.Children)
                {
                    if (part.Type == AssemblyItemModel.AssemblyItemType.ProductDefinition)
                    {
                        double volume = 0;
                        double weight = 0;
                        if (Material.UseWeights)
                        {
                            volume = Packing3DModel.ComputeAccurateVolumeFromAssemblyItem(part);
                            weight = _interactive3DCanvas.Graphics3DModel.ConvertVolumeToSpecifiedWeightUnit(volume,
                                _interactive3DCanvas.Graphics3DModel.WeightUnit, Material.SelectedMaterial);
                        }

                        if (PackingOrientation.SelectedOrientations.Count == 0)
                        {
                            selectedParts = null;
                            return false;
                        }

                        foreach (PackingOrientation orientation in PackingOrientation.SelectedOrientations)
                        {
                            parts.Add(new Packing3DModel.SelectedPart(
                                part,
                                weight,
                                volume,
                                DimensionMargin.LeftRight.Millimeters,
                                DimensionMargin.FrontBack.Millimeters,
                                DimensionMargin.TopBottom.Millimeters,
                                (int)orientation.PackingOrientationType));
                        }
                    }
                }

                selectedParts = parts.ToArray();
                return true;
            }

            // AllParts and any unrecognised mode share this branch, which packs the items found by
            // the assembly-tree walk.
            switch (PackingPartSelectionBoxViewModel.CurrentSelectionType)
            {
                case SelectionMode.AllParts:
                default:
                {
                    AssemblyItemModel[] items = FetchPackableItemsFromAssemblyTree().ToArray();
                    List<Packing3DModel.SelectedPart> parts = new List<Packing3DModel.SelectedPart>();
                    
                    foreach (AssemblyItemModel part in items)
                    {
                        double volume = 0;
                        double weight = 0;
                        
                        if (Material.UseWeights)
                        {
                            volume = Packing3DModel.ComputeAccurateVolumeFromAssemblyItem(part);
                            weight = _interactive3DCanvas.Graphics3DModel.ConvertVolumeToSpecifiedWeightUnit(volume,
                                _interactive3DCanvas.Graphics3DModel.WeightUnit, Material.SelectedMaterial);
                        }

                        if (PackingOrientation.SelectedOrientations.Count == 0)
                        {
                            selectedParts = null;
                            return false;
                        }

                        foreach (PackingOrientation orientation in PackingOrientation.SelectedOrientations)
                        {
                            parts.Add(new Packing3DModel.SelectedPart(
                                part,
                                weight,
                                volume,
                                DimensionMargin.LeftRight.Millimeters,
                                DimensionMargin.FrontBack.Millimeters,
                                DimensionMargin.TopBottom.Millimeters,
                                (int) orientation.PackingOrientationType));
                        }
                    }

                    selectedParts = parts.ToArray();
                    return true;
                }
                // Custom selection uses each part's own material and orientation control. A single
                // part with no orientations fails the whole selection and leaves selectedParts
                // null.
                case SelectionMode.Custom:
                {
                    var parts = new List<Packing3DModel.SelectedPart>();
                    foreach (PackingPartViewModel packingPart in PackingPartSelectionBoxViewModel.SelectedPackingItems)
                    {
                        double volume = 0;
                        double weight = 0;
                        if (Material.UseWeights)
                        {
                            volume = Packing3DModel.ComputeAccurateVolumeFromAssemblyItem(
                                packingPart.AssemblyItemModel);
                            weight = _interactive3DCanvas.Graphics3DModel.ConvertVolumeToSpecifiedWeightUnit(volume,
                                _interactive3DCanvas.Graphics3DModel.WeightUnit, packingPart.Material.SelectedMaterial);
                        }

                        if (packingPart.PackingOrientation.SelectedOrientations.Count == 0)
                        {
                            selectedParts = null;
                            return false;
                        }

                        foreach (PackingOrientation orientation in packingPart.PackingOrientation.SelectedOrientations)
                        {
                            parts.Add(new Packing3DModel.SelectedPart(
                                packingPart.AssemblyItemModel,
                                weight,
                                volume,
                                DimensionMargin.LeftRight.Millimeters,
                                DimensionMargin.FrontBack.Millimeters,
                                DimensionMargin.TopBottom.Millimeters,
                                (int) orientation.PackingOrientationType));
                        }
                    }

                    selectedParts = parts.ToArray();
                    return true;
                }
            }
        }

        /// <summary>
        ///     Replenish the containers
        /// </summary>
        public void UpdateContainers()
        {
            // Returns without change while the container box view model does not exist yet.
            if (Packing3DContainerBoxViewModel == null) return;
            
            // Create initial box and its sub container
            Container outerContainer = new Container(new[]
            {
                Point3D.Origin,
                new Point3D(
                    Packing3DContainerBoxViewModel.SelectedContainer.InnerLength,
                    Packing3DContainerBoxViewModel.SelectedContainer.InnerHeight,
                    Packing3DContainerBoxViewModel.SelectedContainer.InnerWidth
                )
            }, Packing3DContainerBoxViewModel.SelectedContainer.TareWeight,
                Packing3DContainerBoxViewModel.SelectedContainer.MaxNetWeight);
            
            // The outer box runs from the origin to (InnerLength, InnerHeight, InnerWidth).
            // Padding is passed here in the order LeftRight, TopBottom, FrontBack, which differs
            // from the margin order used for SelectedPart.
            Container innerContainer = Packing3DModel.ComputeContainerWithMarginsApplied(outerContainer,
                Packing3DContainerBoxViewModel.DimensionPadding.LeftRight.Millimeters,
                Packing3DContainerBoxViewModel.DimensionPadding.TopBottom.Millimeters,
                Packing3DContainerBoxViewModel.DimensionPadding.FrontBack.Millimeters
            );

            // Create Packing3DContainerModel if packing3DContainer Model doesn't exist.
            if (Packing3DContainerModel == null)
            {
                // The container model is created once and afterwards updated in place, so holders
                // of the existing instance see the new boxes.
                Packing3DContainerModel = new Packing3DContainerModel(_interactive3DCanvas.Graphics3DModel,
                    outerContainer, innerContainer);
            }
            else // Update all container information.
            {
                Packing3DContainerModel.OuterPackingContainer = outerContainer;
                Packing3DContainerModel.InnerPackingContainer = innerContainer;
            }
        }

        /// <summary>
        ///     Replenish the containers
        /// </summary>
        public void SetContainers(Container outerContainer, Container innerContainer)
        {
             // Requires a container model to exist; the constructor always creates one.
             Packing3DContainerModel.OuterPackingContainer = outerContainer;
             Packing3DContainerModel.InnerPackingContainer = innerContainer;
        }

        /// <summary>
        ///     Replenish the containers
        /// </summary>
        public Packing3DContainerModel GetContainers()
        {
            return Packing3DContainerModel;
        }

        /// <summary>
        ///     Resets the 3D Packing
        /// </summary>
        public void Reset()
        {
            // Evaluated before PackingOrientation.Clear changes the selection. The canvas is
            // redrawn at the end only if the orientations were not already the minimum-box
            // defaults.
            bool createView = !HasMinBoxOrientationsSelected();

            Packing3DContainerBoxViewModel.Clear();
            UseWeights = false;
            PackingPartSelectionBoxViewModel.Clear();
            Clear();
            DimensionMargin.Clear();
            Material.Clear();
            PackingOrientation.Clear();
            PackingPartSelectionBoxViewModel.ResetCurrentSelectionType();
            // Any packed geometry is removed, and the selected view's geometry data returns to its
            // default state for all item states.
            Packing3DModel?.RemovePackingGeometry();
            _interactive3DCanvas.Graphics3DModel.SelectedGraphics3DView.ResetGeometryDataToDefault(
                AssemblyItemState.AssemblyItemStateType.All);

            // Annotations stay hidden after a reset, and the previously visible set is not
            // touched.
            SetAnnotationsVisible(false);

            // Close SPS on Reset
            _document3DBrowserViewModel.Browser3DAssemblyViewModel.ClosePackingResultsDialog();

            // Re-evaluated after every setting has been cleared, so it normally reports the
            // default state.
            UpdateResetEnabledFlag();
            PackEnabled = true;

            if (createView)
            {
                _interactive3DCanvas.Graphics3DModel.UpdateCanvas();
            }
        }

        /// <summary>
        ///     Create and set up a 3D view for Packing.
        /// </summary>
        public void CreateUserView()
        {
            // Preview is turned off before the new user view is created, and the flag keeps any
            // SetPreviewMode call during creation from turning it back on; preview is not restored
            // afterwards.
            UserViewIsBeingCreated = true;
            PreviewMode = false;
            _document3DBrowserViewModel.Browser3DViewsViewModel.UserViewGroupViewModel.NewUserView(Application.Current.TryFindResource("Packing3D").ToString());
            UserViewIsBeingCreated = false;
        }

        /// <summary>
        ///     Opening up the Packing 3D System Dialog
        /// </summary>
        public void OpenPacking3DSystemDialog(IWindowManager windowManager)
        {
            // View switching is locked while the window is open, and OnClosing unlocks it. The
            // geometry items are captured before anything else because PreviewMode, triggered
            // later through SetDefaultOrientations, iterates them.
            _interactive3DCanvas.Graphics3DModel.IsViewSelectionAllowed = false;
            
            _assemblyItemModels = _interactive3DCanvas.Graphics3DModel.Scene.GetAllGeometryItems().ToArray();
            UpdateTitles();
            windowManager.ShowWindow(this);
            // Oriented shells are precomputed for the packable items and the scene's top-level
            // children once the window is shown.
            PackingPartSelectionBoxViewModel.PackingPartSelectionBoxModel.ComputeOrientedShellsDictionary(
                FetchPackableItemsFromAssemblyTree(), _interactive3DCanvas.Graphics3DModel.Scene.Children);
            // This ensures that there is something in the Materials list that can be set.
            Material.SelectedMaterial = _interactive3DCanvas.Graphics3DModel.SelectedMaterial;

            // The annotations that were visible are remembered so OnClosing can restore exactly
            // those.
            GetPlanesAndOutlineCurves(false, out HashSet<AssemblyItemModel> annotations);
            _assemblyItemModelsSet = annotations;

            ClearMarkups();
            // Must be set before SetDefaultOrientations, whose SetPreviewMode call turns preview
            // off while this is false.
            IsPacking3DWindowOpen = true;
            SetDefaultOrientations();
            // Outside a user view, the view's visibility is saved for
            // RestoreAssemblyItemsVisibility in OnClosing. Every captured item is then made
            // visible, and annotations and markups are hidden a second time after that change.
            if (!_interactive3DCanvas.Graphics3DModel.IsCurrentViewAUserView)
            {
                _interactive3DCanvas.Graphics3DModel.SelectedGraphics3DView.SaveAssemblyItemsVisibility();
                foreach (AssemblyItemModel assemblyItemModel in _assemblyItemModels)
                {
                    assemblyItemModel.IsVisible = true; // to create subobjects' visibilities  in order to make all subobjects visible.
                }
                SetAnnotationsVisible(false);
                ClearMarkups();
            }
            // The selected custom parts are registered as hidden, which PreviewMode and OnClosing
            // both rely on.
            foreach (PackingPartViewModel packingPartViewModel in PackingPartSelectionBoxViewModel.SelectedPackingItems)
            {
                _interactive3DCanvas.Graphics3DModel.Packing3DHiddenAssemblyItemModels.Add(packingPartViewModel.AssemblyItemModel);
            }
            _interactive3DCanvas.Graphics3DModel.UpdateCanvas();
        }

        /// <summary>
        ///     Opening up the Packing Results Dialog
        /// </summary>
        public IPackingResultsViewModel OpenPackingResultsDialog(Packing3DModel packing3DModel)
        {
            // Marshalled to the UI thread so it can be called from packing code running on a
            // worker thread.
            return TaskUtilities.ExecuteOnUIThread(() => _document3DBrowserViewModel.Browser3DAssemblyViewModel
                                                                               .OpenPackingResultsDialog(
                                                                                   packing3DModel));
        }

        public void OnClosing()
        {
            IsPacking3DWindowOpen = false;
            Packing3DModel?.PackingCancellationTokenSource.Cancel();
            UpdateSelectedOrientations();

            // On a disposed canvas, only the flag, the cancellation and the orientation snapshot
            // take effect.
            if (_interactive3DCanvas.Disposed) return;

            // Remove uneeded AssemblyItems from current view, or restore hidden items.
            foreach (AssemblyItemModel hiddenGeom in _interactive3DCanvas.Graphics3DModel.Packing3DHiddenAssemblyItemModels)
            {
                _interactive3DCanvas.Graphics3DModel.SetHighlightForAssemblyItem(hiddenGeom, false);
                _interactive3DCanvas.Graphics3DModel.SetInvisibleStyleForAssemblyItemInAllViews(hiddenGeom, false, SegmentStateStyle.Layer.Default);
            }

            _interactive3DCanvas.Graphics3DModel.Packing3DHiddenAssemblyItemModels.Clear();

            bool createView = false;
            // Outside a user view, results are closed and preview is re-evaluated, which turns it
            // off now that the window flag is false; the visibility saved at opening is then
            // restored.
            if (!_interactive3DCanvas.Graphics3DModel.IsCurrentViewAUserView)
            {
                _interactive3DCanvas.Graphics3DModel.PackingResultsViewModel?.Close(true);
                _document3DBrowserViewModel.Browser3DAssemblyViewModel.ClosePackingResultsDialog();
                SetPreviewMode();
                _interactive3DCanvas.Graphics3DModel.SelectedGraphics3DView.RestoreAssemblyItemsVisibility(createView: true);
            }
            // Restore Annotations to their original visibility state.
            // Reset planes visibility.
            foreach (AssemblyItemModel annotation in _interactive3DCanvas.Graphics3DModel.AnnotationSceneItemModel.PlanesItemModel.Children.Select(a => a.AssemblyItemModel)
                                                                         .Concat(_interactive3DCanvas.Graphics3DModel.Scene.GetAllAssemblyItemsByType(AssemblyItemModel.AssemblyItemType.OutlineCurve)))
            {
                // An annotation becomes visible only if it was in the set recorded at opening; all
                // others are hidden.
                annotation.SetIsVisible(
                    _assemblyItemModelsSet.Contains(annotation),
                    _interactive3DCanvas.Graphics3DModel.SelectedGraphics3DView.Index, true,
                    true, true, null);
            }

            // Restore markups visibility
            foreach (MarkupGroupItemViewModel markupGroupItem in _document3DBrowserViewModel.Browser3DMarkupsViewModel.MarkupGroupItemViewModels)
            {
                foreach (MarkupItemViewModel markupItem in markupGroupItem.MarkupItemViewModels)
                {
                    markupItem.IsChecked = _markupIdsToRestore.Contains(markupItem);
                    // createView becomes true as soon as any markup item exists, and the final
                    // UpdateCanvas is then skipped.
                    createView = true;
                }
            }

            _markupIdsToRestore.Clear();
            _assemblyItemModelsSet.Clear();

            if (!createView)
            {
                _interactive3DCanvas.Graphics3DModel.UpdateCanvas();
            }
            // Undoes the lock taken at opening, whichever branch ran above.
            _interactive3DCanvas.Graphics3DModel.IsViewSelectionAllowed = true;
            CreateUserViewEnabled = false;

            // Section cuts are turned on unless the selected view holds packing geometry.
            _interactive3DCanvas.Graphics3DModel.SelectedGraphics3DView.ToggleSectionCut(_interactive3DCanvas.Graphics3DModel.SelectedGraphics3DView.GeometryData is not Packing3DGeometryData);
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            // Import is disabled while this window is active and re-enabled in OnDeactivate.
            _events.PublishOnUIThreadAsync(new ImportEnableMessage(false));
        }

        protected override void OnDeactivate(bool close)
        {
            // Restoration runs before the base deactivation.
            OnClosing();
            base.OnDeactivate(close);
            _events.PublishOnUIThreadAsync(new ImportEnableMessage(true));
        }

        /// <summary>
        ///     <see cref="IHandle{TMessage}" />
        /// </summary>
        public void Handle(UpdateLanguageMessage message)
        {
            UpdateTitles();
        }

        /// <summary>
        ///     <see cref="IHandle{TMessage}" />
        /// </summary>
        public void Handle(DimensionPackingMessage message)
        {
            // Any dimension change re-evaluates whether reset should be enabled.
            UpdateResetEnabledFlag();
        }

        /// <summary>
        ///     User-friendly error messages
        /// </summary>
        public static void HandlePackingErrors(PackingResult.Code errorCode)
        {
            string message = string.Empty;
            // Codes not listed here, such as None and Successful, return without showing anything.
            switch (errorCode)
            {
                default:
                    return;
                case PackingResult.Code.SelectedPartsNotValid:
                    // Formatting with "{0}" turns the looked-up resource into a string; a missing
                    // resource gives an empty string.
                    message = string.Format("{0}",
                        Application.Current.TryFindResource("SelectedPartsNotValid"));
                    break;
                case PackingResult.Code.TooManyParts:
                    message = string.Format("{0}",
                        Application.Current.TryFindResource("TooManyParts"));
                    break;
                case PackingResult.Code.FailedToPackAnyParts:
                    message = string.Format("{0}",
                        Application.Current.TryFindResource("UnableToPack"));
                    break;
                case PackingResult.Code.SimulationTooLarge:
                    message = string.Format("{0}",
                        Application.Current.TryFindResource("SimulationTooLarge"));
                    break;
                case PackingResult.Code.NoOrientations:
                    message = string.Format("{0}",
                        Application.Current.TryFindResource("NoOrientations"));
                    break;
                case PackingResult.Code.PhysXSimulationFailed:
                    message = string.Format("{0}",
                        Application.Current.TryFindResource("PhysXSimulationFailed"));
                    break;
            }

            // The box is shown on the UI thread, so this can be called after an await or from
            // worker code.
            Execute.OnUIThread(() => SpinFire.Controls.MessageBox.MessageBox.Show(message,
                Application.Current.TryFindResource("Error").ToString(),
                MessageBoxButton.OK,
                MessageBoxImage.Hand,
                message));
        }

        /// <summary>
        ///     Removes the packing results from the view
        /// </summary>
        public void RemoveOrientationFromDisplay()
        {
            PackingPartSelectionBoxViewModel.PackingPartSelectionBoxModel.DeleteOrientationShell();
        }

        /// <summary>
        ///     Pack Button handler for assembly items (displayed in a window)
        ///     Packs assembly items and displays them packed in the current 3D view.
        /// </summary>
        /// <returns>true if packing succeeded or not. </returns>
        public bool RunPacking()
        {
            // Starts the run without awaiting it and keeps the task for WaitPacking; the real
            // outcome is the task's result, not this return value.
            _packingTask = RunPackingAsync();
            return true;
        }

        /// <summary>
        ///     Blocks until packing is completed as requested by the API
        /// </summary>
        /// <returns>true when packing is complete</returns>
        public bool WaitPacking()
        {
            // Blocks on the last started run; if none was started, it returns at once.
            _packingTask?.Wait();
            return true;
        }

        /// <summary>
        ///     Runs packing on a non UI thread so the window will not freeze on larger models.
        /// </summary>
        private async Task<bool> RunPackingAsync()
        {
            // Run packing on nonui thread so window doesn't freeze
            PreviewMode = false;
            RemoveOrientationFromDisplay();
            Packing3DModel = new Packing3DModel(_interactive3DCanvas.Graphics3DModel);
            UpdateContainers();
            Packing3DModel.Packing3DContainerModel = Packing3DContainerModel;
            PackingResult.Code errorCode = PackingResult.Code.None;
            var cancellationToken = new CancellationTokenSource();
            // The worker builds the selected parts and packs them. A selection with a part lacking
            // orientations skips packing with NoOrientations, and a failed Pack re-evaluates
            // preview. errorCode is captured by the lambda, so the value read after the await is
            // the one the worker set.
            Task task = TaskUtilities.ExecuteWithBusyIndicatorAsync(_events, () =>
            {
                if (!UpdateSelectedParts(out Packing3DModel.SelectedPart[] selectedParts))
                {
                    errorCode = PackingResult.Code.NoOrientations;
                }

                // Assigned even when the selection failed and the array is null.
                Packing3DModel.SelectedParts = selectedParts;

                if (errorCode != PackingResult.Code.NoOrientations)
                {
                    if (!Packing3DModel.Pack(Packing3DAlgorithmType,
                            Material.UseWeights, StackingDirection,
                            DropFromCenter, true, cancellationToken, out errorCode
                        ))
                    {
                        SetPreviewMode();
                    }
                }
            }, Application.Current.TryFindResource("Packing3D").ToString(), false, cancellationToken);

            await task;

            // Success
            if (errorCode != PackingResult.Code.Successful)
            {
                HandlePackingErrors(errorCode);
                return false;
            }

            // On success, the packed geometry is drawn up to the current slider position and the
            // reset flag is refreshed.
            Packing3DModel.RenderGeometryToSliderPosition();

            UpdateResetEnabledFlag();
            return true;
        }

        /// <summary>
        ///  Forces an update on the 3D canvas.
        /// </summary>
        public void UpdateCanvas()
        {
            _interactive3DCanvas.Graphics3DModel.UpdateCanvas();
        }

        public Packing3DViewModel(IEventAggregator events,
            Interactive3DCanvas interactive3DCanvas, Document3DBrowserViewModel document3DBrowserViewModel) :
            base(events, interactive3DCanvas)
        {
            _document3DBrowserViewModel = document3DBrowserViewModel;
            // The child view models receive this instance and are created before the algorithm
            // type is set, because that setter's UpdateContainers and UpdateResetEnabledFlag read
            // them.
            Packing3DContainerBoxViewModel = new Packing3DContainerBoxViewModel(events, interactive3DCanvas, this);
            _useWeights = false;
            PackingPartSelectionBoxViewModel =
                new PackingPartSelectionBoxViewModel(this, events, interactive3DCanvas, "SelectSet");
            Material = new PackingMaterialControlViewModel(events, interactive3DCanvas.Graphics3DModel, this, false);
            PackingOrientation = new PackingOrientationControlViewModel(events, this);
            DimensionMargin = new PackingParametersViewModel(events, interactive3DCanvas.Graphics3DModel, this);
            Packing3DAlgorithmType = Packing3DModel.Packing3DAlgorithmType.RightRectangularPrism;
            PackingAlgorithmSelectionEnabled = true;
            // Without a selected container, a new container view model supplies the default
            // dimensions and weights.
            var defaultPackingContainer = Packing3DContainerBoxViewModel.SelectedContainer ?? new Packing3DContainerViewModel();
            // The default box is centred on the origin with width on x, height on y and length on
            // z. For example, an inner width of 1000 gives x from -500 to 500. UpdateContainers
            // instead places the box at the origin with length on x.
            var halfWidth = defaultPackingContainer.InnerWidth * 0.5;
            var halfHeight = defaultPackingContainer.InnerHeight * 0.5;
            var halfLength = defaultPackingContainer.InnerLength * 0.5;
            var tareWeight = defaultPackingContainer.TareWeight;
            var maxNetWeight = defaultPackingContainer.MaxNetWeight;
            var defaultContainer = new Container(
                new[]
                {
                    new Point3D(-halfWidth, -halfHeight, -halfLength),
                    new Point3D(halfWidth, halfHeight, halfLength)
                }, tareWeight, maxNetWeight);
            // Currently there is no difference between outer and inner container in the model
            Packing3DContainerModel = new Packing3DContainerModel(_interactive3DCanvas.Graphics3DModel,
                defaultContainer, defaultContainer);
            CreateUserViewEnabled = false;
            PackEnabled = true;
            DropFromCenter = false;
            UpdateResetEnabledFlag();
            // Created last, after UpdateResetEnabledFlag, which does not use it.
            _markupIdsToRestore = new HashSet<MarkupItemViewModel>();
        }
    }
}
