using SpinFire.IO.Utilities;

namespace SpinFire.Centro
{
    /// <summary>
    /// The stored Centro password as the manager takes it: the settings text made into a secure
    /// string, and decrypted (EncryptionUtilities) into the plain password.
    /// </summary>
    internal static class SecureString
    {
        public static System.Security.SecureString FromString(string text) => text.ToSecureString();

        public static System.Security.SecureString Decrypt(System.Security.SecureString encryptedPassword) =>
            EncryptionUtilities.Decrypt(encryptedPassword.ToInsecureString()).ToSecureString();
    }
}
