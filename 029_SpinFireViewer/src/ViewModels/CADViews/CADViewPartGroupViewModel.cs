using System.Collections.Generic;
using Caliburn.Micro;
using System.Collections;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Views;

namespace SpinFire.Viewer.ViewModels.CADViews
{
    /// <summary>
    /// Represents a part-related collection of CAD views in the Browser 3D Views, containing a collection of CAD views and UI that allows the entire set to be deleted.
    /// </summary>
    public class CADViewPartGroupViewModel : ViewGroupViewModel, ICADViewPartGroupViewModel
    {
        /// <summary>
        /// Holds only the views of a single part. Every entry is a plain ViewItemViewModel, not a
        /// CADViewItemViewModel.
        /// </summary>
        private readonly BindableCollection<ViewItemViewModel> _viewItemViewModels;

        #region ViewGroupViewModel implementation
        public override IEnumerable<ViewItemViewModel> ViewItemViewModels => _viewItemViewModels;
        public override IList Children => _viewItemViewModels;
        #endregion

        /// <summary>
        /// Creates a new binding of the specified <see cref="CADViewPartGroupModel"/>, as well as instances of its contained elements, 
        /// so that the ViewModel and Model properties point to each other.
        /// </summary>
        /// <param name="windowManager">Caliburn Micro service for producing dialogs.</param>
        /// <param name="events">Caliburn Micro service for communicating between components.</param>
        /// <param name="cadViewPartGroupModel">The <see cref="CADViewPartGroupModel"/> to represent.</param>
        /// <param name="browser3DViewsViewModel">The <see cref="Browser3DViewsViewModel"/> object
        /// that is the parent of this object.</param>
        public CADViewPartGroupViewModel(IWindowManager windowManager, IEventAggregator events, CADViewPartGroupModel cadViewPartGroupModel, Browser3DViewsViewModel browser3DViewsViewModel)
            : base(windowManager, events, cadViewPartGroupModel, browser3DViewsViewModel)
        {
            // Populate ViewItemViewModels.
            _viewItemViewModels = new BindableCollection<ViewItemViewModel>();
            // Wraps each view the model reports when construction starts. Views created later
            // arrive through OnCADViewCreated and are appended.
            foreach (var vimodel in cadViewPartGroupModel.GetViewItemModels())
                CreateCADViewItemViewModel(windowManager, events, vimodel);

            // The back-reference is set last, after every existing view has been wrapped.
            cadViewPartGroupModel.CADViewPartGroupViewModel = this;
        }

        private void CreateCADViewItemViewModel(IWindowManager windowManager, IEventAggregator events, ViewItemModel viewItemModel)
        {
            ViewItemViewModel vmm = new ViewItemViewModel(windowManager, events, viewItemModel, this);
            _viewItemViewModels.Add(vmm);
        }

        /// <summary>
        /// Handles the event that is raised when a <see cref="CADViewItemModel"/> object is created.
        /// </summary>
        /// <param name="viewItemModel"></param>
        protected void OnCADViewCreated(CADViewItemModel viewItemModel)
        {
            // Uses the stored services rather than constructor arguments, because this handler
            // runs after construction has finished.
            CreateCADViewItemViewModel(_windowManager, Events, viewItemModel);
        }

        #region ICADViewPartGroupViewModel implementation

        void ICADViewPartGroupViewModel.OnCADViewCreated(CADViewItemModel r)
        {
            OnCADViewCreated(r);
        }

        #endregion
    }
}
