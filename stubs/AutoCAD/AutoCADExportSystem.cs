// Stand-in for the DXF/DWG writer library that the AutoCAD export calls (outside code that no registry serves):
// its entry points and the names it gives the model space and the combined file's parts. Scenes appended for a
// combined file are kept in memory; the stand-in has no DXF/DWG encoder, so every call that would write a file
// writes nothing and says so.
using System.Collections.Generic;
using System.IO;
using SpinFire.Core.Diagnostics;

public static class AutoCADExportSystem
{
    /// <summary>The scenes appended for the combined file, by scene file, each with its scale.</summary>
    internal static readonly List<(string SceneFile, LayeredFileExporter.ExportData Data, float Scale)> Scenes = new List<(string, LayeredFileExporter.ExportData, float)>();

    internal static bool HasDrawingFile, HasModelSpace;

    internal static ErrorData NotWritten(string filePath) =>
        new ErrorData($"AutoCAD writer stand-in: DXF/DWG output is not available, nothing was written to '{filePath}'.");

    /// <summary>Starts a combined file: no scenes, a drawing file and a model space.</summary>
    public static bool InitFileGeneratorInterface(out ErrorData error)
    {
        error = new ErrorData();
        Scenes.Clear();
        FileGeneratorInterface.ClearInternal();
        HasDrawingFile = HasModelSpace = true;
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
        Scenes.Add((sceneFilePath, data, scale));
        return true;
    }

    /// <summary>Leaves the drawing file out of the combined file.</summary>
    public static void CleanFile() { HasDrawingFile = false; }

    /// <summary>Leaves the model space out of the combined file.</summary>
    public static void CleanMSpace() { HasModelSpace = false; }

    public static bool BuildClientFile(string filePath, out ErrorData error)
    {
        Scenes.Clear();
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
