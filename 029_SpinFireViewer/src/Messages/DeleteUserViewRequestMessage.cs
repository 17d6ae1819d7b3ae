/*
 * Requests deletion of one user view and carries a flag saying whether to skip the confirmation
 * step.
 */
using SpinFire.Viewer.ViewModels.UserViews;

namespace SpinFire.Viewer.Messages
{
    public class DeleteUserViewRequestMessage
    {
        #region Construction

        /// <summary>
        /// skipConfirmation defaults to false, so confirmation stays on unless the caller opts out.
        /// </summary>
        public DeleteUserViewRequestMessage(UserViewItemViewModel userViewItemViewModel, bool skipConfirmation = false)
        {
            #region Contracts

            #endregion

            #region Initialization

            UserViewItemViewModel = userViewItemViewModel;
            SkipConfirmation = skipConfirmation;

            #endregion
        }

        #endregion

        #region Properties

        public UserViewItemViewModel UserViewItemViewModel { get; }

        public bool SkipConfirmation { get; }

        #endregion
    }
}
