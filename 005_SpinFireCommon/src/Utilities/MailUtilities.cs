using System;
using Microsoft.Win32;
using System.Diagnostics;
using ZetaLongPaths;
using SpinFire.Controls.PInvoke;
using System.Runtime.InteropServices;
using static SpinFire.Controls.PInvoke.MAPI;
using static SpinFire.Controls.PInvoke.ShellExtensionMethods;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;

namespace SpinFire.Common.Utilities
{
	/// <summary>
	/// Helpers to find the default mail client, compare its elevation with this process and send a
	/// file through MAPI.
	/// </summary>
	public static class MailUtilities
	{
		/// <summary>
		/// Represent the registry path for the new mail utility.
		/// </summary>
		private const string _mailMapiPath = "Software\\Clients\\Mail";

		/// <summary>
		/// Represent the registry path for the mail command utility.
		/// </summary>
		private const string _mailMapiCommand = "Software\\Clients\\Mail\\{0}\\shell\\open\\command";

		/// <summary>
		/// Represent the name of the mail client which is used for generating a mail.
		/// </summary>
		private const string _defaultMailClient = "outlook";

		/// <summary>
		/// Get the needed attachedfile struct from the given file name.
		/// </summary>
		/// <param name="fileName">The file name</param>
		/// <returns>The pointer memory of the attachedFile struct.</returns>
		private static IntPtr GetAttachedFile(string fileName)
		{
			IntPtr attachedFile = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(MapiFileDesc)));
			// A position of -1 leaves the attachment's placement to the mail client. The caller
			// owns the returned unmanaged block.
			Marshal.StructureToPtr(new MapiFileDesc
			{
				position = -1,
				fileName = ZlpPathHelper.GetFileNameFromFilePath(fileName),
				pathName = fileName
			}, attachedFile, false);
			return attachedFile;
		}

		/// <summary>
		/// Gets the EmailClient process from path.
		/// </summary>
		/// <param name="path">
		/// The path to get the process from .
		/// </param>
		/// <returns>The name of the mail client from the path.</returns>
		private static string GetEmailClientFromPath(string path)
		{
			// Takes the text after the first double quote up to the next quote. For example,
			// "C:\Apps\client.exe" /mail gives C:\Apps\client.exe, and then the name client.
			Match fullPath = Regex.Match(path, @"""([^""]*)");

			if (fullPath.Success)
				return ZlpPathHelper.GetFileNameWithoutExtension(fullPath.Groups[1].Value);

			// An unquoted command is not parsed, and the configured default client name is used
			// instead.
			return _defaultMailClient;
		}

		/// <summary>
		/// Gets process name of the default mail client.
		/// </summary>
		/// <returns>String holding the default mail client name.</returns>
		public static string GetDefaultMailClientProcessName()
		{
			// Look in current user:
			string mailClient =
				RegistryUtilities.GetRegistryKeyValueAsString(
					$"{Registry.CurrentUser}\\{_mailMapiPath}", "none");

			// "none" is the fallback for a missing value. The current user's choice wins, and the
			// machine-wide entry is read only when the user has none.
			if (string.IsNullOrEmpty(mailClient) || mailClient.Equals("none", StringComparison.OrdinalIgnoreCase))
				mailClient = RegistryUtilities.GetRegistryKeyValueAsString(
					$"{Registry.LocalMachine}\\{_mailMapiPath}", "none");

			// Null means neither hive names a mail client.
			if (string.IsNullOrEmpty(mailClient) || mailClient.Equals("none", StringComparison.OrdinalIgnoreCase))
				return null;

			// Get the command to start the email client and extract the client from the command.
			var mapiCommand = RegistryUtilities.GetRegistryKeyValueAsString(
				string.Format($"{Registry.LocalMachine}\\{_mailMapiCommand}", mailClient), "none");

			// The command is always read from LocalMachine, even when the client name came from
			// CurrentUser. Interpolation inserts the hive name and leaves {0} for string.Format to
			// fill with the client. A "none" fallback has no quote, so it yields the default
			// client name.
			if (!string.IsNullOrEmpty(mapiCommand))
				return GetEmailClientFromPath(mapiCommand);

			return null;
		}

		/// <summary>
		/// Checks if the running spinfire is compatible with the e-mail client due to their elevation.
		/// </summary>
		/// <returns><code>True</code> if the SpinFire owns the same elevation as the EMail client.</returns>
		public static bool IsEMailClientElevationCompatibleWithSpinFire()
		{
			var emailClients = Process.GetProcessesByName(MailUtilities.GetDefaultMailClientProcessName());

			// when SpinFire is not elevated and when we are on Windows Vista or higher, then the email client will also not be elevated if this user is not an admin
			// this makes the problem easier when no user is part of the Administrators system group
			if (!emailClients.Any())
				return true;

			// One elevated instance is enough to treat the client as elevated.
			bool isEMailClientElevated = emailClients.Any(p => UACUtilities.IsElevated(p, false));

			// Compatible only when both processes are elevated or both are not. The earlier early
			// return already treats a client that is not running as compatible.
			return UACUtilities.IsProcessElevated == isEMailClientElevated;
		}

		/// <summary>
		/// Gets a message for an error code which is returned by the Mapi-Dialog.
		/// </summary>
		/// <param name="errorCode">The returned error code from the Mapi-Dialog.</param>
		/// <returns>The built error message.</returns>
		public static string GetErrorMessage(int errorCode)
		{
			// The int from MAPIsendMessage is cast directly, so any code without a case below
			// gives "Unknown error."
			switch ((MapiUserAbort)errorCode)
			{
				case MapiUserAbort.MAPI_E_AMBIGUOUS_RECIP:
					return "A recipient matched more than one of the recipient descriptor structures and MAPI_DIALOG was not set. No message was sent.";
				case MapiUserAbort.MAPI_E_ATTACHMENT_NOT_FOUND:
					return "The specified attachment was not found. No message was sent.";
				case MapiUserAbort.MAPI_E_ATTACHMENT_OPEN_FAILURE:
					return "The specified attachment could not be opened. No message was sent.";
				case MapiUserAbort.MAPI_E_ATTACHMENT_WRITE_FAILURE:
					return "The attachment write failure. No message was sent.";
				case MapiUserAbort.MAPI_E_BAD_RECIPTYPE:
					return "The type of a recipient was not MAPI_TO, MAPI_CC, or MAPI_BCC. No message was sent.";
				case MapiUserAbort.MAPI_E_FAILURE:
					return "One or more unspecified errors occurred. No message was sent.";
				case MapiUserAbort.MAPI_E_INSUFFICIENT_MEMORY:
					return "There was insufficient memory to proceed. No message was sent.";
				case MapiUserAbort.MAPI_E_LOGIN_FAILURE:
					return "The Access denied. No message was sent.";
				case MapiUserAbort.MAPI_E_INVALID_EDITFIELDS:
					return "The edit fields is invalid. No message was sent.";
				case MapiUserAbort.MAPI_E_INVALID_MESSAGE:
					return "The message is invalid. No message was sent.";
				case MapiUserAbort.MAPI_E_TOO_MANY_SESSIONS:
					return "Too many sessions. No message was sent.";
				case MapiUserAbort.MAPI_E_UNKNOWN_RECIPIENT:
					return "One or more recipients were invalid or did not resolve to any address.";
				case MapiUserAbort.MAPI_E_INVALID_SESSION:
					return "The session is invalid. No message was sent.";
				case MapiUserAbort.MAPI_E_MESSAGE_IN_USE:
					return "The message is in use. No message was sent.";
				case MapiUserAbort.MAPI_E_NOT_SUPPORTED:
					return "The not supported error. No message was sent.";
				case MapiUserAbort.MAPI_E_NO_MESSAGES:
					return "There are no messages. No message was sent.";
				case MapiUserAbort.MAPI_E_NETWORK_FAILURE:
					return "The network failure. No message was sent.";
				case MapiUserAbort.MAPI_E_TYPE_NOT_SUPPORTED:
					return "The type is not supported. No message was sent.";
				case MapiUserAbort.MAPI_E_LOGON_FAILURE:
					return
						"There was no default logon, and the user failed to log on successfully when the logon dialog box was displayed. No message was sent.";
				case MapiUserAbort.MAPI_E_DISK_FULL:
					return "The disk is full. No message was sent.";
				case MapiUserAbort.MAPI_E_TEXT_TOO_LARGE:
					return "The text in the message was too large. No message was sent.";
				case MapiUserAbort.MAPI_E_TOO_MANY_FILES:
					return "There were too many file attachments. No message was sent.";
				case MapiUserAbort.MAPI_E_TOO_MANY_RECIPIENTS:
					return "There were too many recipients. No message was sent.";
				case MapiUserAbort.MAPI_E_UNICODE_NOT_SUPPORTED:
					return "The MAPI_FORCE_UNICODE flag is specified and Unicode is not supported.";
				case MapiUserAbort.MAPI_E_UNKNOWN_RECIPIENT_1:
					return "A recipient did not appear in the address list. No message was sent.";
				case MapiUserAbort.MAPI_E_USER_ABORT:
					return "The user canceled one of the dialog boxes. No message was sent.";
				default:
					return "Unknown error.";
			}
		}

		/// <summary>
		/// Gets the default mail text.
		/// </summary>
		/// <returns>The filled default mail text.</returns>
		public static string GetDefaultMailText()
		{
			StringBuilder stringBuilder = new StringBuilder();
			// Needs a running WPF Application, and both resource keys must exist, because each
			// lookup result is converted with ToString without a null check.
			stringBuilder.AppendLine().AppendLine().AppendLine(
					"__________________________________________________________________")
				.AppendLine()
				.AppendLine(Application.Current.TryFindResource("TheAttachedACT3DFile").ToString())
				.AppendLine(Application.Current.TryFindResource("ToOpenACT3DFile").ToString())
				.AppendLine(ApplicationProperties.SpinFire10.ToString())
				.Append("__________________________________________________________________");
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Sends a mail to the default user with attached file.
		/// </summary>
		/// <param name="fileName">The attached file.</param>
		/// <param name="messageBody">The message to show at the mail.</param>
		/// <returns>The error code as integer.</returns>
		public static int SendMailWithAttachedFile(string fileName, string messageBody)
		{
			MapiMessage message = new MapiMessage();
			// fileCount must match the number of descriptors that files points to, which is one
			// here.
			message.fileCount = 1;
			message.files = GetAttachedFile(fileName);
			// No recipients or subject are set; the message carries only the body and the single
			// attachment. The returned code can be passed to GetErrorMessage.
			message.noteText = messageBody;

			// WARNING: DO NOT USE THIS FUNCTION WITH NULL WINDOW HANDLE OR CRASHES MAY OCCUR!
			// USE PROCESS.GETCURRENTPROCESS().MAINWINDOWHANDLE OR PROCESS.GETCURRENTPROCESS().MAINWINDOWHANDLE.
			return MAPIsendMessage(IntPtr.Zero, Process.GetCurrentProcess().MainWindowHandle, ref message, 9, 0);
		}
	}
}
