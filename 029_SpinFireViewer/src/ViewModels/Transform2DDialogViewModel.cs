/*
 * Drives a two-dimensional transform dialog for drawing items selected in a browser. Move, Rotate
 * and Scale inputs become a transform that is centred on the bounds of the first top-level
 * selected item. Activation disables the toolbar graphics buttons, subscribes to selection
 * changes, re-evaluates pending changes and opens an aggregate ChangeTransform transaction.
 * Applying first fills the transform model from the active tab and then passes the selected items
 * to the base apply routine. The handle-enabled flag is mirrored onto the interactive view's
 * handle model whenever that model exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using SpinFire.Common.Transactions;
using SpinFire.Controls.TreeListView;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Drawing;
using SpinFire.Graphics.Transactions;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Primitives;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Widgets.Transformations;
using SpinFire.UI.Graphics.Views;
using SpinFire.Viewer.Messages;
using SpinFire.Viewer.ViewModels.Drawing;


namespace SpinFire.Viewer.ViewModels
{
    public class Transform2DDialogViewModel : TransformDialogViewModel
    {
        /// <summary>
        /// Supplies the selection model whose IsSelect and SelectionChanged feed this dialog, and
        /// the top-level selected drawing items that get transformed.
        /// </summary>
        private readonly Browser2DDrawingsViewModel _browserPartsViewModel;
        private readonly Interactive2DCanvas _interactive2DCanvas;

        /// <summary>
        /// Handles are offered only while the FromTo tab is active.
        /// </summary>
        protected override bool ShouldTransformByHandlesBeEnabled
        {
            get
            {
                return SelectedTab == TransformOperation.FromTo;
            }
        }
        public override bool TransformByHandlesEnabled
        {
            get
            {
                return _transformByHandlesEnabled;
            }
            set
            {
                // Skipping an unchanged value avoids redundant view work and a duplicate property
                // notification.
                if (_transformByHandlesEnabled != value)
                {
                    _transformByHandlesEnabled = value;
                    // With no handle model, only the flag changes and the notification is still
                    // raised.
                    if (_interactive2DCanvas.Interactive2DView.TransformByHandlesModel != null)
                    {
                        _interactive2DCanvas.Interactive2DView.TransformByHandlesModel.Visible =
                            _transformByHandlesEnabled;
                        if (_transformByHandlesEnabled)
                        {
                            _interactive2DCanvas.Interactive2DView.EnableTransformByHandles();
                        }
                        else
                        {
                            _interactive2DCanvas.Interactive2DView.CancelTransformByHandles(false);
                        }

                        // Redraws the canvas so the changed handle visibility becomes visible.
                        _interactiveCanvas.GraphicsModel.UpdateCanvas();
                    }

                    NotifyOfPropertyChange(() => TransformByHandlesEnabled);
                }
            }
        }

        /// <summary>
        /// Move counts as pending when any offset is non-zero, Rotate when the angle is non-zero,
        /// and Scale when any factor differs from 1. For example, scales of 1, 2, 1 and a uniform
        /// scale of 1 are pending, while FromTo never is.
        /// </summary>
        public override void CheckForPendingChanges()
        {
            if (!IsSelectionModelSelected)
            {
                // This early return skips the CanPreview notification below.
                HasPendingChanges = false;
                return;
            }
            switch (SelectedTab)
            {
                case TransformOperation.Move:
                    HasPendingChanges = !Math3DUtilities.Equal(_moveX, 0f)
                        || !Math3DUtilities.Equal(_moveY, 0f)
                        || !Math3DUtilities.Equal(_moveZ, 0f);
                    break;
                case TransformOperation.Rotate:
                    HasPendingChanges = !Math3DUtilities.Equal(_rotationAngle, 0d);
                    break;
                case TransformOperation.Scale:
                    HasPendingChanges = !Math3DUtilities.Equal(_xScale, 1f)
                        || !Math3DUtilities.Equal(_yScale, 1f)
                        || !Math3DUtilities.Equal(_zScale, 1f)
                        || !Math3DUtilities.Equal(_uniformScale, 1f);
                    break;
                case TransformOperation.FromTo:
                    HasPendingChanges = false;
                    break;
            }
            NotifyOfPropertyChange(() => CanPreview);
        }
        protected void AttachSelectionModel(EventHandler<SelectionChangedEventArgs<DrawingItemViewModel>> function)
        {
            _browserPartsViewModel.SelectionModel.SelectionChanged += function;
        }
        /// <summary>
        /// An empty selection clears the pending flag and does not call OnContextChanged.
        /// </summary>
        protected void SelectionModelOnSelectionChanged(object sender, SelectionChangedEventArgs<DrawingItemViewModel> selectionChangedEventArgs)
        {
            if (GetSelectedItems().Count <= 0)
            {
                HasPendingChanges = false;
                return;
            }
            OnContextChanged();
        }

        protected override void OnActivate()
        {
            // Subscription happens before CheckForPendingChanges, and each activation starts a
            // fresh aggregate transaction.
            _events.PublishOnUIThread(new DisableToolBarGraphicsButtonsMessage(true));
            SetUpTransformByHandles();
            AttachSelectionModel(SelectionModelOnSelectionChanged);
            CheckForPendingChanges();
            UpdateRotationInputText();
            _interactiveCanvas.GraphicsModel.UpdateCanvas();
            _transformModel.IsTransformDialogActive = true;
            _aggregateTransaction = new AggregateGraphicsTransaction(_interactiveCanvas.GraphicsModel,
                TransactionType.ChangeTransform);
            base.OnActivate();
        }

        protected override Transaction ApplyTransform(bool isPreviewTransform = false)
        {
            SetTransform(isPreviewTransform);
            return ApplyTransform(GetSelectedItemsAndTransformByHandlesModel(), isPreviewTransform);
        }
        /// <summary>
        /// In 2D no handle model is added, so the result is the same list as GetSelectedItems.
        /// </summary>
        protected override List<ITransformable> GetSelectedItemsAndTransformByHandlesModel()
        {
            return GetSelectedItems();
        }
        protected override List<ITransformable> GetSelectedItems()
        {
            // ConvertAll builds a new list, so callers can change it without touching the
            // browser's selection.
            return _browserPartsViewModel.GetTopSelectedDrawingItemModels().ConvertAll(item => (ITransformable)item);
        }
        protected override void SetUpTransformByHandles()
        {
        }

        protected override void CancelTransformByHandles()
        {
            // The flag is cleared while the handle model still exists, so the setter can hide and
            // cancel it before the reference is dropped.
            TransformByHandlesEnabled = false;
            _interactive2DCanvas.Interactive2DView.TransformByHandlesModel = null;
            _interactive2DCanvas.Interactive2DView.Graphics2DView.Update();
        }
        protected override bool IsSelectionModelSelected
        {
            get
            {
                return _browserPartsViewModel.SelectionModel.IsSelect;
            }
        }

        protected override void UpdateCurrentView()
        {
            // Skips the redraw once the canvas has been disposed.
            if (!_interactive2DCanvas.Disposed)
            {
                _interactive2DCanvas.Graphics2DModel.Graphics2DView.Update();
            }
        }
        protected override void DeatachSelectionModel()
        {
            // Removes only SelectionModelOnSelectionChanged; other handlers added through
            // AttachSelectionModel stay attached.
            _browserPartsViewModel.SelectionModel.SelectionChanged -= SelectionModelOnSelectionChanged;
            _interactive2DCanvas.Interactive2DView.CancelTransformByHandles(true);
            ((TransformByHandlesModel<Interactive2DCanvas, Interactive2DView>)_interactive2DCanvas.Interactive2DView.TransformByHandlesModel)?.Dispose();
            UpdateSectionCutOrCurrentView();
        }

        protected override void UpdateSectionCutOrCurrentView()
        {
            UpdateCurrentView();
        }
        protected override void SetTransform(bool isPreviewTransform = false)
        {
            // First throws InvalidOperationException when nothing is selected, so this needs at
            // least one selected item.
            var firstselcted = _browserPartsViewModel.GetTopSelectedDrawingItemModels().First();

            var boundaryPoints = _interactive2DCanvas.Graphics2DModel.GetPoint2FBounds(true, firstselcted);
            // The two bound points are taken as opposite corners. For example, (2,4) and (10,8)
            // give a width of 8, a height of 4 and a centre of (6,6).
            var width = boundaryPoints[1].X - boundaryPoints[0].X;
            var height = boundaryPoints[1].Y - boundaryPoints[0].Y;
            var center = new SpinFire.LinearAlgebra.Primitives.Point2F(boundaryPoints[0].X + width / 2f, boundaryPoints[0].Y + height / 2f);
            _transformModel.SetOrigin(center.X, center.Y);

            var transformation = SelectedTab;
            switch (transformation)
            {
                case TransformOperation.Move:
                     // Only move distances are converted from the active unit to the default unit;
                     // the angle and the scale factors pass through unchanged.
                     float moveXInDefaultUnits = _interactiveCanvas.GraphicsModel.ConvertLengthFromActiveToDefaultUnit(_moveX);
                     float moveYInDefaultUnits = _interactiveCanvas.GraphicsModel.ConvertLengthFromActiveToDefaultUnit(_moveY);
                     float moveZInDefaultUnits = _interactiveCanvas.GraphicsModel.ConvertLengthFromActiveToDefaultUnit(_moveZ);
                    _transformModel.SetTransform(moveXInDefaultUnits, moveYInDefaultUnits, moveZInDefaultUnits);
                    break;
                case TransformOperation.Rotate:
                    // Rotation turns about the negative Z axis through the origin set above.
                    _transformModel.SetTransformBasedOnOrigin(Axis.NegativeZ, _rotationAngle);
                    break;
                case TransformOperation.Scale:
                    // Scaling also receives the first selected item alongside the per-axis and
                    // uniform factors.
                    _transformModel.Set2DTransformBasedOnOrigin(firstselcted,_xScale, _yScale, _zScale,
                        _uniformScale, _uniformScalingEnabled);
                    break;
            }
        }

        public Transform2DDialogViewModel(IEventAggregator events, Interactive2DCanvas interactive2DCanvas,
            Browser2DDrawingsViewModel browser2DDrawingsViewModel)
            : base(events, interactive2DCanvas)
        {
            _browserPartsViewModel = browser2DDrawingsViewModel;
            _interactive2DCanvas = interactive2DCanvas;
            // The dialog opens on the Move tab.
            SelectedTab = TransformOperation.Move;
        }
    }
}
