// Stand-in for the DXF/DWG writer library that the AutoCAD export calls (outside code that no registry serves):
// its entry points and the names it gives the model space and the combined file's parts. The stand-in has no
// DXF/DWG encoder, so it keeps no scenes, and every call that would write a file writes nothing and says so.
using System.IO;
using SpinFire.Core.Diagnostics;

public static class AutoCADExportSystem
{
    internal static ErrorData NotWritten(string filePath) =>
        new ErrorData($"AutoCAD writer stand-in: DXF/DWG output is not available, nothing was written to '{filePath}'.");

    /// <summary>Starts a combined file.</summary>
    public static bool InitFileGeneratorInterface(out ErrorData error)
    {
        error = new ErrorData();
        FileGeneratorInterface.ClearInternal();
        return true;
    }

    public static bool ExportToFile(string filePath, LayeredFileExporter.ExportData data, float scale, out ErrorData error)
    {
        error = NotWritten(filePath);
        return false;
    }

    public static bool AppendSceneData(string sceneFilePath, LayeredFileExporter.ExportData data, float scale, out ErrorData error)
    {
        error = new ErrorData();
        return true;
    }

    /// <summary>Leaves the drawing file out of the combined file: the stand-in keeps none.</summary>
    public static void CleanFile() { }

    /// <summary>Leaves the model space out of the combined file: the stand-in keeps none.</summary>
    public static void CleanMSpace() { }

    public static bool BuildClientFile(string filePath, out ErrorData error)
    {
        error = NotWritten(filePath);
        return false;
    }
}

public static class AutoCADExportNames
{
    public static string MainModelName() => "Model";
    public static string DrawingName() => "Drawing";
    public static string AllDocumentsName() => "All Documents";
    public static string SceneFilePath() => Path.Combine(Path.GetTempPath(), "AutoCADExportScene.dat");
}

public static class ExportManager
{
    /// <summary>Starts the writer library; the stand-in has nothing to load.</summary>
    public static void InitExportSystem() { }
}
