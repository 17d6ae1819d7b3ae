// Stand-in for the HOOPS Visualize renderer (HPS): further settings the graphics models hand to the renderer
// (export and import options, visual effects, widget placement, camera moves) kept so that they read back,
// and the Exchange exports that write nothing here (they throw HPS.IOException, as the other exports do).
using System;
using System.Linq;

namespace HPS
{
    public static partial class Exchange
    {
        /// <summary>A named configuration of a multi-configuration CAD file.</summary>
        public partial class Configuration : Sprocket
        {
            private readonly string name;
            public Configuration(string in_name) { name = in_name; }
            public new string GetName() => name;
        }

        public partial class CADConfiguration
        {
            public string Name => GetName();
        }

        public partial class ImportOptionsKit
        {
            public ImportOptionsKit SetCatiaV4LogicalNameForRootDirectory(string in_name) { Put("CatiaV4LogicalNameForRootDirectory", in_name); return this; }
            public ImportOptionsKit SetCatiaV5Cache(bool in_active, string in_path) { Put("CatiaV5Cache", in_active); Put("CatiaV5Cache1", in_path); return this; }
            public ImportOptionsKit SetIFCFaceOptimization(bool in_state) { Put("IFCFaceOptimization", in_state); return this; }
            public ImportOptionsKit SetPMIDefaultColor(RGBColor in_color, bool in_always_use) { Put("PMIDefaultColor", in_color); Put("PMIDefaultColor1", in_always_use); return this; }
            public ImportOptionsKit SetPMIFlipping(bool in_state) { Put("PMIFlipping", in_state); return this; }
            public ImportOptionsKit SetProEDatum(bool in_state) { Put("ProEDatum", in_state); return this; }
            public ImportOptionsKit SetSTEPOrientationHealing(bool in_state) { Put("STEPOrientationHealing", in_state); return this; }
        }

        public partial class ExportIGESOptionsKit
        {
            public ExportIGESOptionsKit SetAnalyticsAsNURBS(bool in_state) { Put("AnalyticsAsNURBS", in_state); return this; }
        }

        public partial class ExportJTOptionsKit
        {
            public ExportJTOptionsKit SetContent(Enum in_content) { Put("Content", in_content); return this; }
        }

        public partial class ExportParasolidOptionsKit
        {
            public ExportParasolidOptionsKit SetApplication(string in_name) { Put("Application", in_name); return this; }
        }

        public partial class ExportSTEPOptionsKit
        {
            public ExportSTEPOptionsKit SetAnalyticsAsNURBS(bool in_state) { Put("AnalyticsAsNURBS", in_state); return this; }
            public ExportSTEPOptionsKit SetApplication(string in_name) { Put("Application", in_name); return this; }
            public ExportSTEPOptionsKit SetVersion(string in_version) { Put("Version", in_version); return this; }
            public ExportSTEPOptionsKit SetAttributes(bool in_state) { Put("Attributes", in_state); return this; }
            public ExportSTEPOptionsKit SetCurves(bool in_state) { Put("Curves", in_state); return this; }
            public ExportSTEPOptionsKit SetFacetedAsWireframe(bool in_state) { Put("FacetedAsWireframe", in_state); return this; }
            public ExportSTEPOptionsKit SetFormat(Enum in_format) { Put("Format", in_format); return this; }
            public ExportSTEPOptionsKit SetNameShortening(bool in_state) { Put("NameShortening", in_state); return this; }
            public ExportSTEPOptionsKit SetPMI(bool in_state) { Put("PMI", in_state); return this; }
            public ExportSTEPOptionsKit SetPMIAsTessellated(bool in_state) { Put("PMIAsTessellated", in_state); return this; }
        }

        public partial class ExportSTLOptionsKit : Kit { public static ExportSTLOptionsKit GetDefault() => new ExportSTLOptionsKit(); }
        public partial class ExportU3DOptionsKit : Kit { }
        public partial class ExportOBJOptionsKit : Kit { public static ExportOBJOptionsKit GetDefault() => new ExportOBJOptionsKit(); }
        public partial class Export3MFOptionsKit : Kit { public static Export3MFOptionsKit GetDefault() => new Export3MFOptionsKit(); }
        public partial class ExportFBXOptionsKit : Kit { public static ExportFBXOptionsKit GetDefault() => new ExportFBXOptionsKit(); }
        public partial class ExportACISOptionsKit : Kit { public static ExportACISOptionsKit GetDefault() => new ExportACISOptionsKit(); }
        public partial class ExportGLTFOptionsKit : Kit { public static ExportGLTFOptionsKit GetDefault() => new ExportGLTFOptionsKit(); }

