using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Windows;
using ZetaLongPaths;
using SpinFire.Common.Managers;
using SpinFire.Controls.PInvoke;
using static SpinFire.Common.Utilities.RegistryUtilities;

namespace SpinFire.Common.Utilities
{
    /// <summary>
    /// Utility for modifying file associations. Based on a stackoverflow discussion: https://stackoverflow.com/questions/427471/setting-associations-for-single-filetype
    /// </summary>
    public static class FileAssociator
    {
        /// <summary>
        /// Open With Application Registry Identifier
        /// HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Explorer\FileExts\.txt\OpenWithProgids\ Application
        /// </summary>
        private const string ApplicationRegistryIdentifier = "Application";

        /// <summary>
        /// Default Program Registry Identifier
        /// HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Explorer\FileExts\.txt\OpenWithProgids   [@="txtfile"]
        /// </summary>
        private const string ProgIdRegistryIdentifier = "ProgId";

        /// <summary>
        /// Open With List Registry Identifier
        /// HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Explorer\FileExts\.txt\OpenWithList
        /// </summary>
        private const string OpenWithListRegistryIdentifier = "OpenWithList";

        /// <summary>
        /// Most Recently Used Applications Registry Identifier
        /// HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Explorer\FileExts\.txt\OpenWithList\MRUList
        /// </summary>
        private const string MruListRegistryIdentifier = "MRUList";

        /// <summary>
        /// Open With Programs Registry Identifier.
        /// HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Explorer\FileExts\.txt\OpenWithProgids\ Application
        /// </summary>
        private const string OpenWithProgIdsRegistryIdentifier = "OpenWithProgids";

        /// <summary>
        /// User Choice Registry Identifier
        /// HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Explorer\FileExts\.txt\UserChoice
        /// </summary>
        private const string UserChoiceRegistryIdentifier = "UserChoice";

        /// <summary>
        /// Shell subkey identifier.
        /// </summary>
        private const string ShellSubkeyIdentifier = "shell";

        /// <summary>
        /// Open subkey identifier.
        /// </summary>
        private const string OpenSubkeyIdentifier = "open";

        /// <summary>
        /// Command subkey identifier.
        /// </summary>
        private const string CommandSubkeyIdentifier = "command";

        /// <summary>
        /// First start value name identifier.
        /// </summary>
        private const string FirstStartRegistryIdentifierName = "FirstStartInitialized";

        /// <summary>
        /// Shell change event signalling that a file association has changed.
        /// </summary>
        private const uint AssociationChangedEvent = 0x08000000;

        /// <summary>
        /// Shell change notification flag for item ID lists.
        /// </summary>
        private const uint IdListFlag = 0;

        #region Registry identifiers

        /// <summary>
        /// The registry key identifier for single application program.
        /// </summary>
        private static string _applicationFileIdentifierKeyForCurrentUser;

        #endregion

        #region Registry paths

        /// <summary>
        /// .3D File Extension (Pellenix 3D file format)
        /// </summary>
        public const string Pellenix3DFileLegacyExtension = ".3D";

        /// <summary>
        /// Versioned ProgId, built in the static constructor from the major version. With major
        /// version 12 it is "SpinFire Insight.12.Document".
        /// </summary>
        public static string SpinFireDocumentAssociationIdentifier { get; private set; }
        /// <summary>
        /// ProgId with no version and no spaces, "SpinFireInsight.Document". The legacy .3D checks
        /// and the first-start setup use this one.
        /// </summary>
        public static string SpinFireDocumentAssociationIdentifierWithoutVersion { get; private set; }

        #endregion

