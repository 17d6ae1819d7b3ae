/*
 * Carries only the object that changed a setting, stored as given and exposed read-only.
 */
namespace SpinFire.Common.Messages
{
    public class UserChangedSettingMessage
    {
        #region Private

        private readonly object sender;

        #endregion

        public object Sender => sender;

        public UserChangedSettingMessage(object sender)
        {
            this.sender = sender;
        }
    }
}
