/*
 * Holds a single Disable flag for the cross-section view, fixed at construction, so one message
 * type carries both the true and false states.
 */
namespace SpinFire.Viewer.Messages
{
    public class DisableCrossSectionViewMessage
    {
        #region Construction

        public DisableCrossSectionViewMessage(bool disable)
        {
            #region Contracts

            #endregion

            #region Initialization

            Disable = disable;

            #endregion
        }

        #endregion

        #region Properties

        public bool Disable { get; }

        #endregion
    }
}
