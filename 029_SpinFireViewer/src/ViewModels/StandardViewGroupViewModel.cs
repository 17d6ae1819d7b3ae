/*
 * Builds the children of a standard view group: one view item view model per view item model from
 * the group model, in the model's order, using the cross-section subtype for cross-section items.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Models.Views;
using System.Collections;
using System.Collections.Generic;

namespace SpinFire.Viewer.ViewModels
{
    public class StandardViewGroupViewModel : ViewGroupViewModel
    {
        #region Fields

        private readonly BindableCollection<ViewItemViewModel> _viewItemViewModels;

        #endregion

        #region Properties

        /// <summary>
        /// ViewItemViewModels and Children expose the same BindableCollection, so the two stay in
        /// step.
        /// </summary>
        public override IEnumerable<ViewItemViewModel> ViewItemViewModels => _viewItemViewModels;

        public override IList Children => _viewItemViewModels;

        #endregion

        #region Constructors

        public StandardViewGroupViewModel(IWindowManager windowManager, IEventAggregator events, StandardViewGroupModel standardViewGroupModel, Browser3DViewsViewModel browser3DViewsViewModel)
                    : base(windowManager, events, standardViewGroupModel, browser3DViewsViewModel)
        {
            _viewItemViewModels = new BindableCollection<ViewItemViewModel>();

            foreach (ViewItemModel viewItemModel in standardViewGroupModel.GetViewItemModels())
            {
                // Cross-section items get CrossSectionViewItemViewModel and every other view type
                // the base class, each with this group as its parent.
                ViewItemViewModel viewItemViewModel = viewItemModel.Type == ViewItemModel.ViewType.CrossSection ? new CrossSectionViewItemViewModel(windowManager, events, viewItemModel, this)
                                                                                                                 : new ViewItemViewModel(windowManager, events, viewItemModel, this);

                _viewItemViewModels.Add(viewItemViewModel);
            }
        }

        #endregion
    }
}