        /// <summary>
        /// Creates a file association for the associated extension and identifier.
        /// </summary>
        /// <param name="rootKey">Root key.</param>
        /// <param name="extension">File extension.</param>
        /// <param name="applicationPath">Application Executable Location.</param>
        /// <param name="identifier">Unique Identifier.</param>
        /// <param name="description">Description.</param>
        /// <param name="icon">Icon string.</param>
        private static void SetFileAssociation(RegistryKey rootKey, string extension, string applicationPath, string identifier, string description, string icon)
        {
            // Writes the extension's default value under the given root so that the extension
            // points to the ProgId. When the key cannot be created or opened, this step is skipped
            // and the ProgId key below is still written.
            RegistryKey extensionIdentifierKey = rootKey.TryCreateSubKey(extension, RegistryKeyPermissionCheck.ReadWriteSubTree);
            if (extensionIdentifierKey != null)
            {
                extensionIdentifierKey.SetValue(string.Empty, identifier, RegistryValueKind.String);
                extensionIdentifierKey.Close();
            }

            // The ProgId key holds the description, the icon and shell\open\command. Every step
            // below is skipped when its key comes back null, so the result can be a partial
            // registration with no error raised.
            RegistryKey appKey = rootKey.TryCreateSubKey(identifier, RegistryKeyPermissionCheck.ReadWriteSubTree);
            if (appKey != null)
            {
                appKey.SetValue(string.Empty, description, RegistryValueKind.String);

                // A null or blank icon leaves any existing DefaultIcon subkey as it is.
                if (!string.IsNullOrWhiteSpace(icon))
                {
                    RegistryKey defaultIcon = appKey.TryCreateSubKey("DefaultIcon", RegistryKeyPermissionCheck.ReadWriteSubTree);
                    if (defaultIcon != null)
                    {
                        defaultIcon.SetValue(string.Empty, icon);
                        defaultIcon.Close();
                    }
                }
                // Shell
                RegistryKey shellRegistryKey = appKey.TryCreateSubKey(ShellSubkeyIdentifier, RegistryKeyPermissionCheck.ReadWriteSubTree);
                if (shellRegistryKey != null)
                {
                    // Open With
                    RegistryKey openRegistryKey = shellRegistryKey.TryCreateSubKey(OpenSubkeyIdentifier, RegistryKeyPermissionCheck.ReadWriteSubTree);
                    if (openRegistryKey != null)
                    {
                        // Command
                        string command = string.Format("{0} {1} {2}.{3}",
                                                       Application.Current.TryFindResource(
                                                           "SpinFireDocumentAssociationOpenDescription"),
                                                       "SpinFire Insight",
                                                       ApplicationProperties.Version.Major,
                                                       ApplicationProperties.Version.Minor);

                        openRegistryKey.SetValue(string.Empty, command);

                        RegistryKey commandRegistryKey = openRegistryKey.TryCreateSubKey(CommandSubkeyIdentifier, RegistryKeyPermissionCheck.ReadWriteSubTree);
                        if (commandRegistryKey != null)
                        {
                            // The command must match CommandArguments exactly, because the check
                            // methods compare it by string equality.
                            commandRegistryKey.SetValue(string.Empty, CommandArguments(applicationPath));
                            commandRegistryKey.Close();
                        }

                        openRegistryKey.Close();
                    }

                    shellRegistryKey.Close();
                }

                appKey.Close();
            }
        }

