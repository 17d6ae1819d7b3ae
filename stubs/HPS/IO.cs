// Stand-in for the HOOPS Visualize renderer (HPS): file input/output through Exchange, Stream, Publish and
// Hardcopy. The stand-in reads no CAD, HSF or image file and writes none: an import reports failure through
// its notifier, and an export throws HPS.IOException (or returns IOResult.Failure) saying nothing was written.
using System;
using System.Collections.Generic;

namespace HPS
{
    public enum IOResult { Success, Failure, FileNotFound, UnableToOpenFile, InvalidOptions, InvalidSegment, InProgress, Canceled, UnableToLoadLibraries, VersionIncompatibility, InitializationFailed, UnsupportedFormat }

    public class IOException : Exception
    {
        public IOException(string in_info, IOResult in_result) : base(in_info) { result = in_result; }
        public readonly IOResult result;
        public IOResult GetResult() => result;
    }

    /// <summary>Progress of a file operation; here every operation has already ended with its result.</summary>
    public class IONotifier : Object
    {
        private readonly IOResult status;
        internal IONotifier(IOResult in_status) : base(IntPtr.Zero, false) { status = in_status; }
        public void Wait() { }
        public void Cancel() { }
        public IOResult Status() => status;
        public IOResult Status(out float out_percent_complete) { out_percent_complete = 1f; return status; }
    }

    internal static class NoFiles
    {
        public static IOResult ReadResult(string file) => System.IO.File.Exists(file) ? IOResult.UnsupportedFormat : IOResult.FileNotFound;
        public static IOException WriteRefused(string what, string file) =>
            new IOException($"HPS stand-in: {what} export is not available, nothing was written to '{file}'.", IOResult.Failure);
    }

    public static class Exchange
    {
        public enum BRepMode { TessellationOnly, BRepOnly, BRepAndTessellation }
        public enum Units { Unknown, Point, Inch, Millimeter, Centimeter, Pica, Foot, Yard, Meter, Kilometer, Mile }
        public enum Result { SUCCESS, ALREADY, FAILURE }
        public static class Tessellation
        {
            public enum Type { Standard, Custom }
            public enum Level { ExtraLow, Low, Medium, High, ExtraHigh }
            public enum Accuracy { Standard, Accurate, GridAccurate }
            public enum Chord { Limit, Ratio }
        }
        public static class PMIPoints { public enum PMIData { PMI, DisplayAssociations } }
        public static class STEP { public enum Field { ProductName, NextAssemblyUsageOccurrenceID, NextAssemblyUsageOccurrenceName, NextAssemblyUsageOccurrenceDescription } }

        public class ImportOptionsKit : Kit
        {
            public ImportOptionsKit() { }
            public ImportOptionsKit(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
            public static ImportOptionsKit GetDefault() => new ImportOptionsKit();
            public ImportOptionsKit SetBRepMode(BRepMode in_mode) { Put("BRepMode", in_mode); return this; }
            public ImportOptionsKit SetSolids(bool in_state) { Put("Solids", in_state); return this; }
            public ImportOptionsKit SetSurfaces(bool in_state) { Put("Surfaces", in_state); return this; }
            public ImportOptionsKit SetWireframes(bool in_state) { Put("Wireframes", in_state); return this; }
            public ImportOptionsKit SetPMI(bool in_state) { Put("PMI", in_state); return this; }
            public ImportOptionsKit SetAttributes(bool in_state) { Put("Attributes", in_state); return this; }
            public ImportOptionsKit SetHiddenObjects(bool in_state) { Put("HiddenObjects", in_state); return this; }
            public ImportOptionsKit SetConstructionAndReferences(bool in_state) { Put("ConstructionAndReferences", in_state); return this; }
            public ImportOptionsKit SetViews(bool in_state) { Put("Views", in_state); return this; }
            public ImportOptionsKit SetTessellationLevel(Tessellation.Level in_level) { Put("TessellationLevel", in_level); return this; }
            public ImportOptionsKit SetTessellationAccuracy(Tessellation.Accuracy in_type) { Put("TessellationAccuracy", in_type); return this; }
            public bool ShowBRepMode(out BRepMode out_mode) => Show("BRepMode", out out_mode);
        }

