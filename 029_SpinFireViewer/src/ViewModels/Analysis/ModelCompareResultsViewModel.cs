/*
 * Backs the model-compare results window. It wraps a ModelCompareModel and exposes the per-view
 * slider value, the hide-unchanged-geometry flag and an assembly tree view model built from the
 * model's scene item. The tree view model is cached on the compare model, so switching back to a
 * model reuses its tree instead of building a new one. Activation marks the parent
 * ModelCompareViewModel as having results open and subscribes to events. Deactivation saves the
 * window position, clears that mark and, when the exit flag is set, restores the selected view's
 * geometry. Close sets that flag, while Cancel and Escape leave it unchanged.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Caliburn.Micro;
using SpinFire.Common.Interfaces;
using SpinFire.Controls.DialogManager;
using SpinFire.Graphics.Interfaces;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.Viewer.Messages;
using Screen = Caliburn.Micro.Screen;

namespace SpinFire.Viewer.ViewModels.Analysis
{
    public class ModelCompareResultsViewModel : Screen, IModelCompareResultsViewModel
    {
        #region Private Fields

        private readonly ICustomMainWindowManager _windowManager;
        private readonly IEventAggregator _events;
        private readonly Document3DBrowserViewModel _document3DBrowserViewModel;
        private readonly Interactive3DCanvas _interactive3DCanvas;
        private readonly ModelCompareViewModel _modelCompareViewModel;
        private Graphics.Models.Analysis.ModelCompareModel _modelCompareModel;
        /// <summary>
        /// When true, OnDeactivate resets the compared geometry on the selected view. The
        /// constructor sets it to true, and only Close changes it afterwards.
        /// </summary>
        private bool _isExit;
        private Browser3DAssemblyViewModel _Browser3DAssemblyViewModel;

        #endregion

        #region Public Fields

        /// <summary>
        /// Assigning a different model rebuilds or reuses the tree view model and re-raises the
        /// properties derived from it. Assigning the same instance does nothing. Assigning null
        /// skips the rebuild, so the previous tree view model stays exposed.
        /// </summary>
        public Graphics.Models.Analysis.ModelCompareModel ModelCompareModel
        {
            get { return _modelCompareModel; }
            set
            {
                if (_modelCompareModel != value)
                {
                    _modelCompareModel = value;
                    InitializeBrowser3DAssemblyViewModel();
                    NotifyOfPropertyChange(() => SliderValue);
                    NotifyOfPropertyChange(() => Browser3DAssemblyViewModel);
                    NotifyOfPropertyChange(() => TreeVisible);
                }
            }
        }

        /// <summary>
        /// The slider position is stored inside the compare model per 3D view and keyed by the
        /// canvas's currently selected view. It therefore has to be re-read whenever the selected
        /// view changes, which NotifyOfSelectedViewChanged does.
        /// </summary>
        public int SliderValue
        {
            get { return _modelCompareModel.GetSliderValue(_interactive3DCanvas.Graphics3DModel.SelectedGraphics3DView); }

            set
            {
                _modelCompareModel.SetSliderValue(_interactive3DCanvas.Graphics3DModel.SelectedGraphics3DView, value);
                // Moving the slider enables creating a user view from the result, then refreshes
                // the selected view so the new position is drawn.
                _modelCompareViewModel.CreateUserViewEnabled = true;
                _interactive3DCanvas.Graphics3DModel.SelectedGraphics3DView.RefreshUpdate();
            }
        }

        /// <summary>
        /// The tree stays collapsed while there is no tree view model, which happens when the
        /// compare model has no scene item model.
        /// </summary>
        public Visibility TreeVisible
        {
            get { return _Browser3DAssemblyViewModel == null ? Visibility.Collapsed : Visibility.Visible; }
        }

        /// <summary>
        /// The value lives on the compare model, and the notification is raised only on an actual
        /// change.
        /// </summary>
        public bool HideUnchangedGeometry
        {
            get { return _modelCompareModel.HideUnchangedGeometry; }

            set
            {
                if (_modelCompareModel.HideUnchangedGeometry != value)
                {
                    _modelCompareModel.HideUnchangedGeometry = value;
                    NotifyOfPropertyChange(() => HideUnchangedGeometry);
                }
            }
        }

        public Browser3DAssemblyViewModel Browser3DAssemblyViewModel
        {
            get { return _Browser3DAssemblyViewModel; }
            private set { _Browser3DAssemblyViewModel = value; }
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Keeps one tree view model per compare model. The first call for a model that has a scene
        /// item model creates the tree and stores it on the model, and later calls cast the stored
        /// one back. A model without a scene item model clears both references, and a null model
        /// leaves the current value untouched.
        /// </summary>
        private void InitializeBrowser3DAssemblyViewModel()
        {
            if (_modelCompareModel != null)
            {
                if (_modelCompareModel.SceneItemModel != null)
                {
                    if (_modelCompareModel.Browser3DAssemblyViewModel == null)
                    {
                        Browser3DAssemblyViewModel = new Browser3DAssemblyViewModel(_windowManager, _events, true,
                            _document3DBrowserViewModel, _interactive3DCanvas, _modelCompareModel.SceneItemModel);

                        _modelCompareModel.Browser3DAssemblyViewModel = Browser3DAssemblyViewModel;
                    }
                    else
                    {
                        Browser3DAssemblyViewModel = (Browser3DAssemblyViewModel)_modelCompareModel.Browser3DAssemblyViewModel;
                    }
                }
                else
                {
                    Browser3DAssemblyViewModel = null;
                    _modelCompareModel.Browser3DAssemblyViewModel = null;
                }
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// SliderValue is re-raised here because its getter reads the slider of whichever view is
        /// selected now.
        /// </summary>
        protected void NotifyOfSelectedViewChanged()
        {
            NotifyOfPropertyChange(() => SliderValue);
        }

        #endregion
        #region IModelCompareResultsViewModel Members

        /// <summary>
        /// The interface entry point forwards to the protected method, so both paths raise the same
        /// notification.
        /// </summary>
        void IModelCompareResultsViewModel.NotifyOfSelectedViewChanged()
        {
            NotifyOfSelectedViewChanged();
        }

        #endregion


        #region IScreenRequirements Members

        protected override void OnActivate()
        {
            base.OnActivate();
            // Marks the results as open, stops any measurement running on the canvas, and
            // subscribes so aggregated events reach this screen while it is active.
            _modelCompareViewModel.IsResultOpened = true;
            _interactive3DCanvas.CancelMeasurements();
            _events.Subscribe(this);
        }

        protected override void OnDeactivate(bool close)
        {
            // Stores the window's current Left and Top as a manual-startup settings dictionary on
            // the canvas's compare view model. Its keys match the settingsByName shape that
            // OpenModelCompareResultsSystemDialog passes to ShowWindow.
            var view = (Window)GetView();
            ((ModelCompareViewModel)_interactive3DCanvas.Graphics3DModel.ModelCompareViewModel).CachedModelCompareResultsWindowSettingsByName = new Dictionary<string, object> { { "WindowStartupLocation", WindowStartupLocation.Manual }, { "Left", view.Left }, { "Top", view.Top } };
            _modelCompareViewModel.IsResultOpened = false;

            // Only on exit: the selected view's geometry is reset, invisible states are cleared,
            // and markups and the view are redrawn.
            if (_isExit)
            {
                var originatingView = _interactive3DCanvas.Graphics3DModel.SelectedGraphics3DView;
                var selectedUserViewItemModel = originatingView.UserViewItemModel;
                _modelCompareModel.ResetGeometryData(originatingView, null);
                _modelCompareViewModel.UpdateInvisibleStateForAssemblyItem(null, null);
                originatingView.UpdateMarkups();
                originatingView.Update();
            }

            base.OnDeactivate(close);
            // After base deactivation, other listeners are told to cancel measurements.
            // Unsubscribing pairs with the Subscribe in OnActivate, and user-view creation is
            // switched off again.
            _events.PublishOnUIThread(new CancelMeasurementsMessage());
            _events.Unsubscribe(this);
            _modelCompareViewModel.CreateUserViewEnabled = false;
        }
        #endregion

        #region SetVisibilityLock

        /// <summary>
        /// Passes this screen's view as a Window, so this must be called only after the view is
        /// attached. The lock object and flag decide the window's visibility.
        /// </summary>
        public void SetVisibilityLockObject(object visibilityLockObject, bool isOpenedWindowVisible)
        {
            DialogManager.ChangeOpenedWindowVisibility((Window)GetView(), isOpenedWindowVisible, visibilityLockObject);
        }

        #endregion

        #region Close

        /// <summary>
        /// The argument decides whether OnDeactivate restores the original geometry. The default,
        /// false, skips that reset.
        /// </summary>
        public void Close(bool resetGeometryDataToDefault = false)
        {
            _isExit = resetGeometryDataToDefault;
            TryClose();
        }

        #endregion

        #region OpenModelCompareResultsSystemDialog

        /// <summary>
        /// Sets the title from the "ModelCompare" resource and shows a non-modal window. The
        /// settings dictionary can carry a cached position.
        /// </summary>
        public static void OpenModelCompareResultsSystemDialog(IWindowManager windowManager,
            ModelCompareResultsViewModel modelCompareResultsViewModel, IDictionary<string, object> settingsByName)
        {
            modelCompareResultsViewModel.DisplayName = Application.Current.TryFindResource("ModelCompare").ToString();
            windowManager.ShowWindow(modelCompareResultsViewModel, null, settingsByName);
        }

        #endregion

        #region Cancel

        /// <summary>
        /// Closes without touching _isExit. Since the constructor sets it to true, closing this way
        /// resets the geometry unless Close(false) ran before.
        /// </summary>
        public void Cancel()
        {
            TryClose();
        }

        #endregion

        #region OnKeyDown

        public void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Cancel();
            }
        }

        #endregion

        #region Construction

        /// <summary>
        /// The fields are assigned before InitializeBrowser3DAssemblyViewModel because that method
        /// passes them to the new tree view model.
        /// </summary>
        public ModelCompareResultsViewModel(ICustomMainWindowManager windowManager, IEventAggregator events,
            Document3DBrowserViewModel document3DBrowserViewModel, Graphics.Models.Analysis.ModelCompareModel modelCompareModel,
            ModelCompareViewModel modelCompareViewModel, Interactive3DCanvas interactive3DCanvas)
        {
            _windowManager = windowManager;
            _events = events;
            _document3DBrowserViewModel = document3DBrowserViewModel;
            _interactive3DCanvas = interactive3DCanvas;

            _modelCompareModel = modelCompareModel;
            _modelCompareViewModel = modelCompareViewModel;

            InitializeBrowser3DAssemblyViewModel();

            _isExit = true;
            // This goes through the property, so it writes true into the compare model and raises
            // a notification only if the model held false.
            HideUnchangedGeometry = true;
        }

        #endregion
    }
}
