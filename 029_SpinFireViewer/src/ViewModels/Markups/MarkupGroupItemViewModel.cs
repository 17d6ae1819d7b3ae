#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.Controls.MessageBox;
using SpinFire.Controls.TreeListView;
using SpinFire.Graphics;
using SpinFire.Graphics.EventArguments;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Viewer.Messages;
using SpinFire.Viewer.ViewModels.UserViews;

#endregion

namespace SpinFire.Viewer.ViewModels.Markups
{
    /// <summary>
    /// Base class for markup groups in the browser ViewModel.
    /// </summary>
    public abstract class MarkupGroupItemViewModel : BrowserMarkupsTreeViewItemViewModel, ITreeItemEqualType, IGroupType
    {
        #region Members

        private bool _isDisposed;
        private bool _isExpanded;
        private bool? _isChecked;
        private bool _isCheckedNeedsUpdate;

        private readonly MarkupGroupModel _groupModel;
        private readonly BrowserMarkupsViewModel _browserMarkupsViewModel;
        private readonly BindableCollection<MarkupItemViewModel> _markupItemViewModels;

        #endregion

        #region Properties

        /// <summary>
        /// Indicates whether the group's checked state needs to be recalculated.
        /// </summary>
        public bool IsCheckedNeedsUpdate
        {
            get => _isCheckedNeedsUpdate;
            set => _isCheckedNeedsUpdate = value;
        }

        /// <summary>
        /// If this group view model can be pasted into.
        /// </summary>
        public virtual bool IsPasteEnabled => false;

        /// <summary>
        /// Called as the group's context menu opens, so a group can refresh what the menu reads.
        /// </summary>
        public virtual void ContextMenuOpening(System.Windows.Controls.ContextMenuEventArgs e)
        {
        }
        
        
        /// <summary>
        /// The browser view model that contains this group.
        /// </summary>
        public BrowserMarkupsViewModel BrowserMarkupsViewModel => _browserMarkupsViewModel;

        /// <summary>
        /// The markup group model.
        /// </summary>
        public MarkupGroupModel GroupModel => _groupModel;

        /// <summary>
        /// The markup item view models.
        /// </summary>
        public BindableCollection<MarkupItemViewModel> MarkupItemViewModels => _markupItemViewModels;

        /// <summary>
        /// The markup group's expansion state, keeps track of whether this item is expanded or not.
        /// </summary>
        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                if (_isExpanded == value)
                {
                    return;
                }

