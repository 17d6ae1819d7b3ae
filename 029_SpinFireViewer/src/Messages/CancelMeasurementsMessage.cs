/*
 * Signals that measurements should be cancelled; it holds no data, so only its type matters to
 * receivers.
 */
namespace SpinFire.Viewer.Messages
{
    public class CancelMeasurementsMessage
    {
        #region Construction

        public CancelMeasurementsMessage()
        {
            #region Contracts

            #endregion

            #region Initialization
            #endregion
        }
    }

    #endregion
}