        /// <summary>
        /// Sets the file associated value.
        /// </summary>
        /// <param name="rootRegistryKey">Root registry key.</param>
        /// <param name="extension">File extension.</param>
        /// <param name="applicationPath">Application Executable Location.</param>
        /// <param name="identifier">Application Identifier.</param>
        private static bool SetFileAssociatedValue(RegistryKey rootRegistryKey, string extension, string applicationPath, string identifier)
        {
            bool success = true;
            // Opened writable because the FileExts extension key and its subkeys below are created
            // or changed. When FileExts is missing, nothing is written and the method still
            // returns true.
            RegistryKey explorerFileExtsKey = rootRegistryKey.OpenSubKey(ExplorerFileExtsRegistryPath, true);
            if (explorerFileExtsKey != null)
            {
                RegistryKey extensionKey = explorerFileExtsKey.TryCreateSubKey(extension, RegistryKeyPermissionCheck.ReadWriteSubTree);
                if (extensionKey != null)
                {
                    // The default value, Application and ProgId are all written on the FileExts
                    // extension key itself.
                    extensionKey.SetValue(string.Empty, identifier, RegistryValueKind.String);
                    // Application holds only the executable's file name. If the helper returns
                    // null, the ProgId is written instead.
                    extensionKey.SetValue(ApplicationRegistryIdentifier, ZlpPathHelper.GetFileNameFromFilePath(applicationPath) ?? identifier, RegistryValueKind.String);
                    extensionKey.SetValue(ProgIdRegistryIdentifier, identifier, RegistryValueKind.String);

                    // Changes a current user's entire file association
                    RegistryKey openWithListRegistryKey = extensionKey.TryCreateSubKey(OpenWithListRegistryIdentifier, RegistryKeyPermissionCheck.ReadWriteSubTree);
                    if (openWithListRegistryKey != null)
                    {
                        string indexString = null;
                        int indexOfRegistryOrder = -1;
                        // MRUList holds one character per entry, most recent first. For example
                        // "cab" means the entries named c, then a, then b. A missing value reads
                        // as an empty string.
                        string registryOrder = (string)openWithListRegistryKey.GetValue(MruListRegistryIdentifier, string.Empty);

                        // Looks for an existing entry whose data is this ProgId, so the same
                        // ProgId is not added to the list twice.
                        foreach (string s1 in openWithListRegistryKey.GetValueNames())
                        {
                            if (Equals(openWithListRegistryKey.GetValue(s1), identifier))
                            {
                                indexString = s1;
                                // Position of the entry's letter in MRUList. It is -1 when the
                                // letter is missing from the order string.
                                indexOfRegistryOrder = registryOrder.IndexOf(s1, StringComparison.Ordinal);
                                break;
                            }
                        }

                        if (indexString != null)
                        {
                            // An entry that is already first is left alone. Otherwise its letter
                            // is taken out of its old place, if it has one, and put at the front.
                            if (indexOfRegistryOrder != 0)
                            {
                                if (indexOfRegistryOrder > 0)
                                {
                                    registryOrder = registryOrder.Remove(indexOfRegistryOrder, indexString.Length);
                                }

                                registryOrder = registryOrder.Insert(0, indexString);
                                openWithListRegistryKey.SetValue(MruListRegistryIdentifier, registryOrder, RegistryValueKind.String);
                            }
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(registryOrder))
                            {
                                string[] valueNames = openWithListRegistryKey.GetValueNames();
                                // Scans for the first letter after 'a' that is not already a value
                                // name. With values a, b and MRUList, the result is 'c'. Only
                                // value names are checked, not MRUList's contents.
                                char ch = 'a';
                                do
                                {
                                    ch++;
                                }
                                while (valueNames.Contains(ch.ToString(CultureInfo.InvariantCulture)));

                                indexString = ch.ToString(CultureInfo.InvariantCulture);
                                // A letter can still appear in MRUList without a value of its own.
                                // Removing it here keeps that letter from appearing twice once it
                                // is put at the front.
                                int index = registryOrder.IndexOf(indexString, StringComparison.Ordinal);

                                if (index > 0)
                                {
                                    registryOrder = registryOrder.Remove(index, indexString.Length);
                                }

                                registryOrder = registryOrder.Insert(0, indexString);
                            }
                            else
                            {
                                // An empty or missing MRUList starts a new list with the single
                                // entry "a".
                                indexString = "a";
                                registryOrder = indexString;
                            }

                            openWithListRegistryKey.SetValue(indexString, identifier, RegistryValueKind.String);
                            openWithListRegistryKey.SetValue(MruListRegistryIdentifier, registryOrder, RegistryValueKind.String);
                        }

                        openWithListRegistryKey.Close();
                    }

                    RegistryKey openWithProgIdsRegistryKey = extensionKey.TryCreateSubKey(OpenWithProgIdsRegistryIdentifier, RegistryKeyPermissionCheck.ReadWriteSubTree);
                    if (openWithProgIdsRegistryKey != null)
                    {
                        // Only the value's name matters in OpenWithProgids. The DWORD 0 is just a
                        // placeholder.
                        openWithProgIdsRegistryKey.SetValue(identifier, 0, RegistryValueKind.DWord);
                        openWithProgIdsRegistryKey.Close();
                    }

                    RegistryKey userChoiceRegistryKey = extensionKey.TryCreateSubKey(UserChoiceRegistryIdentifier, RegistryKeyPermissionCheck.ReadWriteSubTree);
                    if (userChoiceRegistryKey != null)
                    {
                        // UserChoice is the only write whose failure is caught here. An exception
                        // turns the result into false but still lets the keys be closed. Errors
                        // from the other writes are not caught.
                        try
                        {
                            userChoiceRegistryKey.SetValue(ProgIdRegistryIdentifier, identifier, RegistryValueKind.String);
                        }
                        catch (Exception)
                        {
                            success = false;
                        }

                        userChoiceRegistryKey.Close();
                    }

                    extensionKey.Close();
                }

                explorerFileExtsKey.Close();
            }

            return success;
        }

        /// <summary>
        /// Gets the command arguments.
        /// </summary>
        /// <param name="applicationPath">Application Executable Location.</param>
        /// <returns>Command arguments</returns>
        private static string CommandArguments(string applicationPath)
        {
            // Quoted executable path followed by quoted "%1". For C:\App\SpinFire.exe this gives
            // "C:\App\SpinFire.exe" "%1". The quotes keep paths that contain spaces as a single
            // argument.
            return string.Concat("\"", applicationPath, "\" \"%1\"");
        }

