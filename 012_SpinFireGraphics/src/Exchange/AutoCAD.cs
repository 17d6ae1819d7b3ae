// Stand-in for the DWG/DXF library the AutoCAD import opens drawings with (its database and layouts)
// and for its Exchange helper. The library is not shipped, so no drawing opens: OpenForRead says why.
// The helper starts and stops the Exchange library as the style manager does.
using System.Collections.Generic;
using System.Linq;
using SpinFire.Core.Diagnostics;
using SpinFire.Graphics.Managers;
using SpinFire.IO.Options.Import;

namespace SpinFire.Visualize
{
    public static class AutoCADExchange
    {
        public static bool IsInitialized { get; private set; }

        public static void InitializeHPSNet() => IsInitialized = true;
    }

    /// <summary>A layout (the model space or a paper space) of a drawing.</summary>
    public class AutoCADLayout
    {
        public AutoCADLayout(string name, bool isDocument3D)
        {
            Name = name;
            IsDocument3D = isDocument3D;
        }

        public string Name { get; }

        public bool IsDocument3D { get; }
    }

    /// <summary>An open drawing: its layouts.</summary>
    public class AutoCADDatabase
    {
        public readonly List<AutoCADLayout> layouts = new List<AutoCADLayout>();

        public bool hasLayout3D => layouts.Any(layout => layout.IsDocument3D);

        /// <summary>Opens the drawing, its text drawn with the fonts of the folders; false with the reason when it cannot.</summary>
        public static bool OpenForRead(string filePath, string[] fontDirectories, AutoCADRenderModelType renderModelType, out AutoCADDatabase database, out ErrorData errorData)
        {
            database = null;
            errorData = new ErrorData(System.IO.File.Exists(filePath)
                ? $"No DWG/DXF reader is available here to open '{filePath}'."
                : $"The file '{filePath}' was not found.", string.Empty);
            return false;
        }

        /// <summary>Closes the drawing (nothing for none).</summary>
        public static void CloseDatabase(AutoCADDatabase database) => database?.layouts.Clear();
    }

    public static class AutoCADExchangeHelper
    {
        /// <summary>Starts the Exchange library from the folder, as the application does; false with the message key when it cannot.</summary>
        public static bool InitializeForPellenixApp(out string errorMessage, bool isInDRTRExportMode, string exchangeDirectory) =>
            StyleManager.InitializeExchangeLibrary(out errorMessage, isInDRTRExportMode, exchangeDirectory);

        public static void Dispose() => SpinFire.Exchange.Exchange.Terminate();
    }
}
