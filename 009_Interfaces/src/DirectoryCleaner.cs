/*
 * Deletes a directory and everything in it, or does nothing if it is absent.
 */
using System.IO;

internal static class DirectoryCleaner
{
    public static void DeleteDirectory(string tempPath)
    {
        if (!Directory.Exists(tempPath))
            return;
        Directory.Delete(tempPath, true);
    }
}
