#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using SpinFire.Controls.MessageBox;
using SpinFire.Graphics;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Models.Views;
using SpinFire.Viewer.Messages;
using SpinFire.Viewer.ViewModels.UserViews;

#endregion

namespace SpinFire.Viewer.ViewModels.Markups
{
    /// <summary>
    /// This class is the base class for Markups view models.
    /// </summary>
    public abstract class MarkupItemViewModel : BrowserMarkupsTreeViewItemViewModel, IMarkupViewModel,
        IHandle<UpdateUserViewsMessage>, IHandle
    {
        #region Members

        private bool _isDisposed;
        private MarkupModel _markupModel;
        private MarkupGroupItemViewModel _markupGroupItemViewModel;

        #endregion

        #region Properties

        /// <summary>
        /// The markup model.
        /// </summary>
        public MarkupModel MarkupModel
        {
            get => _markupModel;
            private set => _markupModel = value;
        }

        /// <summary>
        /// The markup group view model for the group containing this markup.
        /// </summary>
        public MarkupGroupItemViewModel MarkupGroupItemViewModel
        {
            get => _markupGroupItemViewModel;
            private set => _markupGroupItemViewModel = value;
        }

        /// <summary>
        /// The index of the image for this markup.
        /// </summary>
        public int ImageIndex => MarkupModel.ImageIndex;
        
        /// <summary>
        /// A list of all the user views that this markup is not added to.
        /// </summary>
        public IEnumerable<UserViewItemViewModel> OtherUserViews
        {
            get
            {
                // Returns null, not an empty list, when the document is not 3D. Callers such as
                // IsNotAddedToAllViews check for null first.
                var document3DBrowserViewModel = MarkupGroupItemViewModel.BrowserMarkupsViewModel.DocumentBrowserViewModel as Document3DBrowserViewModel;
                if (document3DBrowserViewModel == null) return null;
                // The cast assumes that every item in ViewItemViewModels is a
                // UserViewItemViewModel. Any other item type throws InvalidCastException here.
                return document3DBrowserViewModel.Browser3DViewsViewModel.UserViewGroupViewModel.ViewItemViewModels.ToList()
                    .ConvertAll(a => (UserViewItemViewModel)a)
                    .Where(a => MarkupModel.UserViews.Contains(a.ViewItemModel) == false);
            }
        }

        /// <summary>
        /// If this markup can be pasted into.
        /// </summary>
        public bool IsPasteEnabled => MarkupGroupItemViewModel.IsPasteEnabled;

        /// <summary>
        /// The markup name to be displayed in the markups browser tree.
        /// </summary>
        public virtual string TreeDisplayName => ResolveTreeName();

        /// <summary>
        /// The markup tool tip to be displayed in the markups browser tree.
        /// </summary>
        public string TreeToolTip => ResolveTreeName(Environment.NewLine);

        /// <summary>
        /// Indicates if the position of the markup can (pin) or cannot (unpin) be moved.
        /// Pinned markups (locked) cannot be moved.
        /// </summary>
        public bool LockPosition
        {
            get => MarkupModel.LockPosition;
            set
            {
                if (MarkupModel.LockPosition != value)
                {
                    MarkupModel.LockPosition = value;
                    NotifyOfPropertyChange(() => LockPosition);
                }
            }
        }

        /// <summary>
        /// The markup type.
        /// </summary>
        public MarkupModel.MarkupType MarkupType => MarkupModel.Type;

        /// <summary>
        /// Indicates if the markup stays on top of other objects in the model no matter what.
        /// </summary>
        public bool StayOnTop
        {
            get => MarkupModel.StayOnTop;
            set     
            {
                if (MarkupModel.StayOnTop != value)
                {
                    MarkupModel.StayOnTop = value;
                    // Refreshes the rendered markup views, so that the change in draw order can be
                    // seen.
                    MarkupModel.UpdateViews();
                    NotifyOfPropertyChange(() => StayOnTop);
                }
            }
        }

        /// <summary>
        /// The user views that this markup is visible in.
        /// </summary>
        public IEnumerable<UserViewItemModel> UserViews => MarkupModel.UserViews;

        /// <summary>
        /// The markup's name.
        /// </summary>
        public override string Name
        {
            get => ResolveTreeName();

            set
            {
                if (MarkupModel.Name != value)
                {
                    MarkupModel.Name = value;
                    NotifyOfPropertyChange(() => Name);
                    NotifyOfPropertyChange(() => TreeDisplayName);
                    NotifyOfPropertyChange(() => TreeToolTip);
                }
            }
        }

        /// <summary>
        /// The markup's last modifier.
        /// </summary>
        public override string User => MarkupModel.LastModifier;

        /// <summary>
        /// The date of the markup's last modification.
        /// </summary>
        public override DateTime? LastModified => MarkupModel.LastModified;

        /// <summary>
        /// The markup's selection state, keeps track of whether this item is selected or not.
        /// </summary>
        public override bool IsSelected
        {
            get => base.IsSelected;
            set
            {
                if (base.IsSelected != value)
                {
                    base.IsSelected = value;

                    // The highlight on the canvas follows the tree selection, and it is only
                    // touched when the selection actually changes.
                    if (value)
                    {
                        MarkupModel.Highlight();
                    }
                    else
                    {
                        MarkupModel.Unhighlight();
                    }
                }
            }
        }

        /// <summary>
        /// The markup's checked state, keeps track of whether this item is checked or not.
        /// </summary>
        public override bool? IsChecked
        {
            get => MarkupModel.Visible;
            set
            {
                // Compares the bool Visible with a bool? value, so setting null counts as a change
                // whenever the markup is visible, and null is then treated as visible.
                if (MarkupModel.Visible != value)
                {
                    SetIsChecked(value != false);
                    // Uses a soft update. The group only recounts if its markups have changed,
                    // even though this markup's visibility has just changed.
                    MarkupGroupItemViewModel.UpdateIsChecked();

                    MarkupModel.UpdateViews();
                }
            }
        }
        
        public bool IsNotAddedToAllViews => OtherUserViews != null && OtherUserViews.Any();
        
        /// <summary>
        /// Gets the graphics model used to create this markup if it is connected to a 3D model.
        /// </summary>
        public GraphicsModel GraphicsModel =>
            MarkupGroupItemViewModel.BrowserMarkupsViewModel.DocumentBrowserViewModel.DocumentViewModel
                .InteractiveCanvas.GraphicsModel;


        public bool IsConnectedTo3DModel => GraphicsModel.Type == DocumentType.Document3D;
        #endregion

        #region Constructor

        /// <summary>
        /// This class cannot be constructed without a markup model.
        /// </summary>
        protected MarkupItemViewModel(IEventAggregator events, IWindowManager windowManager,
            MarkupModel markupModel, MarkupGroupItemViewModel markupGroupItemViewModel) : base(events,
            windowManager)
        {
            MarkupModel = markupModel;
            // Registers this view model with the model, so that the model can send name, image and
            // view changes back to it. DeleteMarkup later uses this list.
            MarkupModel.AddViewModel(this);
            MarkupGroupItemViewModel = markupGroupItemViewModel;
        }

        #endregion

        #region Methods
        
        string ResolveTreeName(string newLineReplacement = " ")
        {
            // Line breaks in the name become spaces in the tree and real new lines in the tooltip.
            // An empty name gives null.
            return !string.IsNullOrEmpty(MarkupModel.Name) ? MarkupModel.Name.Replace("\n", newLineReplacement) : null;
        }

        /// <summary>
        /// Handles actions preformed when the markup is deleted.
        /// </summary>
        protected static void OnMarkupDeleted()
        {
        }

        /// <summary>
        /// Handles actions preformed when the markup is removed from a user view.
        /// </summary>
        protected static void OnRemovedFromView(UserViewItemModel userViewItemModel)
        {
        }

        /// <summary>
        /// Disposes a specified <paramref name="disposing"/> type of references to memory.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }

            if (disposing)
            {
                // Clears the back references, so that every member that goes through MarkupModel
                // or the group throws NullReferenceException after disposal.
                MarkupModel = null;
                MarkupGroupItemViewModel = null;
            }

            _isDisposed = true;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Updates the NotifyOfPropertyChange so the view can update the image index.
        /// </summary>
        protected void OnImageIndexChanged()
        {
            NotifyOfPropertyChange(() => ImageIndex);
        }

        /// <summary>
        /// Updates the NotifyOfPropertyChange so the view can update the name.
        /// </summary>
        protected void OnNameChanged()
        {
            NotifyOfPropertyChange(() => Name);
            NotifyOfPropertyChange(() => TreeDisplayName);
            NotifyOfPropertyChange(() => TreeToolTip);
        }

        /// <summary>
        /// Updates the NotifyOfPropertyChange so the view can update the information about this markup in other views.
        /// </summary>
        protected void OnOtherUserViewsChanged()
        {
            NotifyOfPropertyChange(() => IsNotAddedToAllViews);
            NotifyOfPropertyChange(() => OtherUserViews);
        }

        protected void DeleteMarkup()
        {
            Delete();
        }

        /// <summary>
        /// Sets the IsChecked value then notifies a change in IsChecked values to make sure the canvas will
        /// update its markup visibility.
        /// </summary>
        /// <param name="value">The value to set the IsChecked property to.</param>
        public void SetIsChecked(bool value)
        {
            // Visibility is stored only in the model. IsChecked reads MarkupModel.Visible, so
            // there is no second copy that could fall out of step.
            MarkupModel.Visible = value;
            NotifyOfIsCheckedChange();
        }

        public void SetStayOnTop(bool value)
        {
            MarkupModel.StayOnTop = value;
            NotifyOfPropertyChange(() => StayOnTop);
        }

        /// <summary>
        /// Copies a markup to the global markup clipboard.
        /// </summary>
        public virtual void Copy()
        {
            _events.PublishOnUIThread(new CopyMarkupsMessage(MarkupModel));
        }

        /// <summary>
        /// Deletes a markup and updates the canvas.
        /// </summary>
        /// <param name="showConfirmation"><c>True</c> to show confirmation.</param>
        public void Delete(bool showConfirmation = true)
        {
            Delete(showConfirmation, true);
        }

        /// <summary>
        /// Deletes a markup.
        /// </summary>
        /// <param name="showConfirmation"><c>True</c> to show confirmation.</param>
        /// <param name="updateCanvas"><c>True</c> to update canvas after delete; otherwise <c>False</c>.</param>
        public virtual void Delete(bool showConfirmation, bool updateCanvas = true)
        {
            MessageBox.Show("Not yet implemented");
        }

        /// <summary>
        /// Pastes the cut/copied markup.
        /// </summary>
        public void Paste()
        {
            _events.PublishOnUIThread(new PasteMarkupsMessage());
        }

        /// <inheritdoc/>
        void IMarkupViewModel.DeleteMarkup() => DeleteMarkup();

        /// <summary>
        /// Shows the markup properties dialog.
        /// </summary>
        public virtual void Properties()
        {
            // The colour list is reached through the document view model by going round the
            // browser twice.
            MarkupPropertiesViewModel.OpenMarkupPropertiesDialog(_events, _windowManager, this, MarkupGroupItemViewModel.BrowserMarkupsViewModel.DocumentBrowserViewModel.DocumentViewModel.DocumentBrowserViewModel.DocumentViewModel.UserColorsList);
        }

        /// <summary>
        /// Removes a markup from a user view.
        /// </summary>
        /// <param name="view">The view to remove the markup from.</param>
        public void RemoveMarkup(UserViewItemModel view)
        {
            // The markup and the view each hold a link to the other, so both are removed before
            // the listeners are told about it.
            MarkupModel.RemoveUserView(view);
            view.RemoveMarkupFromView(MarkupModel);
            MarkupModel.NotifyOfRemoveFromView(view);
            MarkupModel.NotifyOfOtherUserViewsChanged();
            view.UpdateMarkups();
        }

        /// <summary>
        /// Moves a markup from all views to only the view that the user selected.
        /// </summary>
        /// <param name="view">The view the user has selected.</param>
        public void MoveMarkup(UserViewItemViewModel view)
        {
            if (view != null)
            {
                // Takes a snapshot, because RemoveMarkup changes MarkupModel.UserViews while the
                // loop runs over it.
                var userViews = MarkupModel.UserViews.ToList();

                for (int i = 0; i < userViews.Count; ++i)
                {
                    RemoveMarkup(userViews[i]);
                }

                // If the selected view was one of the markup's views, it was removed from it just
                // above and is added again here. The markup ends up only in that view.
                AddMarkup(view);
            }
        }

        /// <summary>
        /// Adds a markup to a user view.
        /// </summary>
        /// <param name="view">The view to add the markup to.</param>
        public void AddMarkup(UserViewItemViewModel view)
        {
            view.AddMarkup(MarkupModel);
            MarkupModel.NotifyOfOtherUserViewsChanged();
        }

        /// <summary>
        /// Adds the markup to all user views.
        /// </summary>
        public void AddMarkupToAllOtherViews()
        {
            // OtherUserViews is a lazy query over MarkupModel.UserViews, which AddMarkup changes
            // while this loop runs. It also returns null outside 3D documents, and the loop would
            // then throw.
            foreach (UserViewItemViewModel userViewItemViewModel in OtherUserViews)
            {
                AddMarkup(userViewItemViewModel);
            }
        }

        /// <inheritdoc/>
        public void NotifyOfNameChange()
        {
            // Lets the model spread the rename to its other listeners before this item refreshes
            // its own display names.
            MarkupModel.OnNameChanged();
            NotifyOfPropertyChange(() => Name);
            NotifyOfPropertyChange(() => TreeDisplayName);
            NotifyOfPropertyChange(() => TreeToolTip);
        }

        /// <inheritdoc/>
        public void OnLastModifiedChanged()
        {
            NotifyOfPropertyChange(() => LastModified);
            NotifyOfPropertyChange(() => User);
        }

        /// <inheritdoc/>
        void IMarkupViewModel.OnImageIndexChanged() => OnImageIndexChanged();

        /// <inheritdoc/>
        void IMarkupViewModel.OnOtherUserViewsChanged() => OnOtherUserViewsChanged();

        /// <inheritdoc/>
        void IMarkupViewModel.OnNameChanged() => OnNameChanged();

        /// <inheritdoc/>
        void IMarkupViewModel.OnMarkupDeleted() => OnMarkupDeleted();

        /// <inheritdoc/>
        void IMarkupViewModel.OnRemovedFromView(UserViewItemModel a) => OnRemovedFromView(a);

        /// <summary>
        /// Handles the <see cref="UpdateUserViewsMessage"/> by updating the other user views.
        /// </summary>
        public void Handle(UpdateUserViewsMessage message)
        {
            NotifyOfPropertyChange(() => UserViews);
            NotifyOfPropertyChange(() => OtherUserViews);
        }

        #endregion
    }
}
