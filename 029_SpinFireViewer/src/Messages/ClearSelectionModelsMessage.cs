/*
 * Payload-free signal to clear selection models; receivers react to its type alone, since it has
 * no fields.
 */
namespace SpinFire.Viewer.Messages
{
    public class ClearSelectionModelsMessage
    {
        #region Construction

        public ClearSelectionModelsMessage()
        {
            #region Contracts

            #endregion

            #region Initialization
            #endregion
        }
    }

    #endregion
}
