// Stand-in for the HOOPS Visualize renderer (HPS): the export option kits that the export models fill
// (Exchange, Stream), kept so that they read back, and the few key and control reads the exports make.
using System;
using System.Linq;

namespace HPS
{
    public static partial class Exchange
    {
        public partial class ExportACISOptionsKit
        {
            public ExportACISOptionsKit SetBinary(bool in_state) { Put("Binary", in_state); return this; }
            public ExportACISOptionsKit SetMillimeterUnits(bool in_state) { Put("MillimeterUnits", in_state); return this; }
        }

        public partial class ExportFBXOptionsKit
        {
            public ExportFBXOptionsKit SetAscii(bool in_state) { Put("Ascii", in_state); return this; }
        }

        public partial class ExportGLTFOptionsKit
        {
            public ExportGLTFOptionsKit SetAscii(bool in_state) { Put("Ascii", in_state); return this; }
        }

        public partial class ExportIGESOptionsKit
        {
            public ExportIGESOptionsKit SetApplication(string in_name) { Put("Application", in_name); return this; }
            public ExportIGESOptionsKit SetFacetedAsWireframe(bool in_state) { Put("FacetedAsWireframe", in_state); return this; }
            public ExportIGESOptionsKit SetHiddenObjects(bool in_state) { Put("HiddenObjects", in_state); return this; }
            public ExportIGESOptionsKit SetSolidsAsFaces(bool in_state) { Put("SolidsAsFaces", in_state); return this; }
            public ExportIGESOptionsKit SetTessellation(bool in_state) { Put("Tessellation", in_state); return this; }
            public ExportIGESOptionsKit SetVersion(string in_version) { Put("Version", in_version); return this; }
        }

        public partial class ExportJTOptionsKit
        {
            public ExportJTOptionsKit SetHiddenObjects(bool in_state) { Put("HiddenObjects", in_state); return this; }
            public ExportJTOptionsKit SetPMI(bool in_state) { Put("PMI", in_state); return this; }
            public ExportJTOptionsKit SetVersion(Enum in_version) { Put("Version", in_version); return this; }
        }

        public partial class ExportParasolidOptionsKit
        {
            public ExportParasolidOptionsKit SetHiddenObjects(bool in_state) { Put("HiddenObjects", in_state); return this; }
            public ExportParasolidOptionsKit SetSolidsAsFaces(bool in_state) { Put("SolidsAsFaces", in_state); return this; }
            public ExportParasolidOptionsKit SetTessellation(bool in_state) { Put("Tessellation", in_state); return this; }
            public ExportParasolidOptionsKit SetVersion(string in_version) { Put("Version", in_version); return this; }
        }

        public partial class ExportSTLOptionsKit
        {
            public ExportSTLOptionsKit SetBinary(bool in_state) { Put("Binary", in_state); return this; }
            public ExportSTLOptionsKit SetCurrentTessellationRetention(bool in_state) { Put("CurrentTessellationRetention", in_state); return this; }
            public ExportSTLOptionsKit SetTessellationLevel(Enum in_level) { Put("TessellationLevel", in_level); return this; }
            public ExportSTLOptionsKit SetTessellationLevel(Enum in_limit_type, double in_limit, double in_angle_tolerance)
            {
                Put("TessellationLevel", in_limit_type); Put("TessellationLimit", in_limit); Put("TessellationAngleTolerance", in_angle_tolerance);
                return this;
            }
            public ExportSTLOptionsKit SetTessellationAccuracy(Tessellation.Accuracy in_accuracy) { Put("TessellationAccuracy", in_accuracy); return this; }
        }

        public partial class Export3MFOptionsKit
        {
            public Export3MFOptionsKit SetCopyright(string in_text) { Put("Copyright", in_text); return this; }
            public Export3MFOptionsKit SetDescription(string in_text) { Put("Description", in_text); return this; }
            public Export3MFOptionsKit SetLicenseTerms(string in_text) { Put("LicenseTerms", in_text); return this; }
            public Export3MFOptionsKit SetCurrentTessellationRetention(bool in_state, TessellationOptionsKit in_tessellation)
            {
                Put("CurrentTessellationRetention", in_state); Put("Tessellation", in_tessellation?.Copy());
                return this;
            }
        }

        public partial class ExportU3DOptionsKit
        {
            public ExportU3DOptionsKit SetCompression(byte in_level) { Put("Compression", in_level); return this; }
            public ExportU3DOptionsKit SetVersion(Enum in_version) { Put("Version", in_version); return this; }
        }
    }