        public class ExportPRCOptionsKit : Kit { public static ExportPRCOptionsKit GetDefault() => new ExportPRCOptionsKit(); }
        public class ExportIGESOptionsKit : Kit { public static ExportIGESOptionsKit GetDefault() => new ExportIGESOptionsKit(); }
        public class ExportJTOptionsKit : Kit { public static ExportJTOptionsKit GetDefault() => new ExportJTOptionsKit(); }
        public class ExportParasolidOptionsKit : Kit { public static ExportParasolidOptionsKit GetDefault() => new ExportParasolidOptionsKit(); }
        public class ExportSTEPOptionsKit : Kit { public static ExportSTEPOptionsKit GetDefault() => new ExportSTEPOptionsKit(); }

        /// <summary>An Exchange CAD model; the stand-in loads none, so a model is only what callers build on it.</summary>
        public class CADModel : HPS.CADModel
        {
            public CADModel() { }
            public CADModel(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
        }

        public class Component : HPS.Component
        {
            public Component() { }
            public Component(HPS.Component in_that) : base(in_that) { }
        }

        public class ImportNotifier : IONotifier
        {
            internal ImportNotifier(IOResult in_status) : base(in_status) { }
            public CADModel GetCADModel() => new CADModel();
        }

        public class ExportNotifier : IONotifier
        {
            internal ExportNotifier(IOResult in_status) : base(in_status) { }
        }

        public static class File
        {
            /// <summary>Reads nothing: the notifier reports FileNotFound, or UnsupportedFormat for a file that exists.</summary>
            public static ImportNotifier Import(string in_file_name, ImportOptionsKit in_options) => new ImportNotifier(NoFiles.ReadResult(in_file_name));
            public static ExportNotifier ExportPRC(CADModel in_cad_model, string in_file_name, ExportPRCOptionsKit in_options) => throw NoFiles.WriteRefused("PRC", in_file_name);
            public static void ExportIGES(CADModel in_cad_model, string in_file_name, ExportIGESOptionsKit in_options) => throw NoFiles.WriteRefused("IGES", in_file_name);
            public static void ExportJT(CADModel in_cad_model, string in_file_name, ExportJTOptionsKit in_options) => throw NoFiles.WriteRefused("JT", in_file_name);
            public static void ExportParasolid(CADModel in_cad_model, string in_file_name, ExportParasolidOptionsKit in_options) => throw NoFiles.WriteRefused("Parasolid", in_file_name);
            public static void ExportSTEP(CADModel in_cad_model, string in_file_name, ExportSTEPOptionsKit in_options) => throw NoFiles.WriteRefused("STEP", in_file_name);
        }
    }

    /// <summary>A piece of a CAD model's component tree with the keys it produced.</summary>
    public class Component : Sprocket
    {
        public enum ComponentType
        {
            None, ExchangeModelFile, ExchangeProductOccurrence, ExchangePartDefinition, ExchangeView, ExchangeRepresentationItemMask, ExchangeRIBRepModel,
            ExchangeRIPolyBRepModel, ExchangeRICurve, ExchangeRIPointSet, ExchangeRIPolyWire, ExchangeRIPlane, ExchangeRISet, ExchangeRICoordinateSystem,
            ExchangeTopoBody, ExchangeTopoConnex, ExchangeTopoShell, ExchangeTopoFace, ExchangePMIMask, ExchangePMI, ExchangePMIText, ExchangePMIRichText,
            ExchangePMIRoughness, ExchangePMIGDT, ExchangePMIDatum, ExchangePMILineWelding, ExchangePMISpotWelding, ExchangePMIDimension, ExchangePMIBalloon, ExchangePMIFastener
        }
        internal readonly List<Component> children = new List<Component>();
        internal readonly List<Key> keys = new List<Key>();
        internal ComponentType type;
        public Component() { }
        public Component(Component in_that) { CopyFrom(in_that); }
        internal override void CopyFrom(Object other) { if (other is Component c) { base.CopyFrom(c); type = c.type; children.Clear(); children.AddRange(c.children); keys.Clear(); keys.AddRange(c.keys); } }
        public ComponentType GetComponentType() => type;
        public Component[] GetSubcomponents() => children.ToArray();
        public Key[] GetKeys() => keys.ToArray();
    }

