/*
 * Carries login settings: a server address exposed as Url, a user name, a SecureString password
 * and an IsVisualize flag. The password object is held by reference, not copied.
 */
using System.Security;

namespace SpinFire.Common.Messages
{
    public class UpdateLoginSettingsMessage
    {
        #region Private

        private readonly string userName;
        private readonly SecureString securePassword;
        private readonly string url;
        private readonly bool isVisualize;

        #endregion

        public string UserName => userName;
        public SecureString SecurePassword => securePassword;
        public string Url => url;

        public bool IsVisualize => isVisualize;

        /// <summary>
        /// The first parameter is named serverAddress, but its value is exposed as Url.
        /// </summary>
        public UpdateLoginSettingsMessage(string serverAddress, string userName, SecureString securePassword, bool isVisualize)
        {
            this.url = serverAddress;
            this.userName = userName;
            this.securePassword = securePassword;
            this.isVisualize = isVisualize;
        }
    }
}
