using System;
using SpinFire.IO.Utilities;

namespace SpinFire.Common.Utilities
{
    /// <summary>The Centro sign-in that the login dialog keeps in the stored connection settings.</summary>
    public static class CentroSessionState
    {
        public sealed class Session
        {
            public string UserName { get; }

            public string Password { get; }

            public Session(string userName, string password)
            {
                UserName = userName;
                Password = password;
            }
        }

        /// <summary>
        /// The stored user name and (decrypted) password; null when no settings are stored or they
        /// hold no password (it is kept only after a successful login), or it cannot be decrypted.
        /// </summary>
        public static Session CurrentSession
        {
            get
            {
                if (!CentroConfigurationUtilities.LoadSettings(out var settings, out _) ||
                    string.IsNullOrEmpty(settings?.UserName) || string.IsNullOrEmpty(settings.Password))
                    return null;
                try
                {
                    return new Session(settings.UserName, EncryptionUtilities.Decrypt(settings.Password));
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }
    }
}
