/*
 * Generic message naming one target object to show on its own; each type argument gives a distinct
 * message type, and the target is fixed at construction.
 */
namespace SpinFire.Viewer.Messages
{
    public class ShowOnlyMessage<TTargetObject>
    {
        #region Construction

        public ShowOnlyMessage(TTargetObject targetObject)
        {
            #region Contracts

            #endregion

            #region Initialization

            TargetObject = targetObject;

            #endregion
        }

        #endregion

        #region Properties

        public TTargetObject TargetObject { get; }

        #endregion
    }
}
