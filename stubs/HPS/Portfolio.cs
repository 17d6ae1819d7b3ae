// Stand-in for the HOOPS Visualize renderer (HPS): portfolios and their definitions (images, textures, glyphs,
// line patterns, named styles). A definition keeps the kit it was defined with and shows it back by name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace HPS
{
    public static partial class Image
    {
        public enum Format { RGB, RGBA, ARGB32, ARGB32I, Grayscale, Png, Jpeg, Bmp, Targa, Tiff }
        public partial class ImportOptionsKit : ImageImportOptionsKit { }
        public static partial class File { public static ImageKit Import(string in_file_name, ImageImportOptionsKit in_options) => throw new IOException("HPS stand-in: cannot read image " + in_file_name, NoFiles.ReadResult(in_file_name)); }
    }

    public partial class ImageImportOptionsKit : Kit
    {
        public ImageImportOptionsKit SetFormat(Image.Format in_format) { Put("Format", in_format); return this; }
    }

    public partial class ImageKit : Kit
    {
        public ImageKit() { }
        public ImageKit SetData(byte[] in_bytes) { Put("Data", (byte[])in_bytes.Clone()); return this; }
        public ImageKit SetSize(uint in_width, uint in_height) { Put("Width", in_width); Put("Height", in_height); return this; }
        public ImageKit SetCompressionQuality(float in_quality) { Put("CompressionQuality", in_quality); return this; }
        public ImageKit SetDownSampling(bool in_state) { Put("DownSampling", in_state); return this; }
        public ImageKit SetFormat(Image.Format in_format) { Put("Format", in_format); return this; }
        /// <summary>Callers that name the pixel layout with their own enum hand it in as it is.</summary>
        public ImageKit SetFormat(Enum in_format) { Put("Format", in_format); return this; }
        public bool ShowData(out byte[] out_bytes) { var ok = Show("Data", out out_bytes); out_bytes = (byte[])out_bytes?.Clone() ?? new byte[0]; return ok; }
        public bool ShowSize(out uint out_width, out uint out_height) { Show("Width", out out_width); return Show("Height", out out_height); }
        public bool ShowFormat(out Image.Format out_format) => Show("Format", out out_format);

        /// <summary>
        /// Converts the pixels between the raw layouts (Grayscale, RGB, RGBA). The stand-in encodes and decodes no
        /// compressed image (PNG, JPEG, ...), so a conversion from or to one throws.
        /// </summary>
        public ImageKit Convert(Image.Format in_format)
        {
            Show("Format", out Image.Format from);
            if (from == in_format) return this;
            int Channels(Image.Format f) => f == Image.Format.Grayscale ? 1 : f == Image.Format.RGB ? 3 : f == Image.Format.RGBA ? 4 : 0;
            int a = Channels(from), b = Channels(in_format);
            if (a == 0 || b == 0) throw new IOException($"HPS stand-in: cannot convert an image from {from} to {in_format}", IOResult.Failure);
            ShowData(out var data);
            var result = new byte[data.Length / a * b];
            for (int p = 0; p < data.Length / a; p++)
                for (int c = 0; c < b; c++)
                    result[p * b + c] = c == 3 ? (a == 4 ? data[p * a + 3] : (byte)255) : a == 1 ? data[p] : b == 1 ? (byte)((data[p * a] + data[p * a + 1] + data[p * a + 2]) / 3) : data[p * a + c];
            return SetData(result).SetFormat(in_format);
        }
    }

    public partial class TextureOptionsKit : Kit
    {
        public TextureOptionsKit SetParameterizationSource(Material.Texture.Parameterization in_source) { Put("ParameterizationSource", in_source); return this; }
        public TextureOptionsKit SetTiling(Material.Texture.Tiling in_tiling) { Put("Tiling", in_tiling); return this; }
        public TextureOptionsKit SetInterpolationFilter(Material.Texture.Interpolation in_filter) { Put("InterpolationFilter", in_filter); return this; }
        public TextureOptionsKit SetDecimationFilter(Material.Texture.Decimation in_filter) { Put("DecimationFilter", in_filter); return this; }
        /// <summary>Callers that name the filters with their own enums hand them in as they are.</summary>
        public TextureOptionsKit SetInterpolationFilter(Enum in_filter) { Put("InterpolationFilter", in_filter); return this; }
        public TextureOptionsKit SetDecimationFilter(Enum in_filter) { Put("DecimationFilter", in_filter); return this; }
    }

    public partial struct GlyphPoint
    {
        public sbyte x, y;
        public GlyphPoint(sbyte in_x, sbyte in_y) { x = in_x; y = in_y; }
    }

    public static partial class Glyph
    {
        public enum Default { Circle, SolidCircle, SolidBox, SolidDiamond, SolidTriangleLeftV, SolidTriangleRightV, Splat }
    }

    public partial class GlyphElement : Object
    {
        public GlyphElement() : base(IntPtr.Zero, false) { }
        internal readonly Dictionary<string, object> values = new Dictionary<string, object>();
    }

    public partial class LineGlyphElement : GlyphElement
    {
        public LineGlyphElement() { }
        public LineGlyphElement(GlyphPoint[] in_points) { SetPoints(in_points); }
        public LineGlyphElement SetPoints(GlyphPoint[] in_points) { values["Points"] = (GlyphPoint[])in_points.Clone(); return this; }
        public LineGlyphElement SetExplicitColor(RGBAColor in_color) { values["ExplicitColor"] = in_color; return this; }
        /// <summary>Callers name the fill with their own enum; it is kept as given.</summary>
        public LineGlyphElement SetFill(Enum in_fill) { values["Fill"] = in_fill; return this; }
    }

    public partial class GlyphKit : Kit
    {
        /// <summary>A predefined glyph: the kit only records which one (callers name it with their own enum too).</summary>
        public static GlyphKit GetDefault(Enum in_default) { var k = new GlyphKit(); k.Put("Default", in_default); return k; }
        public GlyphKit SetRadius(sbyte in_radius) { Put("Radius", in_radius); return this; }
        public GlyphKit SetOffset(GlyphPoint in_point) { Put("Offset", in_point); return this; }
        public GlyphKit SetElements(GlyphElement[] in_def) { Put("Elements", (GlyphElement[])in_def.Clone()); return this; }
    }

    public partial class LinePatternElement : Object
    {
        public LinePatternElement() : base(IntPtr.Zero, false) { }
        internal float size;
        internal LinePattern.SizeUnits units;
        public LinePatternElement SetSize(float in_size, LinePattern.SizeUnits in_units) { size = in_size; units = in_units; return this; }
        public bool ShowSize(out float out_size, out LinePattern.SizeUnits out_units) { out_size = size; out_units = units; return true; }
    }

    public partial class SolidLinePatternElement : LinePatternElement { }

    public partial class BlankLinePatternElement : LinePatternElement { }

    public partial class GlyphLinePatternElement : LinePatternElement
    {
        internal string source;
        internal float weight;
        internal LinePattern.SizeUnits weightUnits;
        internal LinePattern.InsetBehavior inset;
        public GlyphLinePatternElement SetSource(string in_source) { source = in_source; return this; }
        public GlyphLinePatternElement SetWeight(float in_weight, LinePattern.SizeUnits in_units) { weight = in_weight; weightUnits = in_units; return this; }
        public GlyphLinePatternElement SetInsetBehavior(LinePattern.InsetBehavior in_behavior) { inset = in_behavior; return this; }
    }

    public partial class LinePatternParallelKit : Kit
    {
        public LinePatternParallelKit SetBody(LinePatternElement[] in_body) { Put("Body", (LinePatternElement[])in_body.Clone()); return this; }
        public LinePatternParallelKit SetStartCap(LinePatternElement in_start) { Put("StartCap", in_start); return this; }
        public LinePatternParallelKit SetEndCap(LinePatternElement in_end) { Put("EndCap", in_end); return this; }
        public bool ShowBody(out LinePatternElement[] out_body) { var ok = Show("Body", out out_body); out_body = out_body ?? new LinePatternElement[0]; return ok; }
    }

    public partial class LinePatternKit : Kit
    {
        /// <summary>A predefined pattern: one parallel whose body alternates dashes and gaps (in pixels) as its name says.</summary>
        public static LinePatternKit GetDefault(LinePattern.Default in_default)
        {
            float[] dashes;
            switch (in_default)
            {
                case LinePattern.Default.Dashed: dashes = new float[] { 8, 4 }; break;
                case LinePattern.Default.Dotted: dashes = new float[] { 1, 3 }; break;
                case LinePattern.Default.FineDot: dashes = new float[] { 1, 1 }; break;
                case LinePattern.Default.DashDot: dashes = new float[] { 8, 3, 1, 3 }; break;
                case LinePattern.Default.Dash2Dot: dashes = new float[] { 8, 3, 1, 3, 1, 3 }; break;
                case LinePattern.Default.Dash3Dot: dashes = new float[] { 8, 3, 1, 3, 1, 3, 1, 3 }; break;
                case LinePattern.Default.LongDash: dashes = new float[] { 16, 4 }; break;
                case LinePattern.Default.LongDashShortDash: dashes = new float[] { 16, 3, 6, 3 }; break;
                case LinePattern.Default.LongDash2ShortDash: dashes = new float[] { 16, 3, 6, 3, 6, 3 }; break;
                default: dashes = new float[0]; break;
            }
            var body = dashes.Length == 0
                ? new LinePatternElement[] { new SolidLinePatternElement() }
                : dashes.Select((d, i) => (i % 2 == 0 ? (LinePatternElement)new SolidLinePatternElement() : new BlankLinePatternElement()).SetSize(d, LinePattern.SizeUnits.Pixels)).ToArray();
            var k = new LinePatternKit().SetParallels(new[] { new LinePatternParallelKit().SetBody(body) });
            k.Put("Default", in_default);
            return k;
        }
        public LinePatternKit SetParallels(LinePatternParallelKit[] in_parallels) { Put("Parallels", in_parallels.Select(p => (LinePatternParallelKit)p.Copy()).ToArray()); return this; }
        public LinePatternKit SetParallel(LinePatternParallelKit in_parallel) => SetParallels(new[] { in_parallel });
        public bool ShowParallels(out LinePatternParallelKit[] out_parallels) { var ok = Show("Parallels", out out_parallels); out_parallels = out_parallels ?? new LinePatternParallelKit[0]; return ok; }
    }

    public partial class NamedStyleDefinition : Definition { internal NamedStyleDefinition(Node n) : base(n) { } public NamedStyleDefinition() { } public SegmentKey GetSource() => node?.Target == null ? new SegmentKey() : new SegmentKey(node.Target); }
    public partial class ImageDefinition : Definition { internal ImageDefinition(Node n) : base(n) { } public ImageDefinition() { } public void Show(out ImageKit out_kit) { out_kit = (ImageKit)(node?.Data as ImageKit ?? new ImageKit()).Copy(); } }
    public partial class TextureDefinition : Definition { internal TextureDefinition(Node n) : base(n) { } public TextureDefinition() { } }
    public partial class GlyphDefinition : Definition { internal GlyphDefinition(Node n) : base(n) { } public GlyphDefinition() { } public void Show(out GlyphKit out_kit) { out_kit = (GlyphKit)(node?.Data as GlyphKit ?? new GlyphKit()).Copy(); } }
    public partial class LinePatternDefinition : Definition { internal LinePatternDefinition(Node n) : base(n) { } public LinePatternDefinition() { } public void Show(out LinePatternKit out_kit) { out_kit = (LinePatternKit)(node?.Data as LinePatternKit ?? new LinePatternKit()).Copy(); } }

    /// <summary>A named definition in a portfolio.</summary>
    public partial class Definition : Object
    {
        internal Node node;
        public Definition() : base(IntPtr.Zero, false) { }
        internal Definition(Node n) : this() { node = n; }
        public string Name() => node?.Name ?? string.Empty;
        public override bool Empty() => node == null || node.Deleted;
    }

    public partial class PortfolioKey : Key
    {
        public PortfolioKey() { }
        public PortfolioKey(Key in_that) : base(in_that) { }
        internal PortfolioKey(Node n) : base(n) { }

        private Node Define(Type kind, string name, Kit kit, Node target = null)
        {
            foreach (var old in Live.Children.Where(c => c.Kind == kind && c.Name == name).ToList()) old.Delete();
            return new Node(kind, name, Live) { Data = kit?.Copy(), Target = target };
        }

        private Node Find(Type kind, string name) => node?.Children.FirstOrDefault(c => c.Kind == kind && c.Name == name);
        private T[] All<T>(Type kind, Func<Node, T> wrap) => node?.Children.Where(c => c.Kind == kind).Select(wrap).ToArray() ?? new T[0];

        public ImageDefinition DefineImage(string in_name, ImageKit in_source) => new ImageDefinition(Define(HPS.Type.ImageDefinition, in_name, in_source));
        public TextureDefinition DefineTexture(string in_name, ImageDefinition in_source, TextureOptionsKit in_options) => new TextureDefinition(Define(HPS.Type.TextureDefinition, in_name, in_options, in_source.node));
        public GlyphDefinition DefineGlyph(string in_name, GlyphKit in_source) => new GlyphDefinition(Define(HPS.Type.GlyphDefinition, in_name, in_source));
        public LinePatternDefinition DefineLinePattern(string in_name, LinePatternKit in_source) => new LinePatternDefinition(Define(HPS.Type.LinePatternDefinition, in_name, in_source));
        public NamedStyleDefinition DefineNamedStyle(string in_name, SegmentKey in_style_source) => new NamedStyleDefinition(Define(HPS.Type.NamedStyleDefinition, in_name, null, in_style_source.Live));

        public bool ShowImageDefinition(string in_name, out ImageDefinition out_found) { var n = Find(HPS.Type.ImageDefinition, in_name); out_found = n == null ? new ImageDefinition() : new ImageDefinition(n); return n != null; }
        public bool ShowTextureDefinition(string in_name, out TextureDefinition out_found) { var n = Find(HPS.Type.TextureDefinition, in_name); out_found = n == null ? new TextureDefinition() : new TextureDefinition(n); return n != null; }
        public bool ShowGlyphDefinition(string in_name, out GlyphDefinition out_found) { var n = Find(HPS.Type.GlyphDefinition, in_name); out_found = n == null ? new GlyphDefinition() : new GlyphDefinition(n); return n != null; }
        public bool ShowLinePatternDefinition(string in_name, out LinePatternDefinition out_found) { var n = Find(HPS.Type.LinePatternDefinition, in_name); out_found = n == null ? new LinePatternDefinition() : new LinePatternDefinition(n); return n != null; }
        public bool ShowNamedStyleDefinition(string in_name, out NamedStyleDefinition out_found) { var n = Find(HPS.Type.NamedStyleDefinition, in_name); out_found = n == null ? new NamedStyleDefinition() : new NamedStyleDefinition(n); return n != null; }
        public bool ShowAllImageDefinitions(out ImageDefinition[] out_definitions) { out_definitions = All(HPS.Type.ImageDefinition, n => new ImageDefinition(n)); return out_definitions.Length > 0; }
        public bool ShowAllTextureDefinitions(out TextureDefinition[] out_definitions) { out_definitions = All(HPS.Type.TextureDefinition, n => new TextureDefinition(n)); return out_definitions.Length > 0; }
        public bool ShowAllLinePatternDefinitions(out LinePatternDefinition[] out_definitions) { out_definitions = All(HPS.Type.LinePatternDefinition, n => new LinePatternDefinition(n)); return out_definitions.Length > 0; }
    }
}
