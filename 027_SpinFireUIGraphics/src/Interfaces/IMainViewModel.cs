/*
 * Defines the main window view model. It reports the current file path and imports or saves files
 * asynchronously, and each call gives a Task<bool> result.
 */
using System.Threading.Tasks;

namespace SpinFire.UI.Graphics.Interfaces
{
    /// <summary>
    /// Main window view model interface.
    /// </summary>
    public interface IMainViewModel
    {
        string? FilePath { get; }

        Task<bool> ImportFile(string filePath, global::SpinFire.Graphics.GraphicsModel? graphicsModel = null);

        Task<bool> SaveFile(string saveFilePath, bool replaceExistingFile = false);
    }
}
