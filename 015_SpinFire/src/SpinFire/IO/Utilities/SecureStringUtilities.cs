using System;
using System.Runtime.InteropServices;
using System.Security;

namespace SpinFire.IO.Utilities
{
    public static class SecureStringUtilities
    {
        /// <summary>
        /// The plain text of a secure string, for the moment it is sent; null gives null.
        /// </summary>
        public static string SecureStringToString(SecureString secureString)
        {
            if (secureString == null)
                return null;
            IntPtr bstr = Marshal.SecureStringToBSTR(secureString);
            try
            {
                return Marshal.PtrToStringBSTR(bstr);
            }
            finally
            {
                Marshal.ZeroFreeBSTR(bstr);
            }
        }

        public static string ToInsecureString(this SecureString secureString) => SecureStringToString(secureString);

        /// <summary>
        /// A read-only secure string holding the given text; null gives an empty one.
        /// </summary>
        public static SecureString ToSecureString(this string text)
        {
            var secureString = new SecureString();
            foreach (var c in text ?? string.Empty)
                secureString.AppendChar(c);
            secureString.MakeReadOnly();
            return secureString;
        }
    }
}
