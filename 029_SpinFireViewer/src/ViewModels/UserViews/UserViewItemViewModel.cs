/*
 * Represents one user view in the tree and manages its optional sub items: camera, geometry,
 * section and markups. Each sub item is held both in its own property and in the bindable sub-item
 * collection; adds and removes keep the two in step and raise the matching Has... notification.
 * Capture methods create a sub item if it is missing and then ask it to update, which publishes a
 * message and records the transaction state through UpdateCameraTransactionState or
 * UpdateGeometryTransactionState. Rename goes through the naming dialog, while delete and startup
 * are published as messages that the owning group handles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Collections.Specialized;
using Caliburn.Micro;
using SpinFire.Controls.TreeListView;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Models.Views;
using SpinFire.Graphics.Models.Views.Serialization;
using SpinFire.Viewer.Messages;

namespace SpinFire.Viewer.ViewModels.UserViews
{
    public class UserViewItemViewModel : TransactionViewItemViewModel, ITreeItemEqualType
    {
        private readonly BindableCollection<UserViewSubItemViewModel> _userViewSubItemViewModels;
        /// <summary>
        /// Casts the base model, so an item built on a ViewItemModel of another type throws
        /// InvalidCastException here.
        /// </summary>
        public UserViewItemModel UserViewItemModel => (UserViewItemModel)ViewItemModel;
        public BindableCollection<UserViewSubItemViewModel> UserViewSubItemViewModels => _userViewSubItemViewModels;

        /// <summary>
        /// Sorted by Name again on every read; the collection-changed handler raises the
        /// notification that makes bindings re-read it.
        /// </summary>
        public IOrderedEnumerable<UserViewSubItemViewModel> DisplayedViewSubItemViewModels =>
            UserViewSubItemViewModels.OrderBy(a => a.Name);

        private void OnUserViewSubItemViewModelsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            NotifyOfPropertyChange(()=>DisplayedViewSubItemViewModels);
        }

        public bool HasCamera => CameraSubItemViewModel != null;



        public override string UserName => UserViewItemModel.ViewData.UserName;
        public override DateTime? Created => UserViewItemModel.ViewData.Created;

        /// <summary>
        /// A sub-item property is null when that part is absent, and HasCamera, HasGeometry and
        /// HasSection test exactly that; a sub item's remove method sets its property back to null.
        /// </summary>
        public CameraSubItemViewModel CameraSubItemViewModel { get; set; }
        public GeometrySubItemViewModel GeometrySubItemViewModel { get; set; }
        public SectionSubItemViewModel SectionSubItemViewModel { get; set; }
        public UserViewMarkupsViewModel MarkupsSubItemViewModel { get; set; }


        public bool HasGeometry => GeometrySubItemViewModel != null;

        public bool HasSection => SectionSubItemViewModel != null;


        /// <summary>
        /// State lives in the model's ViewData, and the setter returns early when unchanged, so no
        /// redundant notification is raised.
        /// </summary>
        public bool IsStartup
        {
            get => UserViewItemModel.ViewData.IsStartup;
            set
            {
                if (UserViewItemModel.ViewData.IsStartup == value)
                {
                    return;
                }
                UserViewItemModel.ViewData.IsStartup = value;
                NotifyOfPropertyChange(() => IsStartup);
            }
        }

        public override IList Children => UserViewSubItemViewModels;

        /// <summary>
        /// Used by the group when it checks names for uniqueness and by rename as the dialog's
        /// starting name.
        /// </summary>
        public string NameForEdit => Name;

        /// <summary>
        /// Every type counts as equal, so these items can be multiselected together with any other
        /// tree item.
        /// </summary>
        bool ITreeItemEqualType.CanBeInMultiselect => true;

        bool ITreeItemEqualType.IsEqualType(Type a)
        {
            return true;
        }



        /// <summary>
        /// The guard makes repeated captures reuse the existing camera sub item; creating one also
        /// calls InitializeCamera on the model.
        /// </summary>
        private void AddCameraSubItem()
        {
            if (!HasCamera)
            {
                CameraSubItemViewModel = new CameraSubItemViewModel(Events, this);
                _userViewSubItemViewModels.Add(CameraSubItemViewModel);
                NotifyOfPropertyChange(() => HasCamera);
            }
        }

        private void AddGeometrySubItem()
        {
            if (!HasGeometry)
            {
                GeometrySubItemViewModel = new GeometrySubItemViewModel(Events, this);
                _userViewSubItemViewModels.Add(GeometrySubItemViewModel);
                NotifyOfPropertyChange(() => HasGeometry);
            }
        }

        private void AddSectionSubItem()
        {
            if (!HasSection)
            {
                SectionSubItemViewModel = new SectionSubItemViewModel(Events, this);
                _userViewSubItemViewModels.Add(SectionSubItemViewModel);
                NotifyOfPropertyChange(() => HasSection);
            }
        }

        /// <summary>
        /// AddCameraSubItem guarantees the property is non-null before UpdateCamera publishes the
        /// update and records the transaction state.
        /// </summary>
        public void CaptureCamera()
        {
            AddCameraSubItem();
            CameraSubItemViewModel.UpdateCamera();
        }

        public void CaptureGeometry()
        {
            AddGeometrySubItem();
            GeometrySubItemViewModel.UpdateGeometry();
        }

        public void CaptureSection()
        {
            AddSectionSubItem();
            SectionSubItemViewModel.UpdateSection();
        }

        /// <summary>
        /// Stores the current transaction state against the camera part of the model, then
        /// refreshes the unsaved-changes flag.
        /// </summary>
        public void UpdateCameraTransactionState()
        {
            UserViewItemModel.TransactionState.UpdateCamera(_transactionManager.GetTransactionState());
            UpdateHasUnsavedChanges();
        }
        public void UpdateGeometryTransactionState()
        {
            UserViewItemModel.TransactionState.UpdateGeometry(_transactionManager.GetTransactionState());
            UpdateHasUnsavedChanges();
        }


        /// <summary>
        /// Child markups are attached with applyState: false before the parent is attached with the
        /// default, then the markup sub item is added and the model's markups refreshed.
        /// </summary>
        public void AddMarkup(MarkupModel markupModel)
        {
            List<MarkupModel> children = markupModel.GetChildren();
            if (children != null)
            {
                foreach (MarkupModel model in children)
                {
                    model.AddUserView(UserViewItemModel, applyState: false);
                }
            }

            markupModel.AddUserView(UserViewItemModel);
            AddMarkupSubItem(markupModel);
            UserViewItemModel.UpdateMarkups();
        }

        /// <summary>
        /// The markups container is created on the first markup and added to the collection; unlike
        /// the other sub items, no Has... property is notified.
        /// </summary>
        public void AddMarkupSubItem(MarkupModel markupModel)
        {
            if (MarkupsSubItemViewModel == null)
            {
                MarkupsSubItemViewModel = new UserViewMarkupsViewModel(Events, this);
                _userViewSubItemViewModels.Add(MarkupsSubItemViewModel);
            }
            MarkupsSubItemViewModel.AddMarkup(markupModel, this);
        }

        public void RemoveMarkupSubItem(MarkupModel markupModel)
        {
            MarkupsSubItemViewModel?.RemoveMarkup(markupModel);
        }

        /// <summary>
        /// Only markups held in this view's container are removed, and other entries are ignored;
        /// each markup's child markups are detached from the view first.
        /// </summary>
        public void RemoveSelectedMarkups(List<UserViewMarkupViewModel> selectedMarkups)
        {
            foreach (UserViewMarkupViewModel selectedMarkup in selectedMarkups)
            {
                if (MarkupsSubItemViewModel != null &&
                    MarkupsSubItemViewModel.UserViewMarkupViewModels.Contains(selectedMarkup))
                {
                    UserViewItemModel.RemoveChildMarkupsFromView(selectedMarkup.MarkupModel);
                    selectedMarkup.RemoveMarkup();
                }
            }
        }

        /// <summary>
        /// Does nothing when there is no markups container. Otherwise each markup's children and
        /// then the markup are detached from the model, the container is emptied and dropped from
        /// both the collection and the property, and connected views are updated.
        /// </summary>
        public void RemoveAllMarkups()
        {
            if (MarkupsSubItemViewModel != null)
            {
                foreach (UserViewMarkupViewModel userViewMarkupViewModel in MarkupsSubItemViewModel
                    .UserViewMarkupViewModels)
                {
                    UserViewItemModel.RemoveChildMarkupsFromView(userViewMarkupViewModel.UserViewMarkupModel
                        .MarkupModel);
                    UserViewItemModel.RemoveMarkupFromView(userViewMarkupViewModel.UserViewMarkupModel.MarkupModel);
                }

                MarkupsSubItemViewModel.Clear();
                _userViewSubItemViewModels.Remove(MarkupsSubItemViewModel);
                MarkupsSubItemViewModel = null;
                UserViewItemModel.UpdateConnectedViews();
            }
        }

        public void StartupView()
        {
            Events.PublishOnUIThread(new StartupViewItemMessage(this));
        }

        public void DeleteUserView()
        {
            Events.PublishOnUIThread(new DeleteUserViewRequestMessage(this));
        }

        /// <summary>
        /// Opens the dialog in rename mode with the current name; on OK it assigns the trimmed name
        /// and refreshes the view type label in the 3D model.
        /// </summary>
        public void RenameUserView()
        {
            string name = NameForEdit;

            NewUserViewViewModel saveUserViewViewModel =
                new NewUserViewViewModel(name, ViewGroupViewModel) { DisplayName = Application.Current.TryFindResource("RenameUserView").ToString() };
            if (WindowManager.ShowDialog(saveUserViewViewModel).GetValueOrDefault())
            {
                Name = saveUserViewViewModel.ViewName.Trim();
                ViewGroupViewModel.Browser3DViewsViewModel.Graphics3DModel.UpdateViewTypeLabel();
            }
        }

        /// <summary>
        /// Sub items are created in the order markups, section, geometry, camera, each only if the
        /// model has that part. The collection-changed handler is attached last, so these initial
        /// adds raise no DisplayedViewSubItemViewModels notification.
        /// </summary>
        public UserViewItemViewModel(IWindowManager windowManager, IEventAggregator events, ViewItemModel viewItemModel, UserViewGroupViewModel userViewGroupViewModel): base(windowManager, events, viewItemModel, userViewGroupViewModel)
        {
            _userViewSubItemViewModels = new BindableCollection<UserViewSubItemViewModel>();

            if (UserViewItemModel.MarkupModels.Count > 0)
            {
                MarkupsSubItemViewModel = new UserViewMarkupsViewModel(events, this);
                _userViewSubItemViewModels.Add(MarkupsSubItemViewModel);
            }

            if (UserViewItemModel.HasSection)
            {
                AddSectionSubItem();
            }

            if (UserViewItemModel.HasGeometry)
            {
                AddGeometrySubItem();
            }

            if (UserViewItemModel.HasCamera)
            {
                AddCameraSubItem();
            }

            UserViewSubItemViewModels.CollectionChanged += OnUserViewSubItemViewModelsOnCollectionChanged;
        }
    }
}
