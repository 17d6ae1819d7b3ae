/*
 * Names one user view item view model to delete; the reference is stored as passed, null included,
 * and exposed read-only.
 */
using SpinFire.Viewer.ViewModels.UserViews;

namespace SpinFire.Viewer.Messages
{
    public class DeleteUserViewMessage
    {
        #region Construction

        public DeleteUserViewMessage(UserViewItemViewModel userViewItemViewModel)
        {
            #region Contracts

            #endregion

            #region Initialization

            UserViewItemViewModel = userViewItemViewModel;

            #endregion
        }

        #endregion

        #region Properties

        public UserViewItemViewModel UserViewItemViewModel { get; }

        #endregion
    }
}
