using System;
using System.Threading.Tasks;

using SpinFire.Scripting.Models;

namespace SpinFire.Scripting.Interfaces
{
    /// <summary>
    /// Window-level operations for a script: opening its file and closing the window.
    /// </summary>
    public interface IScriptWindowManager
    {
        // Opens a file to use with the script.
        Task<OpenFileScriptResult> OpenFileScript(String filePath);

        // closes the window
        Task Close();
    }
}