        public static partial class File
        {
            /// <summary>Reads no file, so it finds no configurations: the same failure an import reports.</summary>
            public static Configuration[] GetConfigurations(string in_file_name) => throw new IOException("HPS stand-in: cannot read " + in_file_name, NoFiles.ReadResult(in_file_name));
            public static ExportNotifier ExportSTL(CADModel in_cad_model, string in_file_name, ExportSTLOptionsKit in_options) => throw NoFiles.WriteRefused("STL", in_file_name);
            public static ExportNotifier ExportU3D(CADModel in_cad_model, string in_file_name, ExportU3DOptionsKit in_options) => throw NoFiles.WriteRefused("U3D", in_file_name);
            public static ExportNotifier ExportOBJ(CADModel in_cad_model, string in_file_name, ExportOBJOptionsKit in_options) => throw NoFiles.WriteRefused("OBJ", in_file_name);
            public static ExportNotifier Export3MF(CADModel in_cad_model, string in_file_name, Export3MFOptionsKit in_options) => throw NoFiles.WriteRefused("3MF", in_file_name);
            public static ExportNotifier ExportFBX(CADModel in_cad_model, string in_file_name, ExportFBXOptionsKit in_options) => throw NoFiles.WriteRefused("FBX", in_file_name);
            public static ExportNotifier ExportACIS(CADModel in_cad_model, string in_file_name, ExportACISOptionsKit in_options) => throw NoFiles.WriteRefused("ACIS", in_file_name);
            public static ExportNotifier ExportGLTF(CADModel in_cad_model, string in_file_name, ExportGLTFOptionsKit in_options) => throw NoFiles.WriteRefused("glTF", in_file_name);
            public static ExportNotifier ExportVRML(CADModel in_cad_model, string in_file_name) => throw NoFiles.WriteRefused("VRML", in_file_name);
        }
    }

    public partial class AxisTriadControl
    {
        public AxisTriadControl SetPosition(Rectangle in_position) { Seg.SetAttr("Position", in_position); return this; }
        public Rectangle GetPosition() => Seg.Attr<Rectangle>("Position");
        public AxisTriadControl SetSize(float in_size) { Seg.SetAttr("Size", in_size); return this; }
        public AxisTriadControl SetMaterialPalette(string in_palette) { Seg.SetAttr("MaterialPalette", in_palette); return this; }
    }

    public partial class NavigationCubeControl
    {
        public NavigationCubeControl SetPosition(Rectangle in_position) { Seg.SetAttr("Position", in_position); return this; }
        public Rectangle GetPosition() => Seg.Attr<Rectangle>("Position");
        public NavigationCubeControl SetSize(float in_size) { Seg.SetAttr("Size", in_size); return this; }
        public NavigationCubeControl SetMaterialPalette(string in_palette) { Seg.SetAttr("MaterialPalette", in_palette); return this; }
        /// <summary>The face labels, each face in this order, with the text attributes they are drawn with.</summary>
        public NavigationCubeControl SetText(string in_front, string in_back, string in_top, string in_bottom, string in_left, string in_right, TextAttributeKit in_attributes)
        {
            Seg.SetAttr("Text", new[] { in_front, in_back, in_top, in_bottom, in_left, in_right });
            Seg.SetAttr("TextAttributes", in_attributes);
            return this;
        }
        public bool GetText(out string out_front, out string out_back, out string out_top, out string out_bottom, out string out_left, out string out_right,
            out TextAttributeKit out_attributes, out bool out_set)
        {
            var t = Seg.Attr<string[]>("Text") ?? new string[6];
            (out_front, out_back, out_top, out_bottom, out_left, out_right) = (t[0], t[1], t[2], t[3], t[4], t[5]);
            out_attributes = (Seg.Attr<TextAttributeKit>("TextAttributes")?.Copy() as TextAttributeKit) ?? new TextAttributeKit();
            return out_set = Seg.Attr<string[]>("Text") != null;
        }
    }

