/*
 * Carries no data; its type alone signals that the currently selected user views are to be
 * deleted.
 */
namespace SpinFire.Viewer.Messages
{
    public class DeleteSelectedUserViewsMessage
    {
        #region Construction

        public DeleteSelectedUserViewsMessage()
        {
            #region Contracts

            #endregion

            #region Initialization
            #endregion
        }
    }

    #endregion
}
