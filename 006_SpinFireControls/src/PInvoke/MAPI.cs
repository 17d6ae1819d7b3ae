using System;
using System.Runtime.InteropServices;

namespace SpinFire.Controls.PInvoke
{
    /// <summary>Simple MAPI (MAPI32.DLL) declarations for sending a mail with an attachment, as the callers use them.</summary>
    public static class MAPI
    {
        /// <summary>The result codes of MAPISendMail.</summary>
        public enum MapiUserAbort
        {
            SUCCESS_SUCCESS = 0,
            MAPI_E_USER_ABORT = 1,
            MAPI_E_FAILURE = 2,
            MAPI_E_LOGON_FAILURE = 3,
            MAPI_E_DISK_FULL = 4,
            MAPI_E_INSUFFICIENT_MEMORY = 5,
            MAPI_E_LOGIN_FAILURE = 6,
            MAPI_E_TOO_MANY_SESSIONS = 8,
            MAPI_E_TOO_MANY_FILES = 9,
            MAPI_E_TOO_MANY_RECIPIENTS = 10,
            MAPI_E_ATTACHMENT_NOT_FOUND = 11,
            MAPI_E_ATTACHMENT_OPEN_FAILURE = 12,
            MAPI_E_ATTACHMENT_WRITE_FAILURE = 13,
            MAPI_E_UNKNOWN_RECIPIENT_1 = 14,
            MAPI_E_BAD_RECIPTYPE = 15,
            MAPI_E_NO_MESSAGES = 16,
            MAPI_E_INVALID_MESSAGE = 17,
            MAPI_E_TEXT_TOO_LARGE = 18,
            MAPI_E_INVALID_SESSION = 19,
            MAPI_E_TYPE_NOT_SUPPORTED = 20,
            MAPI_E_AMBIGUOUS_RECIP = 21,
            MAPI_E_MESSAGE_IN_USE = 22,
            MAPI_E_NETWORK_FAILURE = 23,
            MAPI_E_INVALID_EDITFIELDS = 24,
            MAPI_E_UNKNOWN_RECIPIENT = 25,
            MAPI_E_NOT_SUPPORTED = 26,
            MAPI_E_UNICODE_NOT_SUPPORTED = 27
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct MapiMessage
        {
            public int reserved;
            public string subject;
            public string noteText;
            public string messageType;
            public string dateReceived;
            public string conversationID;
            public int flags;
            public IntPtr originator;
            public int recipCount;
            public IntPtr recips;
            public int fileCount;
            public IntPtr files;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct MapiFileDesc
        {
            public int reserved;
            public int flags;
            public int position;
            public string pathName;
            public string fileName;
            public IntPtr fileType;
        }

        /// <summary>MAPISendMail: shows the mail client's new-mail window (flags 9 = dialog and logon UI).</summary>
        [DllImport("MAPI32.DLL", EntryPoint = "MAPISendMail", CharSet = CharSet.Ansi)]
        public static extern int MAPIsendMessage(IntPtr session, IntPtr hwnd, ref MapiMessage message, int flags, int reserved);
    }

    /// <summary>Shell extension calls; the mail helpers import it with MAPI and call none of it today.</summary>
    public static class ShellExtensionMethods
    {
    }
}