    public partial class WindowInfoControl
    {
        /// <summary>The stand-in's windows have no physical pixels other than their size.</summary>
        public bool ShowPhysicalPixels(out uint out_width, out uint out_height) => ShowWindowSize(out out_width, out out_height);
    }

    public partial class WindowKey
    {
        public WindowKey SetPostProcessEffects(PostProcessEffectsKit in_kit) { SetAttr("PostProcessEffects", in_kit); return this; }
    }

    public partial class PostProcessEffectsKit
    {
        public PostProcessEffectsKit SetBloom(bool in_state, float in_strength, uint in_blur, PostProcessEffects.Bloom.Shape in_shape) { Put("Bloom", in_state); Put("BloomStrength", in_strength); Put("BloomBlur", in_blur); Put("BloomShape", in_shape); return this; }
        public PostProcessEffectsKit SetAmbientOcclusion(bool in_state, float in_strength, PostProcessEffects.AmbientOcclusion.Quality in_quality) { Put("AmbientOcclusion", in_state); Put("AmbientOcclusionStrength", in_strength); Put("AmbientOcclusionQuality", in_quality); return this; }
    }

    public partial class VisualEffectsKit
    {
        public VisualEffectsKit SetSimpleShadow(bool in_state, uint in_resolution, uint in_blurring, bool in_ignore_transparency) { Put("SimpleShadow", in_state); Put("SimpleShadowResolution", in_resolution); Put("SimpleShadowBlurring", in_blurring); Put("SimpleShadowIgnoreTransparency", in_ignore_transparency); return this; }
        public VisualEffectsKit SetSimpleShadowPlane(Plane in_plane) { Put("SimpleShadowPlane", in_plane); return this; }
        public VisualEffectsKit SetSimpleShadowColor(RGBAColor in_color) { Put("SimpleShadowColor", in_color); return this; }
        public VisualEffectsKit SetShadowMaps(bool in_state, uint in_samples, uint in_resolution, bool in_view_dependent, bool in_jitter) { Put("ShadowMaps", in_state); Put("ShadowMapSamples", in_samples); Put("ShadowMapResolution", in_resolution); Put("ShadowMapViewDependent", in_view_dependent); Put("ShadowMapJitter", in_jitter); return this; }
        public VisualEffectsKit SetSimpleReflection(bool in_state, float in_opacity, uint in_blurring, bool in_fading, float in_attenuation_near, float in_attenuation_far) { Put("SimpleReflection", in_state); Put("SimpleReflectionOpacity", in_opacity); Put("SimpleReflectionBlurring", in_blurring); Put("SimpleReflectionFading", in_fading); Put("SimpleReflectionNear", in_attenuation_near); Put("SimpleReflectionFar", in_attenuation_far); return this; }
        public VisualEffectsKit SetSimpleReflectionPlane(Plane in_plane) { Put("SimpleReflectionPlane", in_plane); return this; }
    }

    public partial class TessellationOptionsKit
    {
        public static TessellationOptionsKit GetDefault() => new TessellationOptionsKit();
        public TessellationOptionsKit SetLevel(Enum in_level) { Put("Level", in_level); return this; }
        public TessellationOptionsKit SetLevel(Enum in_limit_type, double in_limit, double in_angle_tolerance) { Put("Level", in_limit_type); Put("LevelLimit", in_limit); Put("LevelAngleTolerance", in_angle_tolerance); return this; }
        public TessellationOptionsKit SetAccuracy(Enum in_accuracy) { Put("Accuracy", in_accuracy); return this; }
    }

    public partial class TextureOptionsKit
    {
        public TextureOptionsKit SetDecal(bool in_state) { Put("Decal", in_state); return this; }
    }

    public partial class MatrixKit
    {
        public bool IsIdentity() => Empty();
        public bool ShowDeterminant(out float out_determinant) { out_determinant = Determinant(); return true; }
    }

