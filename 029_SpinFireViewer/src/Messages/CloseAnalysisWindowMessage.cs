/*
 * Empty message whose arrival alone stands for closing the analysis window; it has no fields.
 */
namespace SpinFire.Viewer.Messages
{
    public class CloseAnalysisWindowMessage
    {
        #region Construction

        public CloseAnalysisWindowMessage()
        {
            #region Contracts

            #endregion

            #region Initialization
            #endregion
        }
    }

    #endregion
}
