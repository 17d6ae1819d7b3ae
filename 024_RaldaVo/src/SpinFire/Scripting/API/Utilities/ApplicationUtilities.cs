using System.Collections.Generic;

using Python.Runtime;

using SpinFire.UI.Graphics.Managers;
using SpinFire.Common.Models;
using SpinFire.Scripting.Interfaces;
using SpinFire.Scripting.Models;
using ZetaLongPaths;

namespace SpinFire.Scripting.API.Utilities
{
    /// <summary>
    /// Provides utility methods for opening and closing files from a Python script context.
    /// </summary>
    /// <remarks>This class is intended for use in scripting and automation scenarios where files are opened
    /// or closed and the active script context manager is switched accordingly. All methods are static and do not
    /// require an instance of this class.</remarks>
    public static class ApplicationUtilities
    {
        /// <summary>
        /// Validation uses named resource keys for each failure case, so the message returned is
        /// already localized text.
        /// </summary>
        private static bool CheckFilePath(string path, out string message)
            => ScriptRuntimeManager.CheckPath(path,
                                              "OpenFileEmptyPath", "FailedProcessFilePath",
                                              "OpenFileEmptyDirectory", "OpenFileEmptyFileName",
                                              out message);

        /// <summary>
        /// Opens one file synchronously and derives the display name and the success or failure
        /// format string for the message.
        /// </summary>
        private static OpenFileScriptResult OpenFilePath(IScriptContextManager scriptManager, string path, out string fileName, out string format)
        {
            // The async open is blocked on with GetAwaiter().GetResult(), which surfaces the
            // original exception instead of an AggregateException; the caller waits until the open
            // finishes.
            var result = scriptManager.OpenFile(path).GetAwaiter().GetResult();
            // Only the file name, not the full path, is put into the user message.
            fileName = ZlpPathHelper.GetFileNameFromFilePath(path);
            // The format depends only on the Opened status; any other status uses the failure
            // text. TryFindResource returns null for a missing key, so ToString would then throw.
            format = result.OpenFileStatus == OpenFileStatus.Opened ?
            System.Windows.Application.Current.TryFindResource("OpenFileSuccess").ToString() :
            System.Windows.Application.Current.TryFindResource("OpenFileFailed").ToString();
            return result;
        }

        /// <summary>
        /// Opens the specified file in the provided script context and prepares the script manager for use.
        /// </summary>
        /// <remarks>After a file is successfully opened, the active script context manager is updated to
        /// the returned manager for subsequent operations. If any input is invalid, the method returns a message without
        /// modifying the script context.</remarks>
        /// <param name="scriptContext">The script context to which the file will be associated. Cannot be null.</param>
        /// <param name="scriptManager">The script context manager instance that will be updated with the opened script manager.</param>
        /// <param name="filePath">The path of the file to open. Cannot be null or empty.</param>
        /// <returns>A message indicating the result of the file open operation, or the resource format string associated with the
        /// status if unsuccessful.</returns>
        public static string OpenFile(PyObject scriptContext, IScriptContextManager scriptManager, string filePath)
        {
            // Guard order matters: context, then manager, then path, so the first missing input is
            // the one reported.
            if (scriptContext == null) return System.Windows.Application.Current.TryFindResource("ScriptingNoScriptContext").ToString();
            if (scriptManager == null) return System.Windows.Application.Current.TryFindResource("ScriptingNoScriptManager").ToString();
            string message;
            // An invalid path returns the validation message and no open is attempted.
            if (!CheckFilePath(filePath, out message)) return message;
            string fileName;
            string format;
            var result = OpenFilePath(scriptManager, filePath, out fileName, out format);
            // The script context is switched to the new manager only after a successful open; a
            // failed open leaves the current manager active.
            if (result.OpenFileStatus == OpenFileStatus.Opened) scriptManager.UpdateScriptManager(scriptContext, result.ScriptManager);
            // The format string takes the file name as its first argument.
            return string.Format(format, fileName);
        }