    public static class Stream
    {
        public class ImportOptionsKit : Kit
        {
            public ImportOptionsKit SetSegment(SegmentKey in_segment) { Put("Segment", new SegmentKey(in_segment)); return this; }
            public ImportOptionsKit SetPortfolio(PortfolioKey in_portfolio) { Put("Portfolio", new PortfolioKey(in_portfolio)); return this; }
        }

        public class ExportOptionsKit : Kit
        {
            public ExportOptionsKit SetColorCompression(bool in_state) { Put("ColorCompression", in_state); return this; }
            public ExportOptionsKit SetConnectivityCompression(bool in_state) { Put("ConnectivityCompression", in_state); return this; }
            public ExportOptionsKit SetImageCompression(bool in_state) { Put("ImageCompression", in_state); return this; }
            public ExportOptionsKit SetIndexCompression(bool in_state) { Put("IndexCompression", in_state); return this; }
            public ExportOptionsKit SetNormalCompression(bool in_state) { Put("NormalCompression", in_state); return this; }
            public ExportOptionsKit SetParameterCompression(bool in_state) { Put("ParameterCompression", in_state); return this; }
            public ExportOptionsKit SetVertexCompression(bool in_state) { Put("VertexCompression", in_state); return this; }
        }

        public static class File
        {
            public static IONotifier Import(string in_file_name, ImportOptionsKit in_options) => new IONotifier(NoFiles.ReadResult(in_file_name));
            public static IONotifier Export(string in_file_name, SegmentKey in_segment, ExportOptionsKit in_options) => throw NoFiles.WriteRefused("HSF", in_file_name);
        }
    }

    public static class Publish
    {
        public class ExportOptionsKit : Kit { }
        public class DocumentKey : Key { }

        public static class File
        {
            public static void ExportPDF(DocumentKey in_document, string in_file_name, ExportOptionsKit in_options) => throw NoFiles.WriteRefused("PDF", in_file_name);
            public static void ExportPDF(Exchange.CADModel in_cad_model, string in_file_name, ExportOptionsKit in_options) => throw NoFiles.WriteRefused("PDF", in_file_name);
            public static void ExportHTML(Exchange.CADModel in_cad_model, string in_file_name, string in_template_file, bool in_compress_strings) => throw NoFiles.WriteRefused("HTML", in_file_name);
        }
    }

    public static class Hardcopy
    {
        public enum BackgroundPreference { Default, Force, NoFill, Plain }
        public enum SizeUnits { Centimeters, Inches }
        public enum ResolutionUnits { DPCM, DPI }

        public class ExportOptionsKitBase<TSelf> : Kit where TSelf : ExportOptionsKitBase<TSelf>
        {
            public TSelf SetBackgroundPreference(BackgroundPreference in_preference) { Put("BackgroundPreference", in_preference); return (TSelf)this; }
            public TSelf SetSize(float in_width, float in_height, SizeUnits in_units) { Put("Width", in_width); Put("Height", in_height); Put("SizeUnits", in_units); return (TSelf)this; }
            public TSelf SetSize(float in_width, float in_height) => SetSize(in_width, in_height, SizeUnits.Inches);
            public TSelf SetResolution(float in_resolution, ResolutionUnits in_units) { Put("Resolution", in_resolution); Put("ResolutionUnits", in_units); return (TSelf)this; }
            public TSelf SetResolution(float in_resolution) => SetResolution(in_resolution, ResolutionUnits.DPI);
            public TSelf SetWYSIWYG(bool in_onoff) { Put("WYSIWYG", in_onoff); return (TSelf)this; }
        }

        public static class File
        {
            public enum Driver { PDF, PS }
            public class ExportOptionsKit : ExportOptionsKitBase<ExportOptionsKit> { }
            /// <summary>Writes nothing; the result says the export failed.</summary>
            public static IOResult Export(string in_filename, Driver in_driver, WindowKey in_window, ExportOptionsKit in_options) => IOResult.Failure;
        }

        public static class GDI
        {
            public class ExportOptionsKit : ExportOptionsKitBase<ExportOptionsKit> { }
            public static IOResult ExportClipboard(WindowKey in_window, ExportOptionsKit in_options) => IOResult.Failure;
            public static IOResult ExportEMF(string in_filename, WindowKey in_window, ExportOptionsKit in_options) => IOResult.Failure;
        }
    }
}
