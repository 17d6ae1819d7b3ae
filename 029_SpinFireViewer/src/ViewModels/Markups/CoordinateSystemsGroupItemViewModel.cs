/*
 * Builds and maintains the branch of the markups tree that lists coordinate systems, with one item
 * view model per CoordinateSystemModel in the group's CoordinateSystemsModel. The constructor
 * wraps the models already present and keeps the global coordinates item aside as the fallback
 * active system; later additions arrive through the model's MarkupAdded event. The active item is
 * cached in _activeCoordinateSystem and pushed to the model by SetActiveCoordinateSystem, while
 * ActiveCoordinateSystemChangedMessage refreshes the cache from the models. Deletions go through
 * DeleteCoordinateSystem, which moves activation to the global system before removing an active
 * one. The global system is excluded from both the delete-message handler and DeleteAll.
 */
using System;
using System.Linq;
using System.Windows;
using Caliburn.Micro;
using SpinFire.Controls.MessageBox;
using SpinFire.Graphics.EventArguments;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models.Markups;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.Viewer.Messages;
using MessageBox = SpinFire.Controls.MessageBox.MessageBox;

namespace SpinFire.Viewer.ViewModels.Markups
{
    public class CoordinateSystemsGroupItemViewModel : MarkupGroupItemViewModel,
        IHandle<DeleteMarkupMessage<CoordinateSystemModel>>, IHandle<ToolBarPanel3DMessage>, 
        IHandle<ActiveCoordinateSystemChangedMessage>
    {

        #region Private Members

        private readonly Interactive3DCanvas _interactive3DCanvas;
        /// <summary>
        /// Set in the constructor when a GlobalCoordinates model is found. It becomes the active
        /// system when no saved active system matches or the active one is deleted.
        /// </summary>
        private readonly CoordinateSystemItemViewModel _globalCoordinateSystemItemViewModel;
        private CoordinateSystemItemViewModel _activeCoordinateSystem;
        private CoordinateSystemViewModel _coordinateSystemViewModel;
        /// <summary>
        /// Written by the items' IsSelected setters and read by UpdateSelectedCoordinateSystem.
        /// </summary>
        private CoordinateSystemItemViewModel _lastSelectedCoordinateSystem;

        #endregion

        #region Public Properties

        public CoordinateSystemsModel CoordinateSystemsModel => (CoordinateSystemsModel)GroupModel;
        /// <summary>
        /// True when at least one item is not the global coordinates item. For example, global plus
        /// one user system gives true, and global alone gives false.
        /// </summary>
        public bool HasUserCoordinateSystems => MarkupItemViewModels.Any(a => !(a is GlobalCoordinatesItemViewModel));

        /// <summary>
        /// Uses the hide prefix unless IsChecked is exactly false, and fills the resource format
        /// string with the prefix and the group name.
        /// </summary>
        public override string HideShowMenuItemHeader => string.Format(Application.Current.TryFindResource("HideShowItemString").ToString(), IsChecked != false ? HidePrefix : ShowPrefix, Name);
        public CoordinateSystemItemViewModel ActiveCoordinateSystem
        {
            get => _activeCoordinateSystem;
            set
            {
                // Compares references, so assigning the current item again does nothing.
                if (!ReferenceEquals(_activeCoordinateSystem, value))
                {
                    SetActiveCoordinateSystem(value);
                }
            }
        }

        public CoordinateSystemViewModel CoordinateSystemViewModel
        {
            get => _coordinateSystemViewModel;
            set => _coordinateSystemViewModel = value;
        }

        public CoordinateSystemItemViewModel LastSelectedCoordinateSystem
        {
            get => _lastSelectedCoordinateSystem;
            set => _lastSelectedCoordinateSystem = value;
        }
        #endregion

        #region Public Methods 

        /// <summary>
        /// Wraps a newly added model. The item is made active only if its model already reports
        /// IsActive. Afterwards HasUserCoordinateSystems is raised again and the check state is
        /// flagged for recomputation.
        /// </summary>
        protected override void OnMarkupAdded(object sender, MarkupEventArgs markupEventArgs)
        {
            var markup3DItemViewModel =
                new CoordinateSystemItemViewModel(_events, _windowManager, _interactive3DCanvas,
                    (CoordinateSystemModel)markupEventArgs.MarkupModel, this);
            Children.Add(markup3DItemViewModel);

            if (markup3DItemViewModel.CoordinateSystemModel.IsActive)
            {
                ActiveCoordinateSystem = markup3DItemViewModel;
            }

            NotifyOfPropertyChange(() => HasUserCoordinateSystems);
            IsCheckedNeedsUpdate = true;
        }

        public void SetActiveCoordinateSystem(CoordinateSystemItemViewModel value)
        {
            if (ReferenceEquals(_activeCoordinateSystem, value))
            {
                return;
            }

            _activeCoordinateSystem = value;
            // Reads value.CoordinateSystemModel, so it expects a non-null item.
            CoordinateSystemsModel.ActiveCoordinateSystem = value.CoordinateSystemModel;
        }

        public void NewCoordinateSystem()
        {
            CoordinateSystemViewModel.OpenCoordinateSystemDialog(_windowManager, new CoordinateSystemViewModel(_events, _interactive3DCanvas, this, null));
        }

        public void AddCoordinateSystem(CoordinateSystemModel coordinateSystem, bool activate = true)
        {
            // Activating before adding matters because OnMarkupAdded makes the new item active
            // only when its model is already active. With activate false, the current active
            // system stays as it is.
            if (activate)
            {
                coordinateSystem.Activate();
            }

            GroupModel.AddMarkupModel(coordinateSystem);
        }

        public void Handle(DeleteMarkupMessage<CoordinateSystemModel> message)
        {
            if (message.MarkupModel is GlobalCoordinatesModel)
            {
                return;
            }

            // Without ShowConfirmation the dialog is skipped and the deletion goes ahead;
            // otherwise only a Yes answer deletes.
            if (!message.ShowConfirmation || MessageBox.Show(Application.Current.TryFindResource("DeleteCoordinateSystemConfirmation").ToString(), Application.Current.TryFindResource("DeleteCoordinateSystems").ToString(), MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
            {
                DeleteCoordinateSystem(message.MarkupModel);
                NotifyOfPropertyChange(() => HasUserCoordinateSystems);
                if (message.UpdateCanvas)
                {
                    _interactive3DCanvas.Graphics3DModel.UpdateCanvas();
                }
            }
        }

        public void Handle(ActiveCoordinateSystemChangedMessage message)
        {
            // Updates only the cache, not the model, taking the first child whose model reports
            // active. If none does, the previously cached item is kept.
            var markup3DItemViewModel = Children.OfType<CoordinateSystemItemViewModel>().FirstOrDefault(a => a.IsActive);
            if (markup3DItemViewModel != null)
            {
                _activeCoordinateSystem = markup3DItemViewModel;
            }
        }

        public override void DeleteAll()
        {
            if (MessageBox.Show(Application.Current.TryFindResource("DeleteAllCoordinateSystemConfirmation").ToString(), Application.Current.TryFindResource("DeleteCoordinateSystems").ToString(), MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
            {
                // ToList takes a snapshot because deleting changes the item collection during the
                // loop. Each non-global item is cast to CoordinateSystemItemViewModel, and the
                // canvas is redrawn once after all deletions.
                foreach (var markup3DItemViewModel in MarkupItemViewModels.Where(a=> !(a is GlobalCoordinatesItemViewModel)).Cast<CoordinateSystemItemViewModel>().ToList())
                {
                    DeleteCoordinateSystem(markup3DItemViewModel.CoordinateSystemModel);
                }

                NotifyOfPropertyChange(() => HasUserCoordinateSystems);
                _interactive3DCanvas.Graphics3DModel.UpdateCanvas();
            }
        }

        public void DeleteCoordinateSystem(CoordinateSystemModel coordinateSystemModel)
        {
            // Moves activation to the global system before removal, so the cached active item
            // never points to a deleted system.
            if (coordinateSystemModel.IsActive)
            {
                ActiveCoordinateSystem = _globalCoordinateSystemItemViewModel;
            }

            DeleteMarkup(coordinateSystemModel); 
            UpdateIsChecked(false);
        }

        public void Handle(ToolBarPanel3DMessage message)
        {
            // Only the AddNewCoordinateSystem request is handled, and it opens the same dialog as
            // NewCoordinateSystem; other toolbar messages are ignored.
            if (message.Type == ToolBarPanel3DMessage.MessageType.AddNewCoordinateSystem)
            {
                NewCoordinateSystem();
            }
        }

        public void UpdateSelectedCoordinateSystem()
        {
            // Points the held properties dialog at the most recently selected item, and does
            // nothing when either of them is null.
            if (_coordinateSystemViewModel != null && LastSelectedCoordinateSystem != null)
            {
                _coordinateSystemViewModel.CoordinateSystemItemViewModel = LastSelectedCoordinateSystem;
            }
        }

        public CoordinateSystemItemViewModel FindByModel(CoordinateSystemModel coordinateSystemModel)
        {
            // Matches children by Equals on the model and returns null when no child wraps it.
            return Children.OfType<CoordinateSystemItemViewModel>().FirstOrDefault(a => a.CoordinateSystemModel.Equals(coordinateSystemModel));
        }

        #endregion

        #region Constructors

        public CoordinateSystemsGroupItemViewModel(IEventAggregator events, IWindowManager windowManager, Browser3DMarkupsViewModel browser3DMarkupsViewModel, Interactive3DCanvas interactive3DCanvas) :
            base(events, windowManager, browser3DMarkupsViewModel, interactive3DCanvas.Graphics3DModel.MarkupsModel.CoordinateSystemsModel)
        {
            _interactive3DCanvas = interactive3DCanvas;

            // ToArray takes a snapshot of the models. Each model is marked loaded and wrapped
            // according to its type, and models of any other type get no item.
            var markupsModels = interactive3DCanvas.Graphics3DModel.MarkupsModel.CoordinateSystemsModel.MarkupModels.OfType<CoordinateSystemModel>().ToArray();
            foreach (var markupModel in markupsModels)
            {
                CoordinateSystemItemViewModel markup3DItemViewModel = null;

                markupModel.MarkupData.IsLoaded = true;
                switch (markupModel.Type)
                {
                    case MarkupModel.MarkupType.CoordinateSystem:
                        markup3DItemViewModel = new CoordinateSystemItemViewModel(_events, _windowManager, _interactive3DCanvas, markupModel, this);
                        MarkupItemViewModels.Add(markup3DItemViewModel);
                        break;
                    case MarkupModel.MarkupType.GlobalCoordinates:
                        _globalCoordinateSystemItemViewModel = new GlobalCoordinatesItemViewModel(_events, _windowManager, _interactive3DCanvas, markupModel, this);
                        markup3DItemViewModel = _globalCoordinateSystemItemViewModel;
                        MarkupItemViewModels.Add(_globalCoordinateSystemItemViewModel);
                        break;
                }

                // Restores the active system saved on the model. If nothing matches, the global
                // item becomes active below.
                if (_interactive3DCanvas.Graphics3DModel.MarkupsModel.CoordinateSystemsModel.ActiveCoordinateSystem == markupModel)
                {
                    ActiveCoordinateSystem = markup3DItemViewModel;
                }
            }

            if (ActiveCoordinateSystem == null)
            {
                ActiveCoordinateSystem = _globalCoordinateSystemItemViewModel;
            }

            // Records each model's current data as its saved values once all items are built.
            // MarkupAdded is subscribed only afterwards, so only later additions reach
            // OnMarkupAdded.
            markupsModels.Apply(a => a.MarkupData.UpdateSavedValues());
            GroupModel.MarkupAdded += OnMarkupAdded;
            UpdateIsChecked(false);
        }

        #endregion


    }
}
