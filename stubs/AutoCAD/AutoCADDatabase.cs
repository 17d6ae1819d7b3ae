// Stand-in for the DXF/DWG reader library that the AutoCAD import calls (outside code that no registry serves):
// a drawing database is an Exchange CAD model with its layouts. The stand-in has no DXF/DWG decoder, so it opens
// no drawing: the open fails with the reason, as the renderer's own imports do here.
using System.Collections.Generic;
using SpinFire.Core.Diagnostics;
using SpinFire.IO.Options.Import;

/// <summary>A layout (model space or a paper space sheet) of a drawing.</summary>
public class AutoCADLayout
{
    public string Name { get; set; }
    public bool IsDocument3D { get; set; }
}

public class AutoCADDatabase : HPS.Exchange.CADModel
{
    public bool hasLayout3D;
    public List<AutoCADLayout> layouts = new List<AutoCADLayout>();

    public static bool OpenForRead(string filePath, string[] fontDirectories, AutoCADRenderModelType renderModelType, out AutoCADDatabase database, out ErrorData error)
    {
        database = null;
        error = System.IO.File.Exists(filePath)
            ? new ErrorData($"AutoCAD reader stand-in: DXF/DWG input is not available, '{filePath}' was not read.")
            : new ErrorData($"The file '{filePath}' was not found.");
        return false;
    }

    public static void CloseDatabase(AutoCADDatabase database)
    {
        database?.layouts.Clear();
    }
}

public static class AutoCADExchange
{
    /// <summary>Connects the reader to the renderer; the stand-in has nothing to connect.</summary>
    public static void InitializeHPSNet() { }
}

public static class AutoCADExchangeHelper
{
    /// <summary>Starts the reader's own Exchange session for the 3D utility: not available in the stand-in.</summary>
    public static bool InitializeForPellenixApp(out string errorMessage, bool isInExportMode, string exchangeDirectory)
    {
        errorMessage = "AutoCAD reader stand-in: the Exchange session for DXF/DWG files is not available.";
        return false;
    }

    public static void Dispose() { }
}