    public partial class TessellationOptionsKit
    {
    }

    public static partial class Stream
    {
        public partial class ExportOptionsKit
        {
            public ExportOptionsKit SetColorCompression(bool in_state, uint in_bits_per_color) { Put("ColorCompression", in_state); Put("ColorCompressionBits", in_bits_per_color); return this; }
            public ExportOptionsKit SetImageCompression(bool in_state, float in_quality) { Put("ImageCompression", in_state); Put("ImageCompressionQuality", in_quality); return this; }
            public ExportOptionsKit SetIndexCompression(bool in_state, uint in_bits_per_index) { Put("IndexCompression", in_state); Put("IndexCompressionBits", in_bits_per_index); return this; }
            public ExportOptionsKit SetNormalCompression(bool in_state, uint in_bits_per_normal) { Put("NormalCompression", in_state); Put("NormalCompressionBits", in_bits_per_normal); return this; }
            public ExportOptionsKit SetParameterCompression(bool in_state, uint in_bits_per_parameter) { Put("ParameterCompression", in_state); Put("ParameterCompressionBits", in_bits_per_parameter); return this; }
            public ExportOptionsKit SetVertexCompression(bool in_state, uint in_bits_per_vertex) { Put("VertexCompression", in_state); Put("VertexCompressionBits", in_bits_per_vertex); return this; }
        }
    }

    public partial class KeyPath
    {
        /// <summary>The camera in effect at the leaf: the nearest segment on the path that has one.</summary>
        public bool ShowNetCamera(out CameraKit out_kit)
        {
            foreach (var k in keys)
                for (var n = k.node?.Kind == HPS.Type.SegmentKey ? k.node : k.node?.Parent; n != null; n = n.Parent)
                    if (n.Attrs.TryGetValue("Camera", out var c) && c is CameraKit ck) { out_kit = (CameraKit)ck.Copy(); return true; }
            out_kit = new CameraKit();
            return false;
        }

        /// <summary>The stand-in projects nothing into a window, so the extent is the whole window and the call says it found none.</summary>
        public bool ComputeExtent(out Rectangle out_extent)
        {
            out_extent = Rectangle.FullWindow();
            return false;
        }
    }

    public partial class WindowInfoControl
    {
        /// <summary>The window size in centimetres, from its pixel size at 96 pixels per inch.</summary>
        public bool ShowWindowSize(out float out_width, out float out_height)
        {
            var ok = ShowWindowSize(out uint width, out uint height);
            (out_width, out_height) = (width / 96f * 2.54f, height / 96f * 2.54f);
            return ok;
        }
    }

    public partial class TextureDefinition
    {
        /// <summary>The name of the image definition the texture is made from.</summary>
        public void ShowSource(out string out_source) { out_source = node?.Target?.Name ?? string.Empty; }
    }

    public partial class InfiniteLineKey
    {
        public bool ShowType(out InfiniteLine.Type out_type) => Kit<InfiniteLineKit>().ShowType(out out_type);
    }

    public partial struct Point
    {
        public Point(Point in_point) : this(in_point.x, in_point.y, in_point.z) { }
    }

    public static partial class Database
    {
    }

    /// <summary>A canvas, layout, view and model taken together: the key path from the model up to the window.</summary>
    public partial class SprocketPath : Object
    {
        private readonly Key[] keys;

        public SprocketPath(Canvas in_canvas, Layout in_layout, View in_view, Model in_model) : base(IntPtr.Zero, false)
        {
            keys = new Key[] { in_model?.GetSegmentKey(), in_view?.GetSegmentKey(), in_layout == null || in_layout.Empty() ? null : in_layout.GetSegmentKey(), in_canvas?.GetWindowKey() }
                .Where(k => k != null && !k.Empty()).ToArray();
        }

        public KeyPath GetKeyPath() => new KeyPath(keys);
    }

    public static partial class Publish
    {
        public static partial class Activation { public enum When { Explicit, Open, Visible } }
        public static partial class Deactivation { public enum When { Explicit, Close, Invisible } }