        /// <summary>
        /// Opens the specified files using the provided script context.
        /// </summary>
        /// <remarks>Each file is validated before being opened. Messages for each file indicate success,
        /// failure, or validation errors. If any file is opened successfully, the active script context is updated to
        /// reflect the newly opened file.</remarks>
        /// <param name="scriptContext">The Python script context in which to execute the file operations. Cannot be null.</param>
        /// <param name="scriptManager">The script context manager responsible for file operations. Cannot be null.</param>
        /// <param name="filePaths">An array of strings specifying the fully qualified paths of the files to open. Cannot be null.</param>
        /// <returns>An array of result messages indicating the outcome of opening each file, in the same order as the input array.</returns>
        public static string[] OpenFiles(PyObject scriptContext, IScriptContextManager scriptManager, string[] filePaths)
        {
            // Each early exit still returns an array so the result type is stable for Python
            // callers.
            if (scriptContext == null) return new string[] { System.Windows.Application.Current.TryFindResource("ScriptingNoScriptContext").ToString() };
            if (scriptManager == null) return new string[] { System.Windows.Application.Current.TryFindResource("ScriptingNoScriptManager").ToString() };
            // A null paths array gets its own message; an empty array falls through and returns an
            // empty message list.
            if (filePaths == null) return new string[] { System.Windows.Application.Current.TryFindResource("OpenFilesEmptyPaths").ToString() };
            var messages = new List<string>();
            // Tracks only the most recently opened manager, since just one can become active at
            // the end.
            IScriptContextManager lastOpenedScriptManager = null;
            foreach (var path in filePaths)
            {
                string message;
                // A bad path adds its message and the loop continues, so one invalid entry does
                // not stop the others.
                if (!CheckFilePath(path, out message))
                {
                    messages.Add(message);
                    continue;
                }
                string fileName;
                string format;
                var result = OpenFilePath(scriptManager, path, out fileName, out format);
                // One message is added per path, including failures, so messages line up with the
                // input order.
                messages.Add(string.Format(format, fileName));
                if (result.OpenFileStatus == OpenFileStatus.Opened)
                {
                    // Each earlier successful manager is disposed when a later file opens, so only
                    // the last opened one stays alive.
                    if (lastOpenedScriptManager != null)
                    {
                        lastOpenedScriptManager.Dispose();
                    }
                    lastOpenedScriptManager = result.ScriptManager;
                }
            }

            // The context switches once, to the last successful open; if none opened, the current
            // manager stays active.
            if (lastOpenedScriptManager != null) scriptManager.UpdateScriptManager(scriptContext, lastOpenedScriptManager);

            return messages.ToArray();
        }

        /// <summary>
        /// Closes the specified file using the provided script context manager and script context.
        /// </summary>
        /// <remarks>If the file is closed successfully, the script context is updated to use the default
        /// script manager. If any argument is <see langword="null"/>, no action is performed and a message indicating
        /// the missing argument is returned.</remarks>
        /// <param name="scriptContext">The script execution context in which the file closure operation is performed. Cannot be <see
        /// langword="null"/>.</param>
        /// <param name="defaultScriptManager">The default script context manager used if the current manager is closed. Cannot be <see langword="null"/>.</param>
        /// <param name="scriptManager">The script context manager responsible for managing the current script context. Cannot be <see
        /// langword="null"/>.</param>
        /// <returns>A message indicating the result of the file closure operation.</returns>
        public static string CloseFile(PyObject scriptContext, IScriptContextManager defaultScriptManager, IScriptContextManager scriptManager)
        {
            // Three guards run in order so the first missing argument is the one named in the
            // message.
            if (scriptContext == null) return System.Windows.Application.Current.TryFindResource("ScriptingNoScriptContext").ToString();
            if (defaultScriptManager == null) return System.Windows.Application.Current.TryFindResource("ScriptingNoDefaultScriptManager").ToString();
            if (scriptManager == null) return System.Windows.Application.Current.TryFindResource("ScriptingNoScriptManager").ToString();
            // Closing blocks on the async call, as opening does.
            var result = scriptManager.CloseFile().GetAwaiter().GetResult();
            // Only a Closed status switches the context back to the default manager; other
            // statuses leave the current one in place.
            if (result.CloseFileStatus == CloseFileStatus.Closed) scriptManager.UpdateScriptManager(scriptContext, defaultScriptManager);
            // The manager's close message is returned in every case after the guards.
            return result.Message;
        }
    }
}
