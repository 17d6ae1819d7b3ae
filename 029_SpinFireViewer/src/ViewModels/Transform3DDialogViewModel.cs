/*
 * View model for the 3D transform dialog, built on the shared TransformDialogViewModel base and
 * bound to the assembly browser's selection and an Interactive3DCanvas. Transforms are applied to
 * the top-level selected assembly items, together with the on-canvas handles model when one
 * exists. Instead of the default axis-aligned rotation point, the user can pick an edge, a surface
 * snap or a point. That pick builds a temporary coordinate system, and the canvas reports its
 * progress back through the IPickOperatorEventHandler callbacks. Those callbacks add and delete
 * the temporary coordinate system in the markups browser and switch item highlighting.
 * Pending-change state is worked out per transform tab so the base can enable preview.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Caliburn.Micro;
using SpinFire.Common.Extensions;
using SpinFire.Common.Transactions;
using SpinFire.Common.Utilities;
using SpinFire.Controls.TreeListView;
using SpinFire.Graphics;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Transactions;
using SpinFire.Graphics.Utilities;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Models.Widgets.Transformations;
using SpinFire.UI.Graphics.Operators.Picking;
using SpinFire.UI.Graphics.Utilities;
using SpinFire.Viewer.Interfaces;
using SpinFire.Viewer.Messages;
using SpinFire.Viewer.ViewModels.Assembly;
using SpinFire.Viewer.ViewModels.Markups;
using CoordinateSystemModel = SpinFire.Graphics.Models.Markups.CoordinateSystemModel;
using PickTargetObject = SpinFire.UI.Graphics.Utilities.CoordinateUtilities.PickTargetObject;

namespace SpinFire.Viewer.ViewModels
{
    /// <summary>
    /// Passes itself as the handler to the canvas pick calls, so OnActivate, OnDeactivate and
    /// OnPick below are how picking progress comes back.
    /// </summary>
    public class Transform3DDialogViewModel : TransformDialogViewModel, IPickOperatorEventHandler
    {
        private Interactive3DCanvas _interactive3DCanvas;
        /// <summary>
        /// Which kind of geometry defines the rotation point; None stands for the axis-aligned
        /// default.
        /// </summary>
        private PickTargetObject _selectedPickTargetObject;
        private bool _isDefaultRotationPoint;
        private bool _pickingActive;
        private bool _handlesAndPick;
        /// <summary>
        /// Temporary coordinate system for the current pick. StartPickingOperator creates it,
        /// OnPick names it and adds it to the markups browser, and OnDeactivate deletes it and sets
        /// it to null.
        /// </summary>
        private CoordinateSystemModel _coordinateSystemModel;
        private Document3DBrowserViewModel _document3DBrowserViewModel;
        private Browser3DAssemblyViewModel _browser3DAssemblyViewModel;
        /// <summary>
        /// Maps each pick target to its localized display text; UpdatePickSelection rebuilds it.
        /// </summary>
        private Dictionary<PickTargetObject, string> _pickTargetObjectsByType;

        public Dictionary<PickTargetObject, string> PickTargetObjectsByType
        {
            get => _pickTargetObjectsByType;
            protected set => _pickTargetObjectsByType = value;
        }

        public PickTargetObject SelectedPickTargetObject
        {
            get => _selectedPickTargetObject;
            set
            {
                if (_selectedPickTargetObject == value)
                {
                    return;
                }

                _selectedPickTargetObject = value;
                // None marks the default rotation point; any other target means a custom one.
                IsDefaultRotationPoint = _selectedPickTargetObject == PickTargetObject.None;
                NotifyOfPropertyChange(() => SelectedPickTargetObject);

                if (IsDefaultRotationPoint)
                {
                    // With None, StartPickingOperator only reaches its None case, which calls
                    // OnContextChanged instead of starting a pick.
                    StartPickingOperator();
                }
                else
                {
                    // Goes through the PickingActive setter, which starts picking only when the
                    // field is not already true.
                    PickingActive = true;
                }
            }
        }

        /// <summary>
        /// The setter never stores the value; _pickingActive changes only in the pick operator's
        /// OnActivate and OnDeactivate callbacks, so the property shows what the canvas reports.
        /// </summary>
        public bool PickingActive
        {
            get => _pickingActive;
            set
            {
                if (_pickingActive == value)
                {
                    return;
                }

                if (value)
                {
                    StartPickingOperator();
                }
                else
                {
                    // Cancels the running operation on the canvas rather than writing the field.
                    _interactiveCanvas.CancelMeasurements();
                }
            }
        }

        public bool IsDefaultRotationPoint
        {
            get => _isDefaultRotationPoint;
            set
            {
                if (_isDefaultRotationPoint == value)
                {
                    return;
                }

                _isDefaultRotationPoint = value;
                NotifyOfPropertyChange(() => IsDefaultRotationPoint);
            }
        }

        /// <summary>
        /// Drops any handles model first, then creates a fresh coordinate system flagged as a
        /// transform pick. For Edge, SurfaceSnap and Point, highlighting is turned off on the
        /// selected items and the matching canvas pick is started with this object as the handler.
        /// Other targets match no case.
        /// </summary>
        void StartPickingOperator()
        {
            CancelTransformByHandles();
            _coordinateSystemModel = CoordinateSystemModel.Create(_interactive3DCanvas
                .Graphics3DModel.MarkupsModel.CoordinateSystemsModel);
            _coordinateSystemModel.IsTransformPick = true;

            switch (SelectedPickTargetObject)
            {
                case PickTargetObject.Edge:
                    _browser3DAssemblyViewModel.GetTopSelectedAssemblyItemModels().ForEach(Set3D);
                    _interactive3DCanvas.PickEdge(this, _coordinateSystemModel);
                    break;
                case PickTargetObject.SurfaceSnap:
                    _browser3DAssemblyViewModel.GetTopSelectedAssemblyItemModels().ForEach(Set3D);
                    _interactive3DCanvas.PickVertexAndNormalOnSurface(this, _coordinateSystemModel);
                    break;
                case PickTargetObject.Point:
                    _browser3DAssemblyViewModel.GetTopSelectedAssemblyItemModels().ForEach(Set3D);              
                    _interactive3DCanvas.Pick(SelectedPickTargetObject, this, _coordinateSystemModel);
                    break;
                case PickTargetObject.None:
                    OnContextChanged();
                    break;
            }
        }

        /// <summary>
        /// With a section cut on, the plane is resized and the cut graphics rebuilt so they follow
        /// the moved items; otherwise only the selected view is redrawn.
        /// </summary>
        protected override void UpdateCurrentView()
        {
            if (_interactive3DCanvas.Graphics3DModel.SectionCutModel.IsEnabled)
            {
                _interactive3DCanvas.Graphics3DModel.SectionCutModel.ResizePlane();
                _interactive3DCanvas.Graphics3DModel.SectionCutModel
                    .UpdateSectionCutGraphics(true, true);
            }
            else
            {
                _interactive3DCanvas.Graphics3DModel.SelectedGraphics3DView.Update();
            }
        }

        /// <summary>
        /// Handles are offered only on the Handles tab.
        /// </summary>
        protected override bool ShouldTransformByHandlesBeEnabled =>
            SelectedTab == TransformOperation.Handles;

        protected override void OnActivate()
        {
            // Disables the toolbar graphics buttons for as long as the dialog is active.
            _events.PublishOnUIThread(new DisableToolBarGraphicsButtonsMessage(true));
            // Must run before RelativeTo is chosen so the list includes the canvas's active
            // coordinate system.
            RebuildRelativeCoordinateSystems();

            AttachSelectionModel(SelectionModelOnSelectionChanged);
            var coordinateSystemModel = _interactiveCanvas.GraphicsModel.MarkupsModel
                .CoordinateSystemsModel.ActiveCoordinateSystem;

            // If no entry matches the active system, RelativeTo stays null, and
            // SetUpTransformByHandles then builds handles only while picking.
            RelativeTo = RelativeCoordinateSystemViewModels
                .FirstOrDefault(a => a.CoordinateSystemModel.Equals(
                    coordinateSystemModel));
            RefreshSettings();
            _interactiveCanvas.GraphicsModel.UpdateCanvas();
            _transformModel.IsTransformDialogActive = true;

            // Opens one ChangeTransform transaction on the graphics model for the dialog session.
            _aggregateTransaction =
                new AggregateGraphicsTransaction(_interactiveCanvas.GraphicsModel,
                    TransactionType.ChangeTransform);
            base.OnActivate();
        }

        /// <summary>
        /// Same steps as UpdateCurrentView.
        /// </summary>
        protected override void UpdateSectionCutOrCurrentView()
        {
            if (_interactive3DCanvas.Graphics3DModel.SectionCutModel.IsEnabled)
            {
                _interactive3DCanvas.Graphics3DModel.SectionCutModel.ResizePlane();
                _interactive3DCanvas.Graphics3DModel.SectionCutModel
                    .UpdateSectionCutGraphics(true, true);
            }
            else
            {
                _interactive3DCanvas.Graphics3DModel.SelectedGraphics3DView.Update();
            }
        }

        /// <summary>
        /// When the selection is non-empty, a running pick is cancelled. Otherwise the pick target
        /// resets to None through the field, which skips the setter and its picking logic, and the
        /// context is refreshed. An empty selection clears pending changes.
        /// </summary>
        protected void SelectionModelOnSelectionChanged(object sender,
            SelectionChangedEventArgs<AssemblyItemViewModel> selectionChangedEventArgs)
        {
            var selectedItems = GetSelectedItems();
            if (selectedItems.Count > 0)
            {
                if (PickingActive)
                {
                    PickingActive = false;
                }
                else
                {
                    _selectedPickTargetObject = PickTargetObject.None;
                    NotifyOfPropertyChange(() => SelectedPickTargetObject);
                    OnContextChanged();
                }
            }
            else
            {
                HasPendingChanges = false;
            }
        }

        /// <summary>
        /// Subscribes any handler, but DeatachSelectionModel unsubscribes only
        /// SelectionModelOnSelectionChanged.
        /// </summary>
        protected void AttachSelectionModel(
            System.EventHandler<SpinFire.Controls.TreeListView.SelectionChangedEventArgs<
                    AssemblyItemViewModel>>
                function)
        {
            _browser3DAssemblyViewModel.SelectionModel.SelectionChanged += function;
        }

        /// <summary>
        /// Also leaves handle mode on the canvas and disposes the handles model if there is one.
        /// </summary>
        protected override void DeatachSelectionModel()
        {
            _browser3DAssemblyViewModel.SelectionModel.SelectionChanged -=
                SelectionModelOnSelectionChanged;
            _interactive3DCanvas.CancelTransformByHandles();
            _interactive3DCanvas.TransformByHandlesModel?.Dispose();
        }

        protected override Transaction ApplyTransform(bool isPreviewTransform = false)
        {
            // Runs before the items are collected for the base overload; isPreviewTransform passes
            // through unchanged.
            SetTransform(false);
            return ApplyTransform(GetSelectedItemsAndTransformByHandlesModel(), isPreviewTransform);
        }

        protected override List<ITransformable> GetSelectedItemsAndTransformByHandlesModel()
        {
            var transformableObjects = GetSelectedItems();
            // The handles model, when there is one, is transformed with the items so the handles
            // follow them. The list is a new one from ConvertAll, so adding to it leaves the
            // selection unchanged.
            if (_interactive3DCanvas.TransformByHandlesModel != null)
            {
                transformableObjects.Add(_interactive3DCanvas.TransformByHandlesModel);
            }

            return transformableObjects;
        }

        /// <summary>
        /// ConvertAll returns a new list each call, cast to ITransformable; with no selection it is
        /// empty.
        /// </summary>
        protected override List<ITransformable> GetSelectedItems() =>
            _browser3DAssemblyViewModel.GetTopSelectedAssemblyItemModels()
                .ConvertAll(a => (ITransformable)a);

        /// <summary>
        /// Does nothing without a selection. While picking, handles are placed on the picked
        /// temporary coordinate system, with the extra true argument. Otherwise they use the
        /// RelativeTo system, and there are no handles when that is null. The model may be built on
        /// any tab but is enabled only on Handles; on the Move tab, for example, the model exists
        /// but stays hidden.
        /// </summary>
        protected override void SetUpTransformByHandles()
        {
            if (_browser3DAssemblyViewModel.GetTopSelectedAssemblyItemModels().Count > 0)
            {
                if (PickingActive || _handlesAndPick)
                {
                    _interactive3DCanvas.TransformByHandlesModel =
                        new TransformByHandles3DModel(
                            _browser3DAssemblyViewModel.GetTopSelectedAssemblyItemModels(),
                            _interactive3DCanvas, _coordinateSystemModel, true);
                    _handlesAndPick = false;
                }
                else if (RelativeTo != null)
                {
                    _interactive3DCanvas.TransformByHandlesModel =
                        new TransformByHandles3DModel(
                            _browser3DAssemblyViewModel.GetTopSelectedAssemblyItemModels(),
                            _interactive3DCanvas, RelativeTo.CoordinateSystemModel);
                }

                TransformByHandlesEnabled = SelectedTab == TransformOperation.Handles;
            }
        }

        protected override void CancelTransformByHandles()
        {
            // Disabling first lets the setter hide the model and cancel handle mode on the canvas
            // while the model is still set; the reverse order would skip that step.
            TransformByHandlesEnabled = false;
            _interactive3DCanvas.TransformByHandlesModel = null;
        }

        /// <summary>
        /// Acts only on a real change. The model's visibility follows the flag, handle mode on the
        /// canvas is turned on or off, and the canvas is redrawn; the change is notified even when
        /// there is no model.
        /// </summary>
        public override bool TransformByHandlesEnabled
        {
            get => _transformByHandlesEnabled;
            set
            {
                if (_transformByHandlesEnabled != value)
                {
                    _transformByHandlesEnabled = value;
                    if (_interactive3DCanvas.TransformByHandlesModel != null)
                    {
                        _interactive3DCanvas.TransformByHandlesModel.Visible =
                            _transformByHandlesEnabled;
                        if (_transformByHandlesEnabled)
                        {
                            _interactive3DCanvas.EnableTransformByHandles();
                        }
                        else
                        {
                            _interactive3DCanvas.CancelTransformByHandles();
                        }

                        _interactiveCanvas.GraphicsModel.UpdateCanvas();
                    }

                    NotifyOfPropertyChange(() => TransformByHandlesEnabled);
                }
            }
        }

        #region IPickOperatorEventHandler

        /// <summary>
        /// Writes the field, not the property, because the property setter would start another
        /// pick.
        /// </summary>
        void IPickOperatorEventHandler.OnActivate(PickOperator3DBase a)
        {
            _pickingActive = true;
            NotifyOfPropertyChange(() => PickingActive);
        }

        /// <summary>
        /// Runs when a pick ends, whether or not it succeeded.
        /// </summary>
        void IPickOperatorEventHandler.OnDeactivate(PickOperator3DBase a)
        {
            _pickingActive = false;
            NotifyOfPropertyChange(() => PickingActive);

            // Removes the temporary coordinate system from the markups browser before the
            // reference to it is dropped.
            _document3DBrowserViewModel.Browser3DMarkupsViewModel.CoordinateSystemsGroupItemViewModel
                .DeleteCoordinateSystem(_coordinateSystemModel);
            _coordinateSystemModel = null;

            // Without handles, item highlighting is restored and the target goes back to None
            // through the property, which sets the default rotation point and runs
            // StartPickingOperator's None case.
            if (!TransformByHandlesEnabled)
            {
                _browser3DAssemblyViewModel.GetTopSelectedAssemblyItemModels()
                    .ForEach(SetHighlight);
                SelectedPickTargetObject = PickTargetObject.None;
            }
        }

        void IPickOperatorEventHandler.OnPick()
        {
            // Requires _coordinateSystemModel, which StartPickingOperator set. A unique name based
            // on TemporaryCoordinateModel avoids clashing with existing markups.
            _coordinateSystemModel.Name = MarkupModel.GetUniqueName(_coordinateSystemModel,
                "TemporaryCoordinateModel");
            // Registers the picked system so it can be found and later deleted by OnDeactivate.
            _document3DBrowserViewModel.Browser3DMarkupsViewModel.CoordinateSystemsGroupItemViewModel
                .AddCoordinateSystem(_coordinateSystemModel, false);
            _browser3DAssemblyViewModel.GetTopSelectedAssemblyItemModels().ForEach(SetHighlight);
            OnContextChanged();
        }

        #endregion

        /// <summary>
        /// None uses the AxisAligned resource key and the other targets use their enum names as
        /// keys. TryFindResource returns null for a missing key, so each key must exist or ToString
        /// throws.
        /// </summary>
        public void UpdatePickSelection()
        {
            PickTargetObjectsByType = new Dictionary<PickTargetObject, string>()
            {
                { PickTargetObject.None, Application.Current.TryFindResource("AxisAligned").ToString() },
                {
                    PickTargetObject.Edge,
                    Application.Current.TryFindResource(PickTargetObject.Edge.ToString()).ToString()
                },
                {
                    PickTargetObject.SurfaceSnap,
                    Application.Current.TryFindResource(PickTargetObject.SurfaceSnap.ToString())
                        .ToString()
                },
                {
                    PickTargetObject.Point,
                    Application.Current.TryFindResource(PickTargetObject.Point.ToString()).ToString()
                }
            };
            // Writes the field directly so the setter's picking logic does not run during
            // construction or a language change.
            _selectedPickTargetObject = PickTargetObjectsByType.First().Key;
            IsDefaultRotationPoint = true;
        }

        /// <summary>
        /// Rebuilds the localized pick texts and tells bindings that depend on them to refresh.
        /// </summary>
        public override void OnLanguageChanged()
        {
            base.OnLanguageChanged();
            UpdatePickSelection();
            NotifyOfPropertyChange(() => PickTargetObjectsByType);
            NotifyOfPropertyChange(() => IsDefaultRotationPoint);
            NotifyOfPropertyChange(() => PickingActive);
        }

        /// <summary>
        /// Pending changes require a selection. Move counts any non-zero offset and Rotate a
        /// non-zero angle. Scale counts any factor other than 1: x=1, y=1, z=2 gives true. FromTo
        /// needs two different systems, Mirror always counts, and Handles never does. CanPreview is
        /// notified on every path.
        /// </summary>
        public override void CheckForPendingChanges()
        {
            if (!IsSelectionModelSelected)
            {
                HasPendingChanges = false;
                NotifyOfPropertyChange(() => CanPreview);
                return;
            }

            switch (SelectedTab)
            {
                case TransformOperation.Move:
                    HasPendingChanges = !_moveX.Equal(0.0f) || !_moveY.Equal(0.0f) ||
                        !_moveZ.Equal(0.0f);
                    break;
                case TransformOperation.Rotate:
                    HasPendingChanges = !_rotationAngle.Equal(0.0);
                    break;
                case TransformOperation.Scale:
                    HasPendingChanges = !_xScale.Equal(1.0f) || !_yScale.Equal(1.0f) ||
                        !_zScale.Equal(1.0f) || !_uniformScale.Equal(1.0f);
                    break;
                case TransformOperation.FromTo:
                    HasPendingChanges = FromCoordinateSystem != ToCoordinateSystem;
                    break;
                case TransformOperation.Mirror:
                    HasPendingChanges = true;
                    break;
                case TransformOperation.Handles:
                    HasPendingChanges = false;
                    break;
            }

            NotifyOfPropertyChange(() => CanPreview);
        }

        protected override bool IsSelectionModelSelected =>
            _browser3DAssemblyViewModel.SelectionModel.IsSelect;

        /// <summary>
        /// Needs both the application setting and at least one top-level selected item that can be
        /// copied; an empty selection gives false.
        /// </summary>
        public override bool IsCopyEnabled
        {
            get
            {
                if (ApplicationProperties.IsAssemblyTreeDragAndDropAndTransformWithCopyEnabled)
                {
                    return _browser3DAssemblyViewModel.GetTopSelectedAssemblyItemModels()
                        .Any(a => a.CanBeCopied);
                }

                return false;
            }
        }

        public Transform3DDialogViewModel(IEventAggregator events,
            Interactive3DCanvas interactive3DCanvas,
            Browser3DAssemblyViewModel browser3DAssemblyViewModel,
            Document3DBrowserViewModel document3DBrowserViewModel) : base(events,
            interactive3DCanvas)
        {
            _document3DBrowserViewModel = document3DBrowserViewModel;
            _browser3DAssemblyViewModel = browser3DAssemblyViewModel;
            // Assigned before the pick sub-view-models below, which are built from it.
            _interactive3DCanvas = interactive3DCanvas;

            // Position picking offers Center and None; orientation picking offers Normal, Plane,
            // Edge and ReferenceCoordinateSystem.
            PickPositionViewModel =
                new PickPositionViewModel(_interactive3DCanvas, this, _transformModel,
                    new[]
                    {
                        PickTargetObject.Center,
                        PickTargetObject.None
                    });
            PickOrientationViewModel =
                new PickOrientationViewModel(_interactive3DCanvas, this, _transformModel,
                    new[]
                    {
                        PickTargetObject.Normal,
                        PickTargetObject.Plane,
                        PickTargetObject.Edge,
                        PickTargetObject.ReferenceCoordinateSystem
                    });

            // Starts on the Handles tab and fills the pick list so the bindings have values from
            // the start.
            SelectedTab = TransformOperation.Handles;
            UpdatePickSelection();
        }

        /// <summary>
        /// Set3D turns highlight style off while a pick runs; SetHighlight turns it back on after a
        /// pick or when picking ends.
        /// </summary>
        static void Set3D(AssemblyItemModel a) => a.SetHighlightStyle(false);

        static void SetHighlight(AssemblyItemModel a) => a.SetHighlightStyle(true);
    }
}