                _isExpanded = value;
                NotifyOfPropertyChange(() => IsExpanded);
            }
        }

        /// <summary>
        /// The markup group's checked state, keeps track of whether this item is checked or not.
        /// </summary>
        public override bool? IsChecked
        {
            get => _isChecked;
            set
            {
                // Comparing nullable values here means a move from false to null, or from null to
                // true, still counts as a change and is pushed down to every markup.
                bool? currentValue = _isChecked;
                bool? newValue = value;
                if (currentValue != newValue)
                {
                    SetIsChecked(value);

                    foreach (MarkupItemViewModel markupItemViewModel in MarkupItemViewModels)
                    {
                        // An indeterminate (null) group state shows every markup, because only an
                        // explicit false hides them. After this, all markups share one visibility,
                        // so the group will no longer be indeterminate once it is recomputed.
                        markupItemViewModel.SetIsChecked(_isChecked != false);
                    }

                    // The canvas is redrawn once, after all markups have changed, so that it does
                    // not redraw once per markup.
                    _browserMarkupsViewModel.DocumentBrowserViewModel.DocumentViewModel.InteractiveCanvas.GraphicsModel.UpdateCanvas();
                }
            }
        }

        /// <summary>
        /// The markup group's checked state in Print Preview, keeps track of whether this item is checked or not.
        /// </summary>
        public bool? IsCheckedForPrintPreview
        {
            get => _isChecked;
            set
            {
                bool? currentValue = _isChecked;
                bool? newValue = value;
                if (currentValue != newValue)
                {
                    SetIsChecked(value);

                    // In print preview, an indeterminate state keeps each markup's own checked
                    // state: only the markups that are already checked are made visible, and the
                    // others are left as they are.
                    if (value == null)
                    {
                        MarkupItemViewModels
                            .Where(a => a.IsChecked == true)
                            .Apply(a => { a.MarkupModel.Visible = true; });
                    }
                    else
                    {
                        // When the value is not null, the cast is safe, and every markup gets the
                        // same true or false visibility.
                        MarkupItemViewModels.Apply(a => { a.MarkupModel.Visible = (bool)value; });
                    }
                }
            }
        }

        /// <summary>
        /// Indicates this view model is part of multiselect.
        /// </summary>
        public bool CanBeInMultiselect => true;

        /// <summary>
        /// The children of this view model.
        /// </summary>
        protected override IList Children => MarkupItemViewModels;

        /// <summary>
        /// The group's name.
        /// </summary>
        public override string Name => GroupModel.Name;

        /// <summary>
        /// The type of this group.
        /// Used to determine ordering of groups in the markups browser tree.
        /// </summary>
        public GroupType MarkupGroupType => GroupModel.Type;

        /// <summary>
        /// Determines if the markup group has any markups.
        /// </summary>
        public bool HasMarkups => MarkupItemViewModels.Any();

        /// <summary>
        /// The ID of the type of an item in the group.
        /// </summary>
        public int TypeId => 0;

        #endregion

        #region Constructor

        /// <summary>
        /// This class cannot be constructed without a groupModel and an element.
        /// </summary>
        protected MarkupGroupItemViewModel(
            IEventAggregator events,
            IWindowManager windowManager,
            BrowserMarkupsViewModel browserMarkupsViewModel,
            MarkupGroupModel groupModel) : base(events, windowManager)
        {
            _groupModel = groupModel;
            _markupItemViewModels = new BindableCollection<MarkupItemViewModel>();
            _isExpanded = true;
            _isCheckedNeedsUpdate = true;
            _browserMarkupsViewModel = browserMarkupsViewModel;
        }

        #endregion

        #region Methods

        /// <summary>
        /// <inheritdoc />
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Guards against a second dispose, so that the handler is not unhooked twice and
            // base.Dispose runs only once.
            if (_isDisposed)
            {
                return;
            }

            if (disposing)
            {
                if (GroupModel != null)
                {
                    // Unhooks the model's MarkupAdded event, so that a disposed group stops
                    // reacting to the markups the model adds.
                    GroupModel.MarkupAdded -= OnMarkupAdded;
                }
            }

            _isDisposed = true;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Respond to when a markup has been added to the markup group.
        /// This is bound to the model's event.
        /// The event that the models triggers happens both in Undo/Redo as well
        /// as tree initialization. Allowing the UI to keep track of changes.
        /// </summary>
        /// <param name="sender">The sender of the event, GraphicsModel</param>
        /// <param name="markupEventArgs">The event args containing the new markup.</param>
        protected abstract void OnMarkupAdded(object sender, MarkupEventArgs markupEventArgs);

        /// <summary>
        /// Adds a markup model to this markup group view model.
        /// </summary>
        /// <param name="markupItemViewModel">The markup to add.</param>
        public void AddMarkup(MarkupItemViewModel markupItemViewModel)
        {
            Children.Add(markupItemViewModel);

            NotifyOfPropertyChange(() => HasMarkups);

            // Adding a markup can change the group's tri-state value. Flagging it lets a later
            // soft UpdateIsChecked recompute the value.
            IsCheckedNeedsUpdate = true;
        }

        /// <summary>
        /// Removes a markup model to this markup group view model.
        /// </summary>
        /// <param name="markupModel">The markup to remove.</param>
        public void RemoveMarkup(MarkupModel markupModel)
        {
            DeleteMarkup(markupModel);

            NotifyOfPropertyChange(() => HasMarkups);

            // Removing a markup can change the tri-state value in the same way, so a soft update
            // must also recompute after a removal.
            IsCheckedNeedsUpdate = true;
        }

        /// <summary>
        /// Un-creates a markup. I.e. It doesn't delete the model., it is still inform the undo chain.
        /// This must be used to un-create markups as they would otherwise just be deleted and not appear again in case of an un-do.
        /// </summary>
        /// <param name="markupModel">The markup model to un-create</param>
        /// <param name="updateIsChecked">Whether the group's is checked property should be updated or not.</param>
        public void UncreateMarkup(MarkupModel markupModel, bool updateIsChecked)
        {
            // Takes a snapshot of the views before deletion, because DeleteMarkup removes the
            // markup from every view it is in.
            var userViews = markupModel.UserViews.ToList();

            // String wise, it is not indeed a delete, but the model is the same, and so it is indeed a delete for the browser.
            GroupModel.DeleteMarkupModel(markupModel);
            RemoveMarkup(markupModel);

            if (updateIsChecked)
            {
                // Passing false forces a full recount here, whatever the value of
                // IsCheckedNeedsUpdate.
                UpdateIsChecked(false);
            }

            foreach(var view in userViews)
            {
                // Restores the view links on the markup itself, so that an undo can put it back
                // into the same views.
                markupModel.AddUserView(view, true, false);
            }
        }

        /// <summary>
        /// Deletes all markups in the markup group.
        /// </summary>
        public virtual void DeleteAll()
        {
            // Uses ToList because deleting a markup removes its item from MarkupItemViewModels
            // while the loop is running.
            foreach (MarkupItemViewModel markupItemViewModel in MarkupItemViewModels.ToList())
            {
                markupItemViewModel.Delete(true);
            }
        }

        /// <summary>
        /// Deletes the markup model from the group.
        /// </summary>
        /// <param name="markupModel">The markup model to remove.</param>
        public void DeleteMarkup(MarkupModel markupModel)
        {
            // For a bounding box, its axis child markups are removed from the group model first,
            // so that they do not stay behind without a parent.
            var boundingBoxModel = markupModel as BoundingBoxModel;
            if (boundingBoxModel != null)
            {
                foreach (var axisModel in boundingBoxModel.Children)
                {
                    GroupModel.DeleteMarkupModel(axisModel);
                }
            }

            // Remove markup from all views it is in
            foreach (var userView in markupModel.UserViews.ToList())
            {
                userView.RemoveMarkupFromView(markupModel);
                markupModel.NotifyOfRemoveFromView(userView);
            }

            // Delete the view of the markup if any
            foreach (var viewModel in markupModel.ViewModels)
            {
                var markupViewModel = viewModel as MarkupItemViewModel;
                if (markupViewModel != null)
                {
                    // Deselects the item before disposing it, so that the IsSelected setter still
                    // has a MarkupModel to unhighlight. Dispose sets that reference to null.
                    markupViewModel.IsSelected = false;
                    markupViewModel.Dispose();
                    MarkupItemViewModels.Remove(markupViewModel);
                }
            }

            // Delete the view model
            markupModel.ClearViewModel();

            // Delete from the model
            GroupModel.DeleteMarkupModel(markupModel);

            // The change counter goes the opposite way for saved and unsaved markups. Deleting a
            // saved markup adds a change, while deleting a markup that was never saved cancels the
            // change made by its creation. UndeleteMarkup mirrors this.
            if (markupModel.MarkupData.IsSaved)
            {
                _events.PublishOnCurrentThread(new IncreaseChangeCounterMessage());
            }
            else
            {
                _events.PublishOnCurrentThread(new DecreaseChangeCounterMessage());
            }

            NotifyOfPropertyChange(() => HasMarkups);
        }

        /// <summary>
        /// Undeletes a markup model from the group.
        /// </summary>
        /// <param name="markupModel">The markup model to revive.</param>
        public void UndeleteMarkup(MarkupModel markupModel)
        {
            GroupModel.AddMarkupModel(markupModel);

            // User views exist only in 3D documents, so in 2D the markup is only added back to the
            // group model.
            if (BrowserMarkupsViewModel.DocumentBrowserViewModel is Document3DBrowserViewModel document3DBrowserViewModel)
            {
                foreach (UserViewItemViewModel userViewItemViewModel in document3DBrowserViewModel.Browser3DViewsViewModel.UserViewGroupViewModel.ViewItemViewModels
                    .OfType<UserViewItemViewModel>())
                {
                    // The markup still lists its views after deletion. That list is used to add it
                    // back to each view and each view's item.
                    if (markupModel.UserViews.Contains(userViewItemViewModel.UserViewItemModel))
                    {
                        userViewItemViewModel.UserViewItemModel.MarkupModels.Add(markupModel);
                        userViewItemViewModel.AddMarkup(markupModel);
                    }
                }
            }

            // This is the exact reverse of the counter change in DeleteMarkup, so a delete
            // followed by an undo leaves the counter where it started.
            if (markupModel.MarkupData.IsSaved)
            {
                _events.PublishOnCurrentThread(new DecreaseChangeCounterMessage());
            }
            else
            {
                _events.PublishOnCurrentThread(new IncreaseChangeCounterMessage());
            }

            NotifyOfPropertyChange(() => HasMarkups);
        }

        /// <summary>
        /// Handles a delete markup request by deleting the markup model and either deleting or undeleting
        /// the markup depending on if this request was from an undo/redo.
        /// </summary>
        /// <param name="markupModel">The Delete Markup Command that made the request.</param>
        /// <param name="isUndoing">Indicates if this request is from the undo chain (is it an undo/redo).</param>
        public void HandleDeleteMarkupRequest(MarkupModel markupModel, bool isUndoing)
        {
            if (isUndoing)
            {
                UndeleteMarkup(markupModel);
            }
            else
            {
                DeleteMarkup(markupModel);
            }
            
            // Passing false forces a full recount, because the list of markups has just changed.
            UpdateIsChecked(false);

            _browserMarkupsViewModel.DocumentBrowserViewModel.DocumentViewModel.InteractiveCanvas.GraphicsModel.UpdateCanvas();
        }

        /// <summary>
        /// When the language is updated, also update the markup group names.
        /// </summary>
        public override void Handle(UpdateLanguageMessage message)
        {
            NotifyOfPropertyChange(() => Name);
            base.Handle(message);
        }

        /// <summary>
        /// Allows the groups to know if they can be pasted too.
        /// </summary>
        /// <param name="type">The type to see if we can paste.</param>
        /// <returns>If paste is enabled.</returns>
        public bool IsEqualType(Type type)
        {
            return true;
        }

        /// <summary>
        /// Pastes the cut/copied markup.
        /// </summary>
        public virtual void Paste()
        {
            _events.PublishOnUIThread(new PasteMarkupsMessage());
        }

        /// <summary>
        /// Updates the group checkbox.
        /// </summary>
        /// <param name="value">The value to update the checkbox to.</param>
        public void SetIsChecked(bool? value)
        {
            _isChecked = value;
            NotifyOfIsCheckedChange();
        }

        /// <summary>
        /// Updates the Group check box for cases where an object other than this instance is responsible for the check.
        /// </summary>
        /// <param name="softUpdate">
        /// Soft update only updates if the markups have been added or removed, while update updates at any
        /// time. Soft updates are used when the group check box change differs from the markup's check box
        /// change such as when a markup is hidden due to a view update.
        /// </param>
        public void UpdateIsChecked(bool softUpdate = false)
        {
            // A soft update skips the work unless markups were added or removed since the last
            // recount. A hard update always recounts.
            if (IsCheckedNeedsUpdate || !softUpdate)
            {
                int providerCount = MarkupItemViewModels.Count;
                // An empty group shows as checked.
                if (providerCount == 0)
                {
                    SetIsChecked(true);
                }
                else
                {
                    // Counts the markups whose visibility is not false. For example, 2 visible out
                    // of 5 gives null (indeterminate), 0 gives false, and 5 gives true.
                    int checkedCount = MarkupItemViewModels.Count((a) => a.IsChecked != false);
                    if (checkedCount == 0)
                    {
                        SetIsChecked(false);
                    }
                    else
                    {
                        if (checkedCount == providerCount)
                        {
                            SetIsChecked(true);
                        }
                        else
                        {
                            SetIsChecked(null);
                        }
                    }
                }

                // Clears the flag, so that later soft updates do nothing until a markup is added
                // or removed.
                IsCheckedNeedsUpdate = false;
            }
        }

        #endregion
    }
}
