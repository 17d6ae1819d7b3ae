/*
 * Carries one flag saying whether a cancel button is enabled; built without an argument, the flag
 * is false.
 */
namespace SpinFire.Common.Messages
{
    public class CancelButtonEnabledMessage
    {
        #region Private

        private readonly bool isEnabled;

        #endregion

        public bool IsEnabled => isEnabled;

        public CancelButtonEnabledMessage(bool isEnabled = false)
        {
            this.isEnabled = isEnabled;
        }
    }
}
