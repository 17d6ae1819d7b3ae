/*
 * Empty message whose type alone signals removal of markups from the selected user view; it has no
 * fields.
 */
namespace SpinFire.Viewer.Messages
{
    public class RemoveSelectedUserViewMarkupsMessage
    {
        #region Construction

        public RemoveSelectedUserViewMarkupsMessage()
        {
            #region Contracts

            #endregion

            #region Initialization
            #endregion
        }

        #endregion
    }
}