        /// <summary>
        /// Provides a way to create file associations.
        /// </summary>
        /// <param name="extension">File extension to associate to Pellenix 3D native application.</param>
        /// <param name="applicationPath">Application Executable Location.</param>
        /// <param name="identifier">Application Identifier.</param>
        /// <param name="description">Description.</param>
        /// <param name="icon">Icon</param>
        /// <returns>True if successful; otherwise false.</returns>
        public static bool AssociateExtension(string extension, string applicationPath, string identifier, string description, string icon)
        {
            // Everything goes under HKEY_CURRENT_USER, so only the current user is affected and no
            // elevation is needed.
            RegistryKey currentUserClasses = Registry.CurrentUser;
            // When Software\Classes cannot be opened, nothing is written, no notification is sent,
            // and the method still returns true.
            RegistryKey applicationRegistryKeyForCurrentUser = currentUserClasses.OpenSubKey(SoftwareClassesRegistryPath, true);
            if (applicationRegistryKeyForCurrentUser != null)
            {
                // The FileExts and UserChoice entries are written before the class keys. If the
                // UserChoice write fails, the method returns early and Software\Classes is left
                // untouched.
                if (!SetFileAssociatedValue(currentUserClasses, extension, applicationPath, identifier))
                {
                    applicationRegistryKeyForCurrentUser.Close();
                    return false;
                }

                // Writes the extension and ProgId keys under HKCU\Software\Classes.
                SetFileAssociation(applicationRegistryKeyForCurrentUser, extension, applicationPath, identifier, description, icon);
                applicationRegistryKeyForCurrentUser.Close();

                // Notify Explorer the file association has been changed
                NativeMethods.SHChangeNotify(AssociationChangedEvent, IdListFlag, IntPtr.Zero, IntPtr.Zero);
            }

            return true;
        }

        /// <summary>
        /// Checks whether SpinFire is associated to file extension at local machine level.
        /// </summary>
        /// <param name="extension">File extension.</param>
        /// <param name="applicationPath">Application Executable Location.</param>
        /// <param name="identifier">Application Identifier.</param>
        /// <returns>True if it is installed, otherwise false.</returns>
        public static bool CheckLocalMachineAssociationExtension(string extension, string applicationPath, string identifier)
        {
            try
            {
                bool result = false;
                // Opened read-only. This reads the machine-wide registration.
                RegistryKey registryKeyLocalMachine = Registry.LocalMachine.OpenSubKey(SoftwareClassesRegistryPath);
                if (registryKeyLocalMachine != null)
                {
                    RegistryKey registryKeyLocalMachineResult = registryKeyLocalMachine.OpenSubKey(extension);
                    if (registryKeyLocalMachineResult != null)
                    {
                        // Check the file extension is associated to Pellenix Document application.
                        string registry = registryKeyLocalMachineResult.GetValue(string.Empty).ToString();
                        if (!string.IsNullOrEmpty(registry) && Equals(registry, identifier))
                        {
                            // Check the command is valid
                            RegistryKey pellenixApplicationRegistryKeyForCurrentUser = registryKeyLocalMachine.OpenSubKey(registry);
                            if (pellenixApplicationRegistryKeyForCurrentUser != null)
                            {
                                RegistryKey shellRegistryKey = pellenixApplicationRegistryKeyForCurrentUser.OpenSubKey(ShellSubkeyIdentifier);
                                if (shellRegistryKey != null)
                                {
                                    RegistryKey openRegistryKey = shellRegistryKey.OpenSubKey(OpenSubkeyIdentifier);
                                    if (openRegistryKey != null)
                                    {
                                        RegistryKey commandRegistryKey = openRegistryKey.OpenSubKey(CommandSubkeyIdentifier);
                                        if (commandRegistryKey != null)
                                        {
                                            // Matches only the exact form written by
                                            // CommandArguments for this path.
                                            if (Equals(commandRegistryKey.GetValue(string.Empty), CommandArguments(applicationPath)))
                                            {
                                                result = true;
                                            }

                                            commandRegistryKey.Close();
                                        }

                                        openRegistryKey.Close();
                                    }

                                    shellRegistryKey.Close();
                                }

                                pellenixApplicationRegistryKeyForCurrentUser.Close();
                            }
                        }
                    }
                }

                return result;
            }
            catch
            {
                // Any exception, including access denied or a missing default value, counts as
                // "not associated".
                return false;
            }
        }

