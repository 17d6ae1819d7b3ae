/*
 * Works out per-user, machine-wide and temporary directories for the application under the
 * standard system roots, all computed once in the static constructor. Before each path is stored,
 * the constructor may copy a folder tree found under a different fixed subfolder of the same root
 * into the new location. The public properties create their directory on each read and return an
 * empty string when creation fails. Temp folders are only combined into a path and are never
 * created.
 */
using System;
using System.IO;

public static class StoragePaths
{
    internal const string ComponentName = "TorvoVex";

    private static readonly string s_localPath;

    private static readonly string s_sharedPath;

    private static readonly string s_tempPath;

    private static readonly string s_productFolder;

    public static string ProductFolder
    {
        #region Methods

        get { return s_productFolder; }

        #endregion
    }

    public static string LocalDataDirectory
    {
        #region Methods

        get { return Create(s_localPath); }

        #endregion
    }

    public static string CommonDataDirectory
    {
        #region Methods

        get { return Create(s_sharedPath); }

        #endregion
    }

    #region Static Constructors

    static StoragePaths()
    {
        // AppData\Local
        s_productFolder = @"SpinFire\SpinFire Insight";
        string localAppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        s_localPath = Path.Combine(localAppDataPath, ProductFolder);
        // No required file is given, so the copy is skipped whenever the destination directory
        // already exists.
        CopyLocalAppdataPath(localAppDataPath, s_localPath);

        // C:\ProgramData
        string sharedAppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        s_sharedPath = Path.Combine(sharedAppDataPath, ProductFolder);
        // Here the copy is skipped only when the destination exists and already holds the named
        // file, so it still runs into an existing folder that lacks that file.
        CopyLocalAppdataPath(sharedAppDataPath, s_sharedPath, "license.al");

        // C:\Users\User\AppData\Local\Temp
        string tempPath = Path.GetTempPath();
        s_tempPath = Path.Combine(tempPath, ProductFolder);
        CopyLocalAppdataPath(tempPath, s_tempPath);
    }

    #endregion

    /// <summary>
    /// Returns the path when it exists or is created; any exception from creation yields
    /// string.Empty, so the caller gets no error detail.
    /// </summary>
    private static string Create(string path)
    {
        if (!Directory.Exists(path))
            try
            {
                Directory.CreateDirectory(path);
            }
            catch (Exception)
            {
                return string.Empty;
            }

        return path;
    }

    /// <summary>
    /// For example, GetTempFolder("x") gives the temp root, then the product folder, then x, then a
    /// new GUID, which differs on every call; nothing is created on disk.
    /// </summary>
    public static string GetTempFolder(string subFolder, bool withRandomSuffix = true)
    {
        if (!withRandomSuffix)
        {
            return Path.Combine(s_tempPath, subFolder);
        }

        return Path.Combine(s_tempPath, subFolder, Guid.NewGuid().ToString());
    }

    /// <summary>
    /// Works depth-first: each subdirectory is created and filled before the files at the current
    /// level are copied. File.Copy does not overwrite, so an existing target file throws.
    /// </summary>
    private static void CopyAllTo(string sourcePath, string destinationPath)
    {
        // Create all directories
        foreach (string dirPath in Directory.GetDirectories(sourcePath))
        {
            string destinationDirectory = System.IO.Path.Combine(destinationPath, System.IO.Path.GetFileName(dirPath));
            Directory.CreateDirectory(destinationDirectory);
            CopyAllTo(dirPath, destinationDirectory);
        }

        // Copy all files
        foreach (string newPath in Directory.GetFiles(sourcePath))
        {
            File.Copy(newPath, System.IO.Path.Combine(destinationPath, System.IO.Path.GetFileName(newPath)));
        }
    }

    private static void CopyLocalAppdataPath(string rootAppDataPath, string destinationPath, string srcFileName = "")
    {
        // Any failure, including one partway through a copy, is swallowed so the static
        // constructor cannot throw.
        try
        {
            // Check existence of old local appdata or required file to copy from.
            var oldAppDataFolder = @"Pellenix\SpinFire11";

            if (Directory.Exists(destinationPath) &&
                (string.IsNullOrEmpty(srcFileName) || File.Exists(destinationPath + "\\" + srcFileName)))
                return;

            var oldAppDataPath = System.IO.Path.Combine(rootAppDataPath, oldAppDataFolder);
            if (!Directory.Exists(oldAppDataPath))
                return;

            // Creating the destination first gives CopyAllTo a target for the top-level files.
            Directory.CreateDirectory(destinationPath);

            CopyAllTo(oldAppDataPath, destinationPath);
        }
        catch
        {
            // ignored
        }
    }
}
