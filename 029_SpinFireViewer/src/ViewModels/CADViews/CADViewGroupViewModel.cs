using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Views;

namespace SpinFire.Viewer.ViewModels.CADViews
{
    /// <summary>
    /// Represents group of related CAD views in the browser 3D views, containing a set of related and meaningfully grouped CAD views.
    /// </summary>
    public class CADViewGroupViewModel : ViewGroupViewModel, ICADViewGroupViewModel
    {
        private readonly BindableCollection<CADViewModelGroupViewModel> _cadViewModelGroupsViewModels;

        #region ViewGroupViewModel implementation

        /// <summary>
        /// Flattens the views from every model group, so a caller sees one sequence of views
        /// instead of one sequence per group.
        /// </summary>
        public override IEnumerable<ViewItemViewModel> ViewItemViewModels => _cadViewModelGroupsViewModels.SelectMany(x => x.ViewItemViewModels);
        public override IEnumerable<ViewGroupViewModel> ViewGroupViewModels => _cadViewModelGroupsViewModels;
        public override IList Children => _cadViewModelGroupsViewModels;
        #endregion


        /// <summary>
        /// Creates a new binding of the specified <see cref="CADViewGroupModel"/>, as well as instances of its contained elements, 
        /// so that the ViewModel and Model properties point to each other.
        /// </summary>
        /// <param name="windowManager">Caliburn Micro service for producing dialogs.</param>
        /// <param name="events">Caliburn Micro service for communicating between components.</param>
        /// <param name="cadViewGroupModel">The <see cref="CADViewGroupModel"/> to represent.</param>
        /// <param name="browser3DViewsViewModel">The <see cref="Browser3DViewsViewModel"/> object
        /// that is the parent of this object.</param>
        public CADViewGroupViewModel(IWindowManager windowManager, IEventAggregator events, CADViewGroupModel cadViewGroupModel, Browser3DViewsViewModel browser3DViewsViewModel)
            : base(windowManager, events, cadViewGroupModel, browser3DViewsViewModel)
        {
            // Populate ViewItemViewModels.
            _cadViewModelGroupsViewModels = new BindableCollection<CADViewModelGroupViewModel>();
            // Builds one child for each model group that already exists. Groups detected later
            // arrive through OnCADViewModelGroupCreated and are appended to the same collection.
            foreach (var vimodel in cadViewGroupModel.CADViewModelGroupModels)
                CreateCADViewModelGroupViewModel(windowManager, events, vimodel, browser3DViewsViewModel);

            // Sets the back-reference last, so the model never points at a view model whose
            // children are still half-built.
            cadViewGroupModel.CADViewGroupViewModel = this;
        }

        private void CreateCADViewModelGroupViewModel(IWindowManager windowManager, IEventAggregator events, CADViewModelGroupModel cadViewModelGroupModel, Browser3DViewsViewModel browser3DViewsViewModel)
        {
            // This passes the inherited Browser3DViewsViewModel property, not the
            // browser3DViewsViewModel parameter. The two agree only if the base constructor stores
            // the parameter unchanged.
            CADViewModelGroupViewModel vmm = new CADViewModelGroupViewModel(windowManager, events, cadViewModelGroupModel, Browser3DViewsViewModel);
            _cadViewModelGroupsViewModels.Add(vmm);
        }

        /// <summary>
        /// Handles the event that is raised when an non-default <see cref="CADViewModelGroupModel"/> is detected
        /// by reading the underlying Centro store.
        /// </summary>
        /// <param name="cadViewModelGroupModel"></param>
        protected void OnCADViewModelGroupCreated(CADViewModelGroupModel cadViewModelGroupModel)
        {
            CreateCADViewModelGroupViewModel(_windowManager, Events, cadViewModelGroupModel, Browser3DViewsViewModel);
        }

        #region ICADViewGroupViewModel implementation

        /// <summary>
        /// Explicit interface member that forwards to the protected handler, so the model can raise
        /// the notification without the handler being public.
        /// </summary>
        void ICADViewGroupViewModel.OnCADViewModelGroupCreated(CADViewModelGroupModel cadViewModelGroupModel)
        {
            OnCADViewModelGroupCreated(cadViewModelGroupModel);
        }

        #endregion

        public override void Dispose()
        {
            // Disposes the children before the base, while the collection is still intact.
            foreach (var vmg in _cadViewModelGroupsViewModels)
                vmg.Dispose();

            base.Dispose();
        }
    }
}