        /// <summary>
        /// Checks whether SpinFire is associated to file extension.
        /// </summary>
        /// <param name="extension">File extension.</param>
        /// <param name="applicationPath">Application Executable Location.</param>
        /// <param name="identifier">Application Identifier.</param>
        /// <param name="checkLocalMachine">Flag denoting whether to check at local machine for legacy associations</param>
        /// <returns>True if it is installed, otherwise false.</returns>
        public static bool CheckAssociationExtension(string extension, string applicationPath, string identifier, bool checkLocalMachine = true)
        {
            bool currentUserKeygood = false,
                 currentUserKeyExists = false,
                 classesKeyGood = false;

            RegistryKey currentUserClasses = Registry.CurrentUser;
            // Opened read-only. This method never changes the registry.
            RegistryKey classesRegistryKeyForCurrentUser = currentUserClasses.OpenSubKey(SoftwareClassesRegistryPath);
            if (classesRegistryKeyForCurrentUser != null)
            {
                RegistryKey applicationRegistryKeyForCurrentUser = Registry.CurrentUser.OpenSubKey(ExplorerFileExtsRegistryPath);
                if (applicationRegistryKeyForCurrentUser != null)
                {
                    RegistryKey registryKeyForCurrentUser = applicationRegistryKeyForCurrentUser.OpenSubKey(extension);
                    if (registryKeyForCurrentUser != null)
                    {
                        bool registryExists = false, registryBad = false;

                        currentUserKeyExists = true;

                        // OpenWithProgids is inspected only when the FileExts ProgId value equals
                        // the identifier. Otherwise both registryExists and registryBad stay
                        // false.
                        if (Equals(registryKeyForCurrentUser.GetValue(ProgIdRegistryIdentifier), identifier))
                        {
                            RegistryKey registryOrderKey = registryKeyForCurrentUser.OpenSubKey(OpenWithProgIdsRegistryIdentifier);
                            if (registryOrderKey != null)
                            {
                                string[] valueNames = registryOrderKey.GetValueNames();
                                registryExists = valueNames.Any(v1 => v1 == identifier);
                                // Any other ProgId listed alongside ours counts against the
                                // OpenWithProgids route.
                                registryBad = valueNames.Any(v1 => v1 != identifier);

                                registryOrderKey.Close();
                            }
                        }

                        bool classesKeyExists = false;
                        bool currentUserKeySet = false;
                        // The extension's default value under HKCU\Software\Classes is the second
                        // place that can show ownership.
                        RegistryKey yourKey = classesRegistryKeyForCurrentUser.OpenSubKey(extension);
                        if (yourKey != null)
                        {
                            if (Equals(yourKey.GetValue(string.Empty), identifier))
                            {
                                classesKeyExists = true;
                            }
                            yourKey.Close();
                        }

                        bool registryMismatch = false;
                        RegistryKey userChoiceRegistryKey = registryKeyForCurrentUser.OpenSubKey(UserChoiceRegistryIdentifier);
                        if (userChoiceRegistryKey != null)
                        {
                            // A UserChoice ProgId that is not a string is ignored. A string
                            // pointing to another ProgId fails the check whatever else is set.
                            if (userChoiceRegistryKey.GetValue(ProgIdRegistryIdentifier) is string id)
                            {
                                if (Equals(id, identifier))
                                {
                                    currentUserKeySet = true;
                                }
                                else
                                {
                                    registryMismatch = true;
                                }
                            }
                            userChoiceRegistryKey.Close();
                        }

                        // Good when UserChoice does not name another program and at least one of
                        // these holds: UserChoice names us, the Classes default names us, or
                        // OpenWithProgids lists only us. Here | and || have the same result, and
                        // && binds tighter than both.
                        currentUserKeygood = !registryMismatch && (currentUserKeySet | classesKeyExists || registryExists && !registryBad);
                        registryKeyForCurrentUser.Close();
                    }

                    applicationRegistryKeyForCurrentUser.Close();
                }

                string arguments = CommandArguments(applicationPath);
                if (identifier != null)
                {
                    RegistryKey pellenixApplicationRegistryKeyForCurrentUser = classesRegistryKeyForCurrentUser.OpenSubKey(identifier);
                    if (pellenixApplicationRegistryKeyForCurrentUser != null)
                    {
                        RegistryKey shellRegistryKey = pellenixApplicationRegistryKeyForCurrentUser.OpenSubKey(ShellSubkeyIdentifier);
                        if (shellRegistryKey != null)
                        {
                            RegistryKey openRegistryKey = shellRegistryKey.OpenSubKey(OpenSubkeyIdentifier);
                            if (openRegistryKey != null)
                            {
                                RegistryKey commandRegistryKey = openRegistryKey.OpenSubKey(CommandSubkeyIdentifier);
                                if (commandRegistryKey != null)
                                {
                                    // Also accepts the command minus its final quote. For
                                    // "C:\App\SpinFire.exe" "%1" that is "C:\App\SpinFire.exe" "%1
                                    // .
                                    if (Equals(commandRegistryKey.GetValue(string.Empty), arguments) || Equals(commandRegistryKey.GetValue(string.Empty), arguments.Remove(arguments.Length - 1))) // Remove last quotation mark to indicate if multiple arguments are supported
                                    {
                                        classesKeyGood = true;
                                    }
                                    commandRegistryKey.Close();
                                }
                                openRegistryKey.Close();
                            }
                            shellRegistryKey.Close();
                        }

                        pellenixApplicationRegistryKeyForCurrentUser.Close();
                    }
                }

                classesRegistryKeyForCurrentUser.Close();
            }

            // Fallback for .3D only. It is used when the user has no FileExts key at all and a
            // machine-wide registration exists. It checks the unversioned ProgId and the assembly
            // path, not the arguments passed in.
            bool legacyRoamingProfile = checkLocalMachine && !currentUserKeyExists && extension == Pellenix3DFileLegacyExtension && CheckLocalMachineAssociationExtension(extension, ApplicationProperties.SpinFireAssemblyLocation, SpinFireDocumentAssociationIdentifierWithoutVersion);

            // Both halves are needed. The per-user choice must point to us and the ProgId's open
            // command must match.
            return (currentUserKeygood && classesKeyGood) || legacyRoamingProfile;
        }