    public partial struct RGBColor
    {
        /// <summary>A colour from hue (degrees), saturation and value (0 to 1).</summary>
        public static RGBColor HSV(float in_hue, float in_saturation, float in_value)
        {
            float h = ((in_hue % 360) + 360) % 360 / 60, c = in_value * in_saturation, x = c * (1 - Math.Abs(h % 2 - 1)), m = in_value - c;
            var (r, g, b) = h < 1 ? (c, x, 0f) : h < 2 ? (x, c, 0f) : h < 3 ? (0f, c, x) : h < 4 ? (0f, x, c) : h < 5 ? (x, 0f, c) : (c, 0f, x);
            return new RGBColor(r + m, g + m, b + m);
        }
        public void ShowHSV(out float out_hue, out float out_saturation, out float out_value)
        {
            float max = Math.Max(red, Math.Max(green, blue)), min = Math.Min(red, Math.Min(green, blue)), d = max - min;
            out_value = max;
            out_saturation = max > 0 ? d / max : 0;
            out_hue = d == 0 ? 0 : max == red ? 60 * (((green - blue) / d % 6 + 6) % 6) : max == green ? 60 * ((blue - red) / d + 2) : 60 * ((red - green) / d + 4);
        }
    }

    public partial struct RGBAColor
    {
        /// <summary>False for the "nothing" colour and any channel outside 0 to 1.</summary>
        public bool IsValid() => new[] { red, green, blue, alpha }.All(v => v >= 0 && v <= 1);
    }

    public partial class CameraKit
    {
        private static Vector Rotate(Vector v, Vector axis, float degrees)
        {
            axis.Normalize();
            double a = degrees * Math.PI / 180, cos = Math.Cos(a), sin = Math.Sin(a);
            return v * (float)cos + axis.Cross(v) * (float)sin + axis * (float)(axis.Dot(v) * (1 - cos));
        }
        /// <summary>Moves the camera round its target: theta degrees about the up vector, then phi about the camera's right axis.</summary>
        public CameraKit Orbit(float in_theta, float in_phi)
        {
            ShowPosition(out var position); ShowTarget(out var target); ShowUpVector(out var up);
            var eye = position - target;
            eye = Rotate(eye, up, in_theta);
            var right = up.Cross(eye);
            eye = Rotate(eye, right, in_phi);
            up = Rotate(up, right, in_phi);
            return SetPosition(target + eye).SetUpVector(up);
        }
        /// <summary>Turns the up vector theta degrees about the line of sight.</summary>
        public CameraKit Roll(float in_theta)
        {
            ShowPosition(out var position); ShowTarget(out var target); ShowUpVector(out var up);
            return SetUpVector(Rotate(up, target - position, in_theta));
        }
    }
}

namespace HPS
{
    public partial class TextKey
    {
        private TextKit K => Kit<TextKit>();
        public bool ShowBold(out bool out_state) => K.Show("Bold", out out_state);
        public bool ShowItalic(out bool out_state) => K.Show("Italic", out out_state);
        public bool ShowOverline(out bool out_state) => K.Show("Overline", out out_state);
        public bool ShowStrikethrough(out bool out_state) => K.Show("Strikethrough", out out_state);
        public bool ShowFont(out string out_name) => K.Show("Font", out out_name);
        public bool ShowSize(out float out_size, out Text.SizeUnits out_units) { K.Show("SizeUnits", out out_units); return K.Show("Size", out out_size); }
        public bool ShowAlignment(out Text.Alignment out_alignment, out Text.ReferenceFrame out_reference_frame, out Text.Justification out_justification)
        {
            K.Show("ReferenceFrame", out out_reference_frame);
            K.Show("Justification", out out_justification);
            return K.Show("Alignment", out out_alignment);
        }
        public bool ShowRegion(out Point[] out_region, out Text.RegionAlignment out_region_alignment, out Text.RegionFitting out_region_fitting,
            out bool out_region_proportional, out bool out_region_text_extents, out bool out_region_adjust_direction)
        {
            K.Show("RegionAlignment", out out_region_alignment);
            K.Show("RegionFitting", out out_region_fitting);
            K.Show("RegionProportional", out out_region_proportional);
            K.Show("RegionTextExtents", out out_region_text_extents);
            K.Show("RegionAdjustDirection", out out_region_adjust_direction);
            var ok = K.Show("Region", out out_region);
            out_region = (Point[])out_region?.Clone() ?? new Point[0];
            return ok;
        }
    }
}
