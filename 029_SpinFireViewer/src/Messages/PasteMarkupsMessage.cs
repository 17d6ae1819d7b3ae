/*
 * Carries no data; its type alone signals a paste of markups.
 */
namespace SpinFire.Viewer.Messages
{
    public class PasteMarkupsMessage
    {
        #region Construction

        public PasteMarkupsMessage()
        {
            #region Contracts

            #endregion

            #region Initialization
            #endregion
        }
    }

    #endregion
}
