/*
 * Generic message wrapping one object to focus; each closed type such as FocusMessage of a given
 * argument is distinct, so handlers for different targets stay separate.
 */
namespace SpinFire.Viewer.Messages
{
    public class FocusMessage<TFocusingObject>
    {
        #region Construction

        public FocusMessage(TFocusingObject focusingObject)
        {
            #region Contracts

            #endregion

            #region Initialization

            FocusingObject = focusingObject;

            #endregion
        }

        #endregion

        #region Properties

        public TFocusingObject FocusingObject { get; }

        #endregion
    }
}
