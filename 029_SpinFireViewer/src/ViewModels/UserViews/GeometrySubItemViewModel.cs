using System.Windows;
using Caliburn.Micro;
using SpinFire.Graphics;
using SpinFire.Viewer.Messages;

namespace SpinFire.Viewer.ViewModels.UserViews
{
    public class GeometrySubItemViewModel : UserViewSubItemViewModel
    {
        /*****************************************************
   * 
   * Properties
   * 
  *****************************************************/

        //========================================
        //Public
        //========================================


        /// <summary>
        /// Gets the name. This name is displayed in the item list.
        /// This item refers to the item in the item list.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>

        public override string Name =>
            Application.Current.TryFindResource("Geometry").ToString();


        /*****************************************************
         * 
         * Methods
         * 
        *****************************************************/

        //========================================
        //Public
        //========================================


        /// <summary>
        /// Removes the geometry.
        /// </summary>
        public void RemoveGeometry()
        {
            // Clears the stored geometry on the model first; the steps after only detach this sub
            // item from its parent view.
            UserViewItemViewModel.UserViewItemModel.DeleteGeometry();
            // The parent's own reference is removed from the list, so this works only while that
            // reference still points at this instance.
            UserViewItemViewModel.UserViewSubItemViewModels.Remove(UserViewItemViewModel.GeometrySubItemViewModel);
            // HasGeometry is computed from this reference, so it must be null before the change
            // notice below or the view still reports geometry.
            UserViewItemViewModel.GeometrySubItemViewModel = null;
            UserViewItemViewModel.NotifyOfPropertyChange(() => UserViewItemViewModel.HasGeometry);
        }


        /// <summary>
        /// Updates the geometry.
        /// </summary>
        public void UpdateGeometry()
        {
            // The captured geometry is filled in by whoever handles this message; publishing on
            // the UI thread lets that happen before the transaction state below is recorded.
            Events.PublishOnUIThread(new UpdateUserViewItemGeometryMessage(UserViewItemViewModel.UserViewItemModel));
            UserViewItemViewModel.UpdateGeometryTransactionState();
        }

        public override void ProcessDuplicateSelection(Graphics3DModel graphics3DModel)
        {
            UserViewItemViewModel.UserViewItemModel.ProcessDuplicateSelection(graphics3DModel);
        }


        //========================================
        //Initialization
        //========================================

        /// <summary>
        /// Initializes a new instance of the <see cref="GeometrySubItemViewModel"/> class.
        /// </summary>
        /// <param name="events">The events.</param>
        /// <param name="userViewItemViewModel">The user view item view model.</param>
        public GeometrySubItemViewModel(IEventAggregator events, UserViewItemViewModel userViewItemViewModel)
            : base(events, userViewItemViewModel)
        {
            // Building this sub item prepares the model's geometry data, so each parent view
            // should create at most one.
            UserViewItemViewModel.UserViewItemModel.InitializeGeometry();
        }

    }
}