        /// <summary>
        /// Removes file extension association.
        /// </summary>
        /// <param name="extension">File extension.</param>
        /// <param name="identifier">Application Identifier.</param>
        public static void RemoveAssociationExtension(string extension, string identifier)
        {
            RegistryKey currentUserClasses = Registry.CurrentUser;
            RegistryKey applicationRegistryKeyForCurrentUser = currentUserClasses.OpenSubKey(ExplorerFileExtsRegistryPath);
            if (applicationRegistryKeyForCurrentUser != null)
            {
                // Opened writable so that our values can be deleted and the owner handed back.
                RegistryKey registryKeyForCurrentUser = applicationRegistryKeyForCurrentUser.OpenSubKey(extension, true);
                if (registryKeyForCurrentUser != null)
                {
                    // The false argument lets missing values be skipped without throwing.
                    registryKeyForCurrentUser.DeleteValue(string.Empty, false);
                    registryKeyForCurrentUser.DeleteValue(ApplicationRegistryIdentifier, false);
                    registryKeyForCurrentUser.DeleteValue(ProgIdRegistryIdentifier, false);

                    RegistryKey openWithProgIdsRegistryKey = registryKeyForCurrentUser.TryOpenSubKey(OpenWithProgIdsRegistryIdentifier, true);
                    string[] remainingOpenWithProgIds = { };
                    if (openWithProgIdsRegistryKey != null)
                    {
                        // If another application was opening this document before SpinFire, we want to keep it in the open with list.
                        openWithProgIdsRegistryKey.DeleteValue(identifier, false);
                        // ProgIds still listed after ours is removed are the candidates to take
                        // the extension over.
                        remainingOpenWithProgIds = openWithProgIdsRegistryKey.GetValueNames();
                        openWithProgIdsRegistryKey.Close();
                    }

                    RegistryKey registryOrderKey = registryKeyForCurrentUser.TryOpenSubKey(OpenWithListRegistryIdentifier, true);
                    string indexStringOfFirstOtherProgId = null;
                    if (registryOrderKey != null)
                    {
                        string indexStringToRemove = null;
                        int indexOfRegistryOrder = -1;
                        string registryOrder = (string)registryOrderKey.GetValue(MruListRegistryIdentifier, string.Empty);
                        int indexOfFirstOtherProgId = -1;

                        // Records the entry holding our ProgId. Among other entries whose data is
                        // still in OpenWithProgids, it picks the one earliest in MRUList. The loop
                        // stops at our entry, so entries after it are not considered.
                        foreach (string valueName in registryOrderKey.GetValueNames())
                        {
                            if (!string.IsNullOrEmpty(valueName) && !Equals(valueName, MruListRegistryIdentifier))
                            {
                                // A letter missing from MRUList gives -1. Such an entry would
                                // count as the earliest.
                                int indexOfRegistry = registryOrder.IndexOf(valueName, StringComparison.Ordinal);

                                if (Equals(registryOrderKey.GetValue(valueName), identifier))
                                {
                                    indexStringToRemove = valueName;
                                    indexOfRegistryOrder = indexOfRegistry;
                                    break;
                                }
                                if (registryOrderKey.GetValue(valueName) is string value && !string.IsNullOrEmpty(value) && remainingOpenWithProgIds.Contains(value) && (indexOfFirstOtherProgId == -1 || indexOfRegistry < indexOfFirstOtherProgId))
                                {
                                    indexStringOfFirstOtherProgId = value;
                                    indexOfFirstOtherProgId = indexOfRegistry;
                                }
                            }
                        }

                        if (indexStringToRemove != null)
                        {
                            registryOrderKey.DeleteValue(indexStringToRemove, false);

                            // The value is deleted even when its letter is not in MRUList. MRUList
                            // is rewritten only when the letter is found.
                            if (indexOfRegistryOrder != -1)
                            {
                                registryOrder = registryOrder.Remove(indexOfRegistryOrder, indexStringToRemove.Length);
                                registryOrderKey.SetValue(MruListRegistryIdentifier, registryOrder, RegistryValueKind.String);
                            }
                        }
                    }

                    // UserChoice is cleared only when it names our ProgId. It is refilled with the
                    // successor only for .3D.
                    bool defaultRegistryWasTurnedOff = false;
                    RegistryKey userChoiceRegistryKey = registryKeyForCurrentUser.TryOpenSubKey(UserChoiceRegistryIdentifier, true);
                    if (userChoiceRegistryKey != null)
                    {
                        object programMatch = userChoiceRegistryKey.GetValue(ProgIdRegistryIdentifier);
                        if (Equals(programMatch, identifier))
                        {
                            userChoiceRegistryKey.DeleteValue(ProgIdRegistryIdentifier);
                            defaultRegistryWasTurnedOff = extension.Equals(Pellenix3DFileLegacyExtension);
                        }
                        else
                        {
                            // When UserChoice already names another program, that program becomes
                            // the successor and replaces the choice made from the MRU list.
                            indexStringOfFirstOtherProgId = programMatch as string;
                        }
                    }

                    // When neither MRUList nor UserChoice gives a successor, the first remaining
                    // OpenWithProgids name is used.
                    if (indexStringOfFirstOtherProgId == null)
                    {
                        indexStringOfFirstOtherProgId = remainingOpenWithProgIds.FirstOrDefault();
                    }

                    // With no successor, the extension's default and ProgId stay deleted.
                    if (indexStringOfFirstOtherProgId != null)
                    {
                        registryKeyForCurrentUser.SetValue(string.Empty, indexStringOfFirstOtherProgId, RegistryValueKind.String);
                        registryKeyForCurrentUser.SetValue(ProgIdRegistryIdentifier, indexStringOfFirstOtherProgId, RegistryValueKind.String);

                        if (defaultRegistryWasTurnedOff)
                        {
                            // This is reached only when the key was opened, because
                            // defaultRegistryWasTurnedOff is set inside the non-null branch.
                            userChoiceRegistryKey.SetValue(ProgIdRegistryIdentifier, indexStringOfFirstOtherProgId, RegistryValueKind.String);
                        }
                    }

                    userChoiceRegistryKey?.Close();

                    registryKeyForCurrentUser.Close();
                }
            }

            // Despite the variable name, this reads HKCU\Software\Classes.
            RegistryKey registryKeyLocalMachine = currentUserClasses.OpenSubKey(SoftwareClassesRegistryPath);
            if (registryKeyLocalMachine != null)
            {
                RegistryKey registryKeyForCurrentUser = registryKeyLocalMachine.TryOpenSubKey(extension, true);

                // The default is blanked only when it still names our ProgId, so a value set by
                // another program is kept.
                if (registryKeyForCurrentUser != null && Equals(registryKeyForCurrentUser.GetValue(string.Empty), identifier))
                {
                    registryKeyForCurrentUser.SetValue(string.Empty, string.Empty);
                }

                registryKeyLocalMachine.Close();
            }

            // Notify Explorer the file association has been changed
            NativeMethods.SHChangeNotify(AssociationChangedEvent, IdListFlag, IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>
        /// Checks whether first-time installation has not been registered for current user.
        /// </summary>
        public static void InitializeFirstStart()
        {
            try
            {
                // Only do this once for user
                RegistryKey applicationRegistryKeyForCurrentUser = Registry.CurrentUser.OpenSubKey(_applicationFileIdentifierKeyForCurrentUser);
                // The creation time of SpinFire.exe marks the install. A reinstall gives a newer
                // time, and that newer time makes the setup run again.
                DateTime lastWriteTime =
                    ZlpIOHelper.GetFileCreationTime(
                    ZlpPathHelper.Combine(
                        AppDomain.CurrentDomain.BaseDirectory, "SpinFire.exe"));

                if (applicationRegistryKeyForCurrentUser != null)
                {
                    // Skips the setup when the stored ticks are at least the executable's creation
                    // ticks. A missing value, or one that does not parse, makes the setup run.
                    if (applicationRegistryKeyForCurrentUser.GetValueNames().Contains(FirstStartRegistryIdentifierName) && long.TryParse(applicationRegistryKeyForCurrentUser.GetValue(FirstStartRegistryIdentifierName).ToString(), out long previousLastWriteTimeTicks) &&
                        previousLastWriteTimeTicks >= lastWriteTime.Ticks)
                    {
                        applicationRegistryKeyForCurrentUser.Close();
                        return;
                    }

                    applicationRegistryKeyForCurrentUser.Close();
                }

                // Copies an existing machine-wide .3D registration into the current user's
                // settings. This happens only when the user's own check fails; the machine
                // fallback is turned off with false so it cannot hide that failure.
                if (Registry.LocalMachine.OpenSubKey(SoftwareClassesRegistryPath) != null)
                {
                    // Ensure the file association is set up for the current user if a machine-wide association exists.
                    if (CheckLocalMachineAssociationExtension(Pellenix3DFileLegacyExtension, ApplicationProperties.SpinFireAssemblyLocation, SpinFireDocumentAssociationIdentifierWithoutVersion) &&
                        !CheckAssociationExtension(Pellenix3DFileLegacyExtension, ApplicationProperties.SpinFireAssemblyLocation, SpinFireDocumentAssociationIdentifierWithoutVersion, false))
                    {
                        AssociateExtension(Pellenix3DFileLegacyExtension,
                                           ApplicationProperties.SpinFireAssemblyLocation,
                                           SpinFireDocumentAssociationIdentifierWithoutVersion,
                                           string.Format(Application.Current.TryFindResource("SpinFireDocumentAssociationDescription").ToString(), "SpinFire Insight"), ApplicationProperties.SpinFireAssemblyLocation + ",0");
                    }
                }

                // Writable open or create. The stored ticks are written after the setup, so the
                // setup runs again if it throws before this point.
                applicationRegistryKeyForCurrentUser = Registry.CurrentUser.TryOpenSubKey(_applicationFileIdentifierKeyForCurrentUser, true) ?? Registry.CurrentUser.TryCreateSubKey(_applicationFileIdentifierKeyForCurrentUser, RegistryKeyPermissionCheck.ReadWriteSubTree);

                if (applicationRegistryKeyForCurrentUser != null)
                {
                    // Stored as a string of ticks, which is what the long.TryParse comparison
                    // above reads back.
                    applicationRegistryKeyForCurrentUser.SetValue(FirstStartRegistryIdentifierName, lastWriteTime.Ticks.ToString(), RegistryValueKind.String);
                    applicationRegistryKeyForCurrentUser.Close();
                }
            }
            catch (Exception)
            {
                // Ignore
            }
        }

        /// <summary>
        /// Initializes the <see cref="FileAssociator"/> class.
        /// </summary>
        static FileAssociator()
        {
            // Depends on ApplicationProperties.Version, so the first use of this class needs that
            // value ready.
            SpinFireDocumentAssociationIdentifier = $"SpinFire Insight.{ApplicationProperties.Version.Major}.Document";
            SpinFireDocumentAssociationIdentifierWithoutVersion = $"{"SpinFire Insight".Replace(" ", string.Empty)}.Document";

            _applicationFileIdentifierKeyForCurrentUser = @"Software\Pellenix\SpinFire Insight";
        }
    }
}
