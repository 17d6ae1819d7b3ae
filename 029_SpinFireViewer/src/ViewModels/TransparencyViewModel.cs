/*
 * Drives a transparency dialog whose slider value (0–100) sets the alpha of every item in
 * _assemblyItemModels and redraws the selected view. FocusChange swaps the target items, and the
 * next slider change afterwards clears the browser selection. OnDragStarted and OnDragCompleted
 * bracket a slider drag: the model is made non-static and the starting alpha is remembered, then a
 * transaction holding the start and end alpha is pushed. Activation subscribes to events and
 * disables toolbar graphics buttons, and deactivation undoes both.
 */
using System;
using System.Linq;
using Caliburn.Micro;
using SpinFire.Graphics;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.Viewer.Messages;
using Application = System.Windows.Application;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using Key = System.Windows.Input.Key;

namespace SpinFire.Viewer.ViewModels
{
    public class TransparencyViewModel : Screen
    {
        private readonly IEventAggregator _events;
        private readonly Browser3DAssemblyViewModel _browser3DAssemblyViewModel;
        private AssemblyItemModel[] _assemblyItemModels;
        private int _transparencyValue;
        private float _alpha;
        /// <summary>
        /// Set by FocusChange and consumed by the next TransparencyValue assignment, so that the
        /// selection is cleared only once after the focus changes.
        /// </summary>
        private bool _changeSelection;
        /// <summary>
        /// Alpha captured when a drag begins, used as the old value in the transaction pushed when
        /// the drag ends.
        /// </summary>
        private float _dragStartAlpha;
        protected readonly Interactive3DCanvas _interactive3DCanvas;

        public int TransparencyValue
        {
            get => _transparencyValue;
            set
            {
                _transparencyValue = value;
                if (_changeSelection)
                {
                    _browser3DAssemblyViewModel.SelectionModel.ClearSelection();
                    _changeSelection = false;
                }
                // Converts percent to alpha with no clamping, e.g. 25 gives 0.75, 0 gives fully
                // opaque 1, and 100 gives 0.
                _alpha = 1 - (value / 100f);
                // Caliburn.Micro's Apply extension runs the assignment on every item; only the
                // first item's CADModelItemModel is then told to update its alpha.
                _assemblyItemModels.Apply(a => a.Alpha = _alpha);
                var assemblyItemModel = _assemblyItemModels.FirstOrDefault()?.CADModelItemModel;
                assemblyItemModel?.UpdateAlpha();
                _interactive3DCanvas.SelectedInteractive3DView.Graphics3DView.RefreshUpdate();
            }
        }

        /// <summary>
        /// Sets the window title from the "Transparency" resource and shows the view model as a
        /// non-modal window.
        /// </summary>
        public static void OpenTransparencySystemDialog(IWindowManager windowManager,
            TransparencyViewModel transparencyViewModel)
        {
            transparencyViewModel.DisplayName = Application.Current.TryFindResource("Transparency").ToString();
            windowManager.ShowWindow(transparencyViewModel, null, null);
        }

        public void UpdateLanguage()
        {
            DisplayName = Application.Current.TryFindResource("Transparency").ToString();
        }

        public void UpdateItemTransparency()
        {
            var assemblyItemModel = _assemblyItemModels.FirstOrDefault();
            if (assemblyItemModel != null)
            {
                // Uses the item's own CADModelItemModel, or, for a SceneItemModel, its first child
                // if that child is a CADModelItemModel.
                var cadModelItemModel = assemblyItemModel.CADModelItemModel ??
                                        (assemblyItemModel as SceneItemModel)?.Children[0] as CADModelItemModel;
                cadModelItemModel?.UpdateAlpha();
            }

            // The slider reflects an alpha only when exactly one item is targeted, e.g. alpha 0.25
            // gives 75; otherwise it resets to alpha 1 and value 0. Backing fields are written
            // directly so the setter's side effects do not run.
            _alpha = _assemblyItemModels.Length == 1 ? _assemblyItemModels[0].Alpha : 1f;
            _transparencyValue = _assemblyItemModels.Length == 1 ? (int)((1f - _assemblyItemModels[0].Alpha) * 100f) : 0;
            NotifyOfPropertyChange(() => TransparencyValue);
        }

        public void FocusChange(AssemblyItemModel[] assemblyItems)
        {
            // An empty array is ignored, and the previous targets stay in place.
            if (assemblyItems.Length == 0)
            {
                return;
            }
            _assemblyItemModels = assemblyItems;
            var assemblyItemModel = _assemblyItemModels.FirstOrDefault()?.CADModelItemModel;
            assemblyItemModel?.UpdateAlpha();
            // Unlike UpdateItemTransparency, the slider takes the first item's alpha even when
            // several items are passed.
            _alpha = _assemblyItemModels[0].Alpha;
            _transparencyValue = (int)((1f - _assemblyItemModels[0].Alpha) * 100f);
            _changeSelection = true;
            NotifyOfPropertyChange(() => TransparencyValue);
        }

        public void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                TryClose();
            }
        }

        /// <summary>
        /// The model is marked non-static for the length of the drag, and the alpha at the start is
        /// kept for the transaction.
        /// </summary>
        public void OnDragStarted()
        {
            _interactive3DCanvas.Graphics3DModel.SetStaticModel(false);
            _dragStartAlpha = _alpha;
        }

        public void OnDragCompleted()
        {
            // Restores the static model and pushes one transaction covering the whole drag, from
            // the starting alpha to the final alpha.
            _interactive3DCanvas.Graphics3DModel.SetStaticModel(true);
            _interactive3DCanvas.Graphics3DModel.Push(_interactive3DCanvas.SelectedInteractive3DView.Graphics3DView
                .TransparencyTransaction(_assemblyItemModels, _dragStartAlpha, _alpha));
        }

        public void Cancel()
        {
            TryClose();
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            // Measurements are cancelled and toolbar graphics buttons are disabled while the
            // dialog is active.
            _interactive3DCanvas.CancelMeasurements();
            _events.Subscribe(this);
            _events.PublishOnUIThread(new DisableToolBarGraphicsButtonsMessage(true));
        }

        protected override void OnDeactivate(bool close)
        {
            // Mirrors OnActivate: it cancels measurements via a message, unsubscribes, and
            // re-enables the toolbar graphics buttons.
            base.OnDeactivate(close);
            _events.PublishOnUIThread(new CancelMeasurementsMessage());
            _events.Unsubscribe(this);
            _events.PublishOnUIThread(new DisableToolBarGraphicsButtonsMessage(false));
        }

        public TransparencyViewModel(IEventAggregator events,
            AssemblyItemModel[] assemblyModels,
            Document3DBrowserViewModel document3DBrowserViewModel)
        {
            // The items must be set before UpdateItemTransparency, which reads them to initialise
            // the slider.
            _assemblyItemModels = assemblyModels;
            _events = events;
            _interactive3DCanvas = document3DBrowserViewModel.Document3DViewModel.Interactive3DCanvas;
            _browser3DAssemblyViewModel = document3DBrowserViewModel.Browser3DAssemblyViewModel;
            UpdateItemTransparency();
        }
    }
}
