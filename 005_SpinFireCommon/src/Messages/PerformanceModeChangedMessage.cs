/*
 * Carries the sender of a performance mode change together with the ApplicationSettingsBase
 * instance holding the settings. Both are stored unchecked and may be null.
 */
using System.Configuration;

namespace SpinFire.Common.Messages
{
    public class PerformanceModeChangedMessage
    {
        #region Private

        private readonly object sender;
        private readonly ApplicationSettingsBase settings;

        #endregion

        public object Sender => sender;
        public ApplicationSettingsBase Settings => settings;

        public PerformanceModeChangedMessage(object sender, ApplicationSettingsBase settings)
        {
            this.sender = sender;
            this.settings = settings;
        }
    }
}
