/*
 * Shows one coordinate system in the markups tree and passes user actions on it to the owning
 * CoordinateSystemsGroupItemViewModel. The name, the active flag and the model come from the
 * wrapped CoordinateSystemModel. Selection and activation are sent straight to the group, while
 * deletion and focusing are published on the event aggregator for other handlers to act on.
 * Renaming works on a local display-name buffer, and the IsEditing setter writes that buffer back
 * through Name when editing ends.
 */
using System;
using System.Windows;
using Caliburn.Micro;
using SpinFire.Graphics.Messages;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Markups;
using SpinFire.UI.Graphics.EventArguments;
using SpinFire.Graphics.EventArguments;
using SpinFire.Graphics.Models;
using SpinFire.Viewer.Messages;
using SpinFire.Viewer.Properties;
using SpinFire.LinearAlgebra;

namespace SpinFire.Viewer.ViewModels.Markups
{
    public class CoordinateSystemItemViewModel : MarkupItemViewModel, IHandle<ActiveCoordinateSystemChangedMessage>, ICoordinateSystemItemViewModel
    {

        #region Private Members
        private readonly Interactive3DCanvas _interactive3DCanvas;
        /// <summary>
        /// Edit buffer for the name shown while renaming, kept apart from the model so that a
        /// rejected edit never reaches the model name.
        /// </summary>
        private string _displayName;
        #endregion

        #region Public Properties

        public override string Name
        {
            get
            {
                return CoordinateSystemModel.Name;
            }
            set
            {
                // Blank or whitespace names are ignored, and the buffer is reset to the model name
                // in every case. For example, setting "  " over "CS1" leaves both at "CS1" and
                // raises no notification.
                if (!(CoordinateSystemModel.Name == value) && !string.IsNullOrWhiteSpace(value))
                {
                    CoordinateSystemModel.Name = value;
                    NotifyOfPropertyChange(() => Name);
                }
                _displayName = CoordinateSystemModel.Name;
            }
        }
        public string DisplayName
        {
            get => _displayName;
            set
            {
                if (value != _displayName)
                {
                    _displayName = value;
                    NotifyOfPropertyChange(() => DisplayName);
                }
            }
        }

        public CoordinateSystemModel CoordinateSystemModel => (CoordinateSystemModel)MarkupModel;

        public CoordinateSystemsGroupItemViewModel CoordinateSystemsGroupItemViewModel => (CoordinateSystemsGroupItemViewModel)MarkupGroupItemViewModel;

        public override bool IsSelected {
            get { return base.IsSelected; }
            set
            {
                // Keeps the group's LastSelectedCoordinateSystem pointing at the most recently
                // selected item. Deselecting clears it only if it still points to this item, so
                // deselecting an older item does not wipe a newer selection.
                if (base.IsSelected != value)
                {
                    base.IsSelected = value;

                    if (value)
                    {
                        CoordinateSystemsGroupItemViewModel.LastSelectedCoordinateSystem = this;
                    }
                    else
                    {
                        if (CoordinateSystemsGroupItemViewModel.LastSelectedCoordinateSystem == this)
                        {
                            CoordinateSystemsGroupItemViewModel.LastSelectedCoordinateSystem = null;
                        }
                    }
                }
            }
        }


        public bool IsActive
        {
            get => CoordinateSystemModel.IsActive;
            set
            {
                // Only a change to true has any effect, and it is routed through the group so that
                // the group's cached active item and the model stay in step. Setting false is
                // ignored, so a system stops being active only when another one is activated.
                if (!(CoordinateSystemModel.IsActive == value) && value)
                {
                    CoordinateSystemsGroupItemViewModel.SetActiveCoordinateSystem(this);
                }
            }
        }

        public override bool IsEditing {
            get => base.IsEditing;
            set
            {
                if (value != base.IsEditing)
                {
                    // Editing has to wait until the tree is fully loaded
                    if (value)
                    {
                        // If the tree view is still loading, entering edit mode is put off:
                        // base.IsEditing stays false until OnTreeViewLoaded runs on the
                        // TreeViewLoaded event.
                        if (CoordinateSystemsGroupItemViewModel?.BrowserMarkupsViewModel != null && !CoordinateSystemsGroupItemViewModel.BrowserMarkupsViewModel.IsTreeViewLoaded)
                        {
                            CoordinateSystemsGroupItemViewModel.BrowserMarkupsViewModel.TreeViewLoaded += OnTreeViewLoaded;
                            _interactive3DCanvas?.MarkupsTree();
                            return;
                        }
                    }

                    if (value)
                    {
                        _interactive3DCanvas?.MarkupsTree();
                    }

                    base.IsEditing = value;

                    // Leaving edit mode commits the buffer through Name, which applies the
                    // blank-name check and resets the buffer.
                    if (!value)
                    {
                        Name = _displayName;
                    }
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Unsubscribes first so the deferred edit happens once, then sets base.IsEditing directly,
        /// which skips the override and its MarkupsTree call.
        /// </summary>
        private void OnTreeViewLoaded(object sender, EventArgs e)
        {
            CoordinateSystemsGroupItemViewModel.BrowserMarkupsViewModel.TreeViewLoaded -= OnTreeViewLoaded;
            base.IsEditing = true;
        }

        #endregion

        #region Public Methods



        /// <summary>
        /// Unlike ActivateAndFocus, this also asks the model to refresh its views after activation.
        /// </summary>
        public void ActivateCoordinateSystem()
        {
            IsActive = true;
            CoordinateSystemModel.UpdateViews();
        }

        public void Focus()
        {
            _events.PublishOnUIThread(new FocusMessage<CoordinateSystemModel>(CoordinateSystemModel));
        }

        public void ActivateAndFocus()
        {
            IsActive = true;
            Focus();
        }

        /// <summary>
        /// Fills the buffer with the current model name before entering edit mode, so the editor
        /// starts from the existing name.
        /// </summary>
        public void Rename()
        {
            _displayName = CoordinateSystemModel.Name;
            IsEditing = true;
        }

        /// <summary>
        /// Publishes a message instead of deleting directly. The group's handler skips global
        /// coordinates, asks for confirmation when requested and redraws the canvas when requested.
        /// </summary>
        public override void Delete(bool showConfirmation, bool updateCanvas = true)
        {
            _events.PublishOnUIThread(new DeleteMarkupMessage<CoordinateSystemModel>((CoordinateSystemModel)MarkupModel, showConfirmation, updateCanvas));
        }

        public override void Properties()
        {
            CoordinateSystemViewModel.OpenCoordinateSystemDialog(_windowManager, new CoordinateSystemViewModel(_events, _interactive3DCanvas, CoordinateSystemsGroupItemViewModel, this));
        }

        /// <summary>
        /// Each item that receives this message raises IsActive again, so the previously active
        /// item also refreshes its binding.
        /// </summary>
        public void Handle(ActiveCoordinateSystemChangedMessage message)
        {
            NotifyOfPropertyChange(() => IsActive);
        }

        public CoordinateSystemItemViewModel(IEventAggregator events, IWindowManager windowManager, Interactive3DCanvas interactive3DCanvas, CoordinateSystemModel coordinateSystemModel, CoordinateSystemsGroupItemViewModel coordinateSystemsGroupItemViewModel) :
            base(events, windowManager, coordinateSystemModel, coordinateSystemsGroupItemViewModel)
        {
            this._interactive3DCanvas = interactive3DCanvas;
            // Gives the model a back-reference to this view model.
            coordinateSystemModel.CoordinateSystemItemViewModel = this;
        }

        #endregion
    }
}
