using System;
using System.IO;

public static class StoragePaths
{
    internal const string ComponentName = "TorvoVex";

    private static readonly string s_rodataLocalPath;

    private static readonly string s_rodataSharedPath;

    private static readonly string s_rodataTempPath;

    private static readonly string s_rodataAppDataScope;

    public static string ProductFolder
    {
        #region Methods

        get { return s_rodataAppDataScope; }

        #endregion
    }

    public static string LocalDataDirectory
    {
        #region Methods

        get { return Create(s_rodataLocalPath); }

        #endregion
    }

    public static string CommonDataDirectory
    {
        #region Methods

        get { return Create(s_rodataSharedPath); }

        #endregion
    }

    #region Static Constructors

    static StoragePaths()
    {
        // AppData\Local
        s_rodataAppDataScope = @"SpinFire\SpinFire Insight";
        string tmpAlphaLocalAppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        s_rodataLocalPath = Path.Combine(tmpAlphaLocalAppDataPath, ProductFolder);
        CopyLocalAppdataPath(tmpAlphaLocalAppDataPath, s_rodataLocalPath);

        // C:\ProgramData
        string tmpAlphaSharedAppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        s_rodataSharedPath = Path.Combine(tmpAlphaSharedAppDataPath, ProductFolder);
        CopyLocalAppdataPath(tmpAlphaSharedAppDataPath, s_rodataSharedPath, "license.al");

        // C:\Users\User\AppData\Local\Temp
        string tmpAlphaTempPath = Path.GetTempPath();
        s_rodataTempPath = Path.Combine(tmpAlphaTempPath, ProductFolder);
        CopyLocalAppdataPath(tmpAlphaTempPath, s_rodataTempPath);
    }

    #endregion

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

    public static string GetTempFolder(string protoSubScope, bool protoWithRandomSuffix = true)
    {
        if (!protoWithRandomSuffix)
        {
            return Path.Combine(s_rodataTempPath, protoSubScope);
        }

        return Path.Combine(s_rodataTempPath, protoSubScope, Guid.NewGuid().ToString());
    }

    private static void CopyAllTo(string sourcePath, string destinationPath)
    {
        // Create all directories
        foreach (string dirPath in Directory.GetDirectories(sourcePath))
        {
            string alphaTempPath = System.IO.Path.Combine(destinationPath, System.IO.Path.GetFileName(dirPath));
            Directory.CreateDirectory(alphaTempPath);
            CopyAllTo(dirPath, alphaTempPath);
        }

        // Copy all files
        foreach (string newPath in Directory.GetFiles(sourcePath))
        {
            File.Copy(newPath, System.IO.Path.Combine(destinationPath, System.IO.Path.GetFileName(newPath)));
        }
    }

    private static void CopyLocalAppdataPath(string rootAppDataPath, string destinationPath, string srcFileName = "")
    {
        try
        {
            // Check existence of old local appdata or required file to copy from.
            var trgAlphaOldLocalAppDataPath = @"Pellenix\SpinFire11";

            if (Directory.Exists(destinationPath) &&
                (string.IsNullOrEmpty(srcFileName) || File.Exists(destinationPath + "\\" + srcFileName)))
                return;

            var trgAlphaLocalAppDataPath = System.IO.Path.Combine(rootAppDataPath, trgAlphaOldLocalAppDataPath);
            if (!Directory.Exists(trgAlphaLocalAppDataPath))
                return;

            Directory.CreateDirectory(destinationPath);

            CopyAllTo(trgAlphaLocalAppDataPath, destinationPath);
        }
        catch
        {
            // ignored
        }
    }
}
