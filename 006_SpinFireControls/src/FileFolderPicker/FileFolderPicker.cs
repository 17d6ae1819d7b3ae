using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Interop;
using SpinFire.Controls.DialogManager;
using SpinFire.Controls.Utilities;

namespace SpinFire.Controls.FileFolderPicker
{
    /// <summary>Which remembered folder a file dialog starts in when the caller names none.</summary>
    public enum FileMovingDirectoryPicker
    {
        Open,
        SaveAs
    }

    /// <summary>
    /// The program's file and folder dialogs, shown through the dialog manager so that they are
    /// owned by the top dialog. Each returns null (or an empty result) when cancelled. A dialog
    /// with no start folder starts in the folder last chosen for its kind.
    /// </summary>
    public static class FileFolderPicker
    {
        static readonly Dictionary<FileMovingDirectoryPicker, string> lastDirectories = new Dictionary<FileMovingDirectoryPicker, string>();

        public static string OpenFile(string fileName = null, string initialDirectory = null, string filter = null,
            string selectFileTitleText = null, bool multiselect = false, string defaultExtension = null, string checkedFileName = null)
        {
            var files = ShowOpen(fileName, initialDirectory, filter, selectFileTitleText, multiselect, defaultExtension);
            return files == null || files.Length == 0 ? null : files[0];
        }

        public static string OpenFile(string filters, string title, bool multiselect)
        {
            return OpenFile(null, null, filters, title, multiselect);
        }

        public static string OpenFile(string m_filters)
        {
            return OpenFile(null, null, m_filters, null);
        }

        public static string[] OpenFiles(string fileName = null, string initialDirectory = null, string filter = null, string title = null)
        {
            return ShowOpen(fileName, initialDirectory, filter, title, true, null);
        }

        public static string SaveFile(string fileName = null, string initialDirectory = null, string defaultExtension = null,
            string filter = null, string title = null, int defaultExtensionIndex = 1, bool overwritePrompt = true)
        {
            return ShowSave(fileName, initialDirectory, defaultExtension, filter, title, defaultExtensionIndex, overwritePrompt, FileMovingDirectoryPicker.SaveAs);
        }

        public static string SaveFile(string fileName, string initialDirectory, string defaultExtension, string filter,
            string title, FileMovingDirectoryPicker directoryPicker, bool overwritePrompt)
        {
            return ShowSave(fileName, initialDirectory, defaultExtension, filter, title, 1, overwritePrompt, directoryPicker);
        }

        public static string SaveFile(string fileName, string filters, string title = null)
        {
            return SaveFile(fileName, null, null, filters, title);
        }

        /// <summary>Lets the user pick a folder; the result holds the chosen folder, or is null when cancelled.</summary>
        public static string[] OpenFolder(bool multiselect, string initialPath = null)
        {
            using (var dialog = new System.Windows.Forms.FolderBrowserDialog { ShowNewFolderButton = true })
            {
                if (!string.IsNullOrEmpty(initialPath) && Directory.Exists(initialPath))
                    dialog.SelectedPath = initialPath;
                bool accepted = Show(owner => dialog.ShowDialog(new Win32Window(owner)) == System.Windows.Forms.DialogResult.OK);
                return accepted && !string.IsNullOrEmpty(dialog.SelectedPath) ? new[] { dialog.SelectedPath } : null;
            }
        }

        static string[] ShowOpen(string fileName, string initialDirectory, string filter, string title, bool multiselect, string defaultExtension)
        {
            var dialog = new Microsoft.Win32.OpenFileDialog
            {
                FileName = fileName ?? string.Empty,
                Filter = filter ?? string.Empty,
                Multiselect = multiselect,
                CheckFileExists = true
            };
            if (!string.IsNullOrEmpty(title))
                dialog.Title = title;
            if (!string.IsNullOrEmpty(defaultExtension))
                dialog.DefaultExt = defaultExtension;
            dialog.InitialDirectory = StartDirectory(initialDirectory, FileMovingDirectoryPicker.Open);

            if (!Show(owner => ShowCommonDialog(dialog, owner)))
                return null;
            Remember(FileMovingDirectoryPicker.Open, dialog.FileName);
            return dialog.FileNames;
        }

        static string ShowSave(string fileName, string initialDirectory, string defaultExtension, string filter, string title,
            int defaultExtensionIndex, bool overwritePrompt, FileMovingDirectoryPicker directoryPicker)
        {
            var dialog = new Microsoft.Win32.SaveFileDialog
            {
                FileName = fileName ?? string.Empty,
                Filter = filter ?? string.Empty,
                OverwritePrompt = overwritePrompt,
                AddExtension = true
            };
            if (defaultExtensionIndex > 0)
                dialog.FilterIndex = defaultExtensionIndex;
            if (!string.IsNullOrEmpty(title))
                dialog.Title = title;
            if (!string.IsNullOrEmpty(defaultExtension))
                dialog.DefaultExt = defaultExtension;
            dialog.InitialDirectory = StartDirectory(initialDirectory, directoryPicker);

            if (!Show(owner => ShowCommonDialog(dialog, owner)))
                return null;
            Remember(directoryPicker, dialog.FileName);
            return dialog.FileName;
        }

        static string StartDirectory(string initialDirectory, FileMovingDirectoryPicker kind)
        {
            if (!string.IsNullOrEmpty(initialDirectory))
                return IOUtilities.GetPathWithoutPrefix(initialDirectory);
            return lastDirectories.TryGetValue(kind, out var last) ? last : string.Empty;
        }

        static void Remember(FileMovingDirectoryPicker kind, string chosenPath)
        {
            var directory = string.IsNullOrEmpty(chosenPath) ? null : Path.GetDirectoryName(chosenPath);
            if (!string.IsNullOrEmpty(directory))
                lastDirectories[kind] = directory;
        }

        static bool ShowCommonDialog(Microsoft.Win32.CommonDialog dialog, IntPtr owner)
        {
            var ownerWindow = HwndSource.FromHwnd(owner)?.RootVisual as Window;
            return (ownerWindow != null ? dialog.ShowDialog(ownerWindow) : dialog.ShowDialog()) == true;
        }

        /// <summary>Shows a dialog through the dialog manager, as a file dialog owned by the top dialog.</summary>
        static bool Show(Func<IntPtr, bool> show)
        {
            var fileDialog = new FileDialog(owner => show(owner) ? 0 : 1);
            return DialogManager.DialogManager.ShowDialog(fileDialog) == true;
        }

        sealed class Win32Window : System.Windows.Forms.IWin32Window
        {
            public Win32Window(IntPtr handle)
            {
                Handle = handle;
            }

            public IntPtr Handle { get; }
        }
    }
}
