using System.Windows;
using Caliburn.Micro;
using SpinFire.Graphics;
using SpinFire.Viewer.Messages;

namespace SpinFire.Viewer.ViewModels.UserViews
{
    public class CameraSubItemViewModel : UserViewSubItemViewModel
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
        public override string Name => Application.Current.TryFindResource("Camera").ToString();



        /*****************************************************
         * 
         * Methods
         * 
        *****************************************************/

        //========================================
        //Public
        //========================================


        /// <summary>
        /// Removes the camera.
        /// </summary>
        public void RemoveCamera()
        {
            // Clears the stored camera on the model first; the steps after only detach this sub
            // item from its parent view.
            UserViewItemViewModel.UserViewItemModel.DeleteCamera();
            UserViewItemViewModel.UserViewSubItemViewModels.Remove(UserViewItemViewModel.CameraSubItemViewModel);
            // HasCamera is computed from this reference, so it must be null before the change
            // notice below or the view still reports a camera.
            UserViewItemViewModel.CameraSubItemViewModel = null;
            UserViewItemViewModel.NotifyOfPropertyChange(() => UserViewItemViewModel.HasCamera);
        }


        /// <summary>
        /// Updates the camera.
        /// </summary>
        public void UpdateCamera()
        {
            // The camera is captured by whoever handles this message; the transaction state is
            // recorded afterwards so it matches the captured camera.
            Events.PublishOnUIThread(new UpdateUserViewItemCameraMessage(UserViewItemViewModel.UserViewItemModel));
            UserViewItemViewModel.UpdateCameraTransactionState();
        }

        public override void ProcessDuplicateSelection(Graphics3DModel graphics3DModel)
        {
            UserViewItemViewModel.UserViewItemModel.ProcessDuplicateSelection(graphics3DModel);
        }


        //========================================
        //Initialization
        //========================================

        /// <summary>
        /// Initializes a new instance of the <see cref="CameraSubItemViewModel"/> class.
        /// </summary>
        /// <param name="events">The events.</param>
        /// <param name="userViewItemViewModel">The user view item view model.</param>
        public CameraSubItemViewModel(IEventAggregator events, UserViewItemViewModel userViewItemViewModel)
            : base(events, userViewItemViewModel)
        {
            // Building this sub item prepares the model's camera data, so each parent view should
            // create at most one.
            UserViewItemViewModel.UserViewItemModel.InitializeCamera();
        }

    }
}
