using System;
using System.IO;

namespace SpinFire.Common.Utilities
{
    /// <summary>
    /// Folder names and paths the settings and data files live under: the product folder inside
    /// the user's and the machine's application data folders, as 008's StoragePaths lays them out.
    /// </summary>
    public static class ApplicationFolders
    {
        public const string ProductFolder = @"SpinFire\SpinFire Insight";
    }

    /// <summary>
    /// The machine-wide (program data) folder of the product.
    /// </summary>
    public static class ApplicationPaths
    {
        public static string ProgramDataPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), ApplicationFolders.ProductFolder);
    }

    /// <summary>
    /// Per-user temporary folders of the product.
    /// </summary>
    public static class AppInfo
    {
        /// <summary>
        /// Returns the path of a sub folder of the product's temporary folder; with a random suffix
        /// each call gets a folder of its own. The folder is not created here.
        /// </summary>
        public static string GetUserTempDataDirectory(string subScope, bool withRandomSuffix)
        {
            var path = Path.Combine(Path.GetTempPath(), ApplicationFolders.ProductFolder, subScope);
            return withRandomSuffix ? Path.Combine(path, Guid.NewGuid().ToString()) : path;
        }
    }

    /// <summary>
    /// The program's own folder, where the data files shipped with it lie.
    /// </summary>
    public static class ApplicationInfo
    {
        public static string ApplicationDirectory => AppDomain.CurrentDomain.BaseDirectory;
    }
}