        /// <summary>The document permissions, numbered as the export options store them.</summary>
        public static partial class Permission
        {
            public enum Type : uint
            {
                Open = 0, Secure = 1, Print = 2, Edit = 3, Copy = 4, EditNotes = 5, SaveAs = 6, FillAndSign = 7, Accessible = 8,
                Assembly = 9, HighQualityPrint = 10, Owner = 11, FormSubmit = 12, SpawnTemplate = 13, User = 14, All = 15
            }
        }

        public partial class ArtworkKit : Kit
        {
            public ArtworkKit SetPMICrossHighlighting(bool in_state) { Put("PMICrossHighlighting", in_state); return this; }
            public ArtworkKit SetPMISemanticInformation(bool in_state) { Put("PMISemanticInformation", in_state); return this; }
        }

        public partial class AnnotationKit : Kit
        {
            public AnnotationKit SetActivation(Activation.When in_when) { Put("Activation", in_when); return this; }
            public AnnotationKit SetDeactivation(Deactivation.When in_when) { Put("Deactivation", in_when); return this; }
            public AnnotationKit SetBackgroundColor(RGBColor in_color) { Put("BackgroundColor", in_color); return this; }
            public AnnotationKit SetSource(Exchange.CADModel in_cad_model) { Put("Source", in_cad_model); return this; }
            public AnnotationKit SetSource(KeyPath in_path) { Put("Source", new KeyPath(in_path)); return this; }
            public AnnotationKit SetArtwork(ArtworkKit in_artwork) { Put("Artwork", in_artwork?.Copy()); return this; }
            public AnnotationKit SetInteractivity(bool in_state) { Put("Interactivity", in_state); return this; }
            public AnnotationKit SetModelTreeVisibility(bool in_state) { Put("ModelTreeVisibility", in_state); return this; }
            public AnnotationKit SetLighting(Enum in_lighting) { Put("Lighting", in_lighting); return this; }
            public AnnotationKit SetRendering(Enum in_rendering) { Put("Rendering", in_rendering); return this; }
            public AnnotationKit SetFormat(Enum in_format) { Put("Format", in_format); return this; }
            public AnnotationKit SetToolbarVisibility(bool in_state) { Put("ToolbarVisibility", in_state); return this; }
            public AnnotationKit SetTransparentBackground(bool in_state) { Put("TransparentBackground", in_state); return this; }
            public AnnotationKit SetPRCAttributeRemoval(bool in_state) { Put("PRCAttributeRemoval", in_state); return this; }
            public AnnotationKit SetPRCBRepCompression(Enum in_level) { Put("PRCBRepCompression", in_level); return this; }
            public AnnotationKit SetPRCBRepRemoval(bool in_state) { Put("PRCBRepRemoval", in_state); return this; }
            public AnnotationKit SetPRCTessellationCompression(bool in_state) { Put("PRCTessellationCompression", in_state); return this; }
            public AnnotationKit SetU3DCompression(byte in_level) { Put("U3DCompression", in_level); return this; }
            public AnnotationKit SetU3DVersion(Enum in_version) { Put("U3DVersion", in_version); return this; }
        }

        public partial class PageKit : Kit
        {
            public PageKit SetFormat(Enum in_format) { Put("Format", in_format); return this; }
            public PageKit SetOrientation(Enum in_orientation) { Put("Orientation", in_orientation); return this; }
            public PageKit SetAnnotation(AnnotationKit in_annotation, IntRectangle in_location) { Put("Annotation", in_annotation?.Copy()); Put("AnnotationLocation", in_location); return this; }
        }

        public partial class DocumentKit : Kit
        {
            private readonly System.Collections.Generic.List<PageKit> pages = new System.Collections.Generic.List<PageKit>();
            public DocumentKit AddPage(PageKit in_page) { pages.Add((PageKit)in_page.Copy()); Put("PageCount", pages.Count); return this; }
            public DocumentKit SetInformation(string in_title, string in_author, string in_subject, string in_creator)
            {
                Put("Title", in_title); Put("Author", in_author); Put("Subject", in_subject); Put("Creator", in_creator);
                return this;
            }
            public DocumentKit SetPasswordSecurity(string in_user_password, string in_owner_password, Permission.Type[] in_permissions)
            {
                Put("UserPassword", in_user_password); Put("OwnerPassword", in_owner_password); Put("Permissions", in_permissions);
                return this;
            }
        }

        public static partial class File
        {
            public static void ExportPDF(DocumentKit in_document, string in_file_name, ExportOptionsKit in_options) => throw NoFiles.WriteRefused("PDF", in_file_name);
        }
    }
}
