using Caliburn.Micro;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Views;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Composition;
using System.Windows.Interactivity;

namespace SpinFire.Viewer.ViewModels.CADViews
{
    /// <summary>
    /// Represents a CAD view model group in the Browser 3D Views, containing a default CAD view and a series of CAD view part groups.
    /// </summary>
    public class CADViewModelGroupViewModel : ViewGroupViewModel, ICADViewModelGroupViewModel
    {
        private readonly BindableCollection<Browser3DViewsTreeViewItemViewModel> _viewItemViewModels;

        private ViewItemViewModel _defaultViewItemViewModel;

        #region Properties
        public ViewItemViewModel DefaultViewItemViewModel
        {
            get { return _defaultViewItemViewModel ; }
            private set
            {
                _defaultViewItemViewModel = value;
            }
        }

        /// <summary>
        /// Filters Children by type, so the default view is left out of both ViewGroupViewModels
        /// and ViewItemViewModels.
        /// </summary>
        public IEnumerable<CADViewPartGroupViewModel> CADViewPartGroupViewModels => _viewItemViewModels.OfType<CADViewPartGroupViewModel>();
        #endregion

        #region ViewGroupViewModel implementation
        public override IEnumerable<ViewItemViewModel> ViewItemViewModels => CADViewPartGroupViewModels.SelectMany(x => x.ViewItemViewModels);
        public override IEnumerable<ViewGroupViewModel> ViewGroupViewModels => CADViewPartGroupViewModels;
        public override IList Children => _viewItemViewModels;
        #endregion


        /// <summary>
        /// Creates a new binding of the specified <see cref="CADViewModelGroupModel"/>, as well as instances of its contained elements, 
        /// so that the ViewModel and Model properties point to each other.
        /// </summary>
        /// <param name="windowManager">Caliburn Micro service for producing dialogs.</param>
        /// <param name="events">Caliburn Micro service for communicating between components.</param>
        /// <param name="cadViewModelGroupModel">The <see cref="CADViewModelGroupModel"/> to represent.</param>
        /// <param name="browser3DViewsViewModel">The <see cref="Browser3DViewsViewModel"/> object
        /// that is the parent of this object.</param>
        public CADViewModelGroupViewModel(IWindowManager windowManager, IEventAggregator events, CADViewModelGroupModel cadViewModelGroupModel, Browser3DViewsViewModel browser3DViewsViewModel)
            : base(windowManager, events, cadViewModelGroupModel, browser3DViewsViewModel)
        {
            // Populate CADViewItemViewModels and CADViewPartGroupViewModels.
            _viewItemViewModels = new BindableCollection<Browser3DViewsTreeViewItemViewModel>();

            // Add the default CADViewItemModel.
            DefaultViewItemViewModel = new CADViewItemViewModel(windowManager, events, cadViewModelGroupModel.DefaultCADViewItemModel, this);
            // The default view always comes first in Children, ahead of every part group. Part
            // groups created later are appended after it.
            _viewItemViewModels.Add(DefaultViewItemViewModel);

            // Add the CADViewPartGroups.
            foreach (var s in cadViewModelGroupModel.CADViewPartGroupModels)
                CreateCADViewPartGroupViewModel(windowManager, events, s, browser3DViewsViewModel);

            // The back-reference is assigned only after the default view and every part group have
            // been added.
            cadViewModelGroupModel.CADViewModelGroupViewModel = this;
        }

        private void CreateCADViewPartGroupViewModel(IWindowManager windowManager, IEventAggregator events, CADViewPartGroupModel cadViewPartGroupModel, Browser3DViewsViewModel browser3DViewsViewModel)
        {
            CADViewPartGroupViewModel vmm = new CADViewPartGroupViewModel(windowManager, events, cadViewPartGroupModel, browser3DViewsViewModel);
            _viewItemViewModels.Add(vmm);
        }

        private void DisposeDefaultViewItemViewModel()
        {
            // The null check makes this safe to call twice. It runs both when the default view is
            // removed and again during Dispose.
            if (DefaultViewItemViewModel != null)
            {
                DefaultViewItemViewModel.Dispose();
                DefaultViewItemViewModel = null;
            }
        }

        /// <summary>
        /// Handles the event that is raised when an non-default <see cref="CADViewPartGroupModel"/> is detected
        /// by reading the underlying Centro store.
        /// </summary>
        /// <param name="cadViewPartGroupModel"></param>
        protected void OnCADViewPartGroupCreated(CADViewPartGroupModel cadViewPartGroupModel)
        {
            CreateCADViewPartGroupViewModel(_windowManager, Events, cadViewPartGroupModel, Browser3DViewsViewModel);
        }

        /// <summary>
        /// Handles the event that is raised when a <see cref="CADViewPartGroupModel"/> object is deleted through
        /// the object's own detection of this by reading the underlying Centro store.
        /// </summary>
        /// <param name="cadViewPartGroupModel"></param>
        protected void OnCADViewPartGroupRemoved(CADViewPartGroupModel cadViewPartGroupModel)
        {
            // Removing only takes the part group out of the tree. The removed view model is not
            // disposed here.
            _viewItemViewModels.Remove(cadViewPartGroupModel.CADViewPartGroupViewModel as Browser3DViewsTreeViewItemViewModel);
        }


        #region ICADViewModelGroupViewModel implementation

        void ICADViewModelGroupViewModel.OnCADViewPartGroupCreated(CADViewPartGroupModel s)
        {
            OnCADViewPartGroupCreated(s);
        }

        void ICADViewModelGroupViewModel.OnCADViewPartGroupRemoved(CADViewPartGroupModel s)
        {
            OnCADViewPartGroupRemoved(s);
        }

        void ICADViewModelGroupViewModel.OnDefaultCADViewRemoved()
        {
            // The view model is removed from the tree before it is disposed and nulled. Once the
            // property is null, the Remove call could no longer find it.
            _viewItemViewModels.Remove(DefaultViewItemViewModel);
            DisposeDefaultViewItemViewModel();
        }

        void ICADViewModelGroupViewModel.Delete()
        {
            // Deleting detaches this group from the parent group's Children and then disposes it.
            // Only groups still listed in Children are disposed later by the parent's Dispose.
            Browser3DViewsViewModel.CADViewGroupViewModel.Children.Remove(this);
            Dispose();
        }

        #endregion

        public override void Dispose()
        {
            DisposeDefaultViewItemViewModel();

            // Disposes only the part groups still in the tree. Groups already removed through
            // OnCADViewPartGroupRemoved are not reached.
            foreach (var vmg in CADViewPartGroupViewModels)
                vmg.Dispose();

            base.Dispose();
        }
    }
}
