using System;
using System.Security;
using System.Security.Cryptography;
using System.Text;

namespace SpinFire.IO.Utilities
{
    /// <summary>
    /// Encrypts the stored Centro password for the current user (Windows data protection), as
    /// Base64 text for the configuration file. An empty password stays empty.
    /// </summary>
    public static class EncryptionUtilities
    {
        public static string Encrypt(SecureString password)
        {
            var text = password.ToInsecureString();
            if (string.IsNullOrEmpty(text))
                return string.Empty;
            return Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(text), null, DataProtectionScope.CurrentUser));
        }

        public static string Decrypt(string encryptedPassword)
        {
            if (string.IsNullOrEmpty(encryptedPassword))
                return string.Empty;
            return Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(encryptedPassword), null, DataProtectionScope.CurrentUser));
        }
    }
}
