// Stand-in for the HOOPS Visualize renderer (HPS): attribute kits and the segment controls over them. A control
// writes into its segment's attribute kit, so what is set on a segment shows back through control or kit.
using System;
using System.Linq;

namespace HPS
{
    public static partial class Drawing
    {
        public enum ClipSpace { Window, World, Object }
        public enum ClipOperation { Keep, Remove }
        public enum Handedness { None, Left, Right }
        public enum Overlay { None, Default, WithZValues, InPlace }
    }

    public static partial class LinePattern
    {
        public enum SizeUnits { ObjectSpace, SubscreenRelative, WindowRelative, WorldSpace, Points, Pixels, ScaleFactor, WorldDistance, LinePattern }
        public enum Cap { Butt, Square, Round, Mitre }
        public enum Join { Mitre, Round, Bevel }
        public enum InsetBehavior { Overlap, Trim, ScaleBody }
        public enum Modifier { GlyphName, Enumerated }
        public enum Default { Solid, DashDot, Dashed, Dotted, Dash2Dot, Dash3Dot, LongDash, LongDashShortDash, LongDash2ShortDash, FineDot, Solid1PixelWeight }
    }

    public static partial class Material
    {
        public enum Type { None, Texture, RGBColor, RGBAColor, MaterialIndex, MaterialKit, InterpolatedTexture, InterpolatedIndex, Kit = MaterialKit, ModulatedTexture = 8, CubeMapName, ModulatedCubeMap }
        public enum Channel { DiffuseColor, DiffuseTexture }

        public static partial class Texture
        {
            public enum Parameterization { UV, BottomLeftClamp, DrawingDimensions, PhysicalReflection }
            public enum Tiling { Repeat, Clamp, Reflect, None }
            public enum Interpolation { None, Bilinear }
            public enum Decimation { None, Anisotropic }
            public enum Channel { DiffuseColor, Environment }
        }
    }

    /// <summary>Base of the controls: a view onto one attribute kit of one segment.</summary>
    public partial class Control : Object
    {
        internal readonly SegmentKey seg;
        internal readonly string attr;
        internal Control(SegmentKey segment, string attribute) : base(IntPtr.Zero, false) { seg = segment; attr = attribute; }
        public override Type ObjectType() => HPS.Type.Control;
        internal Kit KitOf(Func<Kit> make)
        {
            var n = seg.Live;
            if (!(n.Attrs.TryGetValue(attr, out var v) && v is Kit k)) n.Attrs[attr] = k = make();
            return k;
        }
    }

    public partial class Control<TSelf, TKit> : Control where TSelf : Control<TSelf, TKit> where TKit : Kit, new()
    {
        internal Control(SegmentKey segment, string attribute) : base(segment, attribute) { }
        internal TKit K => (TKit)KitOf(() => new TKit());
        internal TSelf Set(string key, object value) { K.Put(key, value); return (TSelf)this; }
        internal TSelf Unset(string key) { K.Remove(key); return (TSelf)this; }
        internal bool Get<T>(string key, out T value) { value = default(T); return seg.node != null && seg.Attr<TKit>(attr) is TKit k && k.Show(key, out value); }
        public TSelf Set(TKit in_kit) { foreach (var kv in in_kit.bag) K.Put(kv.Key, kv.Value); return (TSelf)this; }
        public bool Show(out TKit out_kit) => seg.ShowAttr(attr, out out_kit);
        public TSelf UnsetEverything() { seg.UnsetAttr(attr); return (TSelf)this; }
    }

    public partial class VisibilityKit : Kit
    {
        public VisibilityKit SetFaces(bool in_state) { Put("Faces", in_state); return this; }
        public bool ShowFaces(out bool out_state) => Show("Faces", out out_state);
        public VisibilityKit UnsetFaces() { Remove("Faces"); return this; }
        public VisibilityKit SetLines(bool in_state) { Put("Lines", in_state); return this; }
        public bool ShowLines(out bool out_state) => Show("Lines", out out_state);
        public VisibilityKit UnsetLines() { Remove("Lines"); return this; }
        public VisibilityKit SetMarkers(bool in_state) { Put("Markers", in_state); return this; }
        public bool ShowMarkers(out bool out_state) => Show("Markers", out out_state);
        public VisibilityKit UnsetMarkers() { Remove("Markers"); return this; }
        public VisibilityKit SetText(bool in_state) { Put("Text", in_state); return this; }
        public bool ShowText(out bool out_state) => Show("Text", out out_state);
        public VisibilityKit UnsetText() { Remove("Text"); return this; }
        public VisibilityKit SetVertices(bool in_state) { Put("Vertices", in_state); return this; }
        public bool ShowVertices(out bool out_state) => Show("Vertices", out out_state);
        public VisibilityKit UnsetVertices() { Remove("Vertices"); return this; }
        public VisibilityKit SetCuttingSections(bool in_state) { Put("CuttingSections", in_state); return this; }
        public bool ShowCuttingSections(out bool out_state) => Show("CuttingSections", out out_state);
        public VisibilityKit UnsetCuttingSections() { Remove("CuttingSections"); return this; }
        public VisibilityKit SetShadowCasting(bool in_state) { Put("ShadowCasting", in_state); return this; }
        public bool ShowShadowCasting(out bool out_state) => Show("ShadowCasting", out out_state);
        public VisibilityKit UnsetShadowCasting() { Remove("ShadowCasting"); return this; }
        public VisibilityKit SetShadowEmitting(bool in_state) { Put("ShadowEmitting", in_state); return this; }
        public bool ShowShadowEmitting(out bool out_state) => Show("ShadowEmitting", out out_state);
        public VisibilityKit UnsetShadowEmitting() { Remove("ShadowEmitting"); return this; }
        public VisibilityKit SetShadowReceiving(bool in_state) { Put("ShadowReceiving", in_state); return this; }
        public bool ShowShadowReceiving(out bool out_state) => Show("ShadowReceiving", out out_state);
        public VisibilityKit UnsetShadowReceiving() { Remove("ShadowReceiving"); return this; }
        public VisibilityKit SetWindows(bool in_state) { Put("Windows", in_state); return this; }
        public bool ShowWindows(out bool out_state) => Show("Windows", out out_state);
        public VisibilityKit UnsetWindows() { Remove("Windows"); return this; }
        public VisibilityKit SetPerimeterEdges(bool in_state) { Put("PerimeterEdges", in_state); return this; }
        public bool ShowPerimeterEdges(out bool out_state) => Show("PerimeterEdges", out out_state);
        public VisibilityKit UnsetPerimeterEdges() { Remove("PerimeterEdges"); return this; }
        public VisibilityKit SetInteriorSilhouetteEdges(bool in_state) { Put("InteriorSilhouetteEdges", in_state); return this; }
        public bool ShowInteriorSilhouetteEdges(out bool out_state) => Show("InteriorSilhouetteEdges", out out_state);
        public VisibilityKit UnsetInteriorSilhouetteEdges() { Remove("InteriorSilhouetteEdges"); return this; }
        public VisibilityKit SetHardEdges(bool in_state) { Put("HardEdges", in_state); return this; }
        public bool ShowHardEdges(out bool out_state) => Show("HardEdges", out out_state);
        public VisibilityKit UnsetHardEdges() { Remove("HardEdges"); return this; }
        public VisibilityKit SetAdjacentEdges(bool in_state) { Put("AdjacentEdges", in_state); return this; }
        public bool ShowAdjacentEdges(out bool out_state) => Show("AdjacentEdges", out out_state);
        public VisibilityKit UnsetAdjacentEdges() { Remove("AdjacentEdges"); return this; }
        public VisibilityKit SetNonCulledEdges(bool in_state) { Put("NonCulledEdges", in_state); return this; }
        public bool ShowNonCulledEdges(out bool out_state) => Show("NonCulledEdges", out out_state);
        public VisibilityKit UnsetNonCulledEdges() { Remove("NonCulledEdges"); return this; }
        public VisibilityKit SetMeshQuadEdges(bool in_state) { Put("MeshQuadEdges", in_state); return this; }
        public bool ShowMeshQuadEdges(out bool out_state) => Show("MeshQuadEdges", out out_state);
        public VisibilityKit UnsetMeshQuadEdges() { Remove("MeshQuadEdges"); return this; }
        public VisibilityKit SetGenericEdges(bool in_state) { Put("GenericEdges", in_state); return this; }
        public bool ShowGenericEdges(out bool out_state) => Show("GenericEdges", out out_state);
        public VisibilityKit UnsetGenericEdges() { Remove("GenericEdges"); return this; }
        public VisibilityKit SetCutFaces(bool in_state) { Put("CutFaces", in_state); return this; }
        public bool ShowCutFaces(out bool out_state) => Show("CutFaces", out out_state);
        public VisibilityKit UnsetCutFaces() { Remove("CutFaces"); return this; }
        public VisibilityKit SetCutEdges(bool in_state) { Put("CutEdges", in_state); return this; }
        public bool ShowCutEdges(out bool out_state) => Show("CutEdges", out out_state);
        public VisibilityKit UnsetCutEdges() { Remove("CutEdges"); return this; }
        public VisibilityKit SetFaceLights(bool in_state) { Put("FaceLights", in_state); return this; }
        public bool ShowFaceLights(out bool out_state) => Show("FaceLights", out out_state);
        public VisibilityKit UnsetFaceLights() { Remove("FaceLights"); return this; }
        public VisibilityKit SetEdgeLights(bool in_state) { Put("EdgeLights", in_state); return this; }
        public bool ShowEdgeLights(out bool out_state) => Show("EdgeLights", out out_state);
        public VisibilityKit UnsetEdgeLights() { Remove("EdgeLights"); return this; }
        public VisibilityKit SetMarkerLights(bool in_state) { Put("MarkerLights", in_state); return this; }
        public bool ShowMarkerLights(out bool out_state) => Show("MarkerLights", out out_state);
        public VisibilityKit UnsetMarkerLights() { Remove("MarkerLights"); return this; }
        internal static readonly string[] All = { "Faces", "Lines", "Edges", "Markers", "Text", "Lights", "Vertices", "CuttingSections", "ShadowCasting", "ShadowEmitting", "ShadowReceiving", "Windows", "PerimeterEdges", "InteriorSilhouetteEdges", "HardEdges", "AdjacentEdges", "NonCulledEdges", "MeshQuadEdges", "GenericEdges", "CutFaces", "CutEdges", "FaceLights", "EdgeLights", "MarkerLights" };
    }

    public partial class VisibilityControl : Control<VisibilityControl, VisibilityKit>
    {
        internal VisibilityControl(SegmentKey s) : base(s, "Visibility") { }
        public VisibilityControl SetFaces(bool in_state) => Set("Faces", in_state);
        public bool ShowFaces(out bool out_state) => Get("Faces", out out_state);
        public VisibilityControl UnsetFaces() => Unset("Faces");
        public VisibilityControl SetLines(bool in_state) => Set("Lines", in_state);
        public bool ShowLines(out bool out_state) => Get("Lines", out out_state);
        public VisibilityControl UnsetLines() => Unset("Lines");
        public VisibilityControl SetEdges(bool in_state) => Set("Edges", in_state);
        public VisibilityControl UnsetEdges() => Unset("Edges");
        public VisibilityControl SetMarkers(bool in_state) => Set("Markers", in_state);
        public VisibilityControl UnsetMarkers() => Unset("Markers");
        public VisibilityControl SetText(bool in_state) => Set("Text", in_state);
        public bool ShowText(out bool out_state) => Get("Text", out out_state);
        public VisibilityControl UnsetText() => Unset("Text");
        public VisibilityControl SetLights(bool in_state) => Set("Lights", in_state);
        public VisibilityControl SetVertices(bool in_state) => Set("Vertices", in_state);
        public bool ShowVertices(out bool out_state) => Get("Vertices", out out_state);
        public VisibilityControl UnsetVertices() => Unset("Vertices");
        public VisibilityControl SetCuttingSections(bool in_state) => Set("CuttingSections", in_state);
        public VisibilityControl UnsetCuttingSections() => Unset("CuttingSections");
        public VisibilityControl SetShadowCasting(bool in_state) => Set("ShadowCasting", in_state);
        public VisibilityControl UnsetShadowCasting() => Unset("ShadowCasting");
        public VisibilityControl SetShadowEmitting(bool in_state) => Set("ShadowEmitting", in_state);
        public VisibilityControl UnsetShadowEmitting() => Unset("ShadowEmitting");
        public VisibilityControl SetShadowReceiving(bool in_state) => Set("ShadowReceiving", in_state);
        public VisibilityControl UnsetShadowReceiving() => Unset("ShadowReceiving");
        public VisibilityControl SetWindows(bool in_state) => Set("Windows", in_state);
        public bool ShowWindows(out bool out_state) => Get("Windows", out out_state);
        public VisibilityControl UnsetWindows() => Unset("Windows");
        public VisibilityControl SetPerimeterEdges(bool in_state) => Set("PerimeterEdges", in_state);
        public VisibilityControl UnsetPerimeterEdges() => Unset("PerimeterEdges");
        public VisibilityControl SetInteriorSilhouetteEdges(bool in_state) => Set("InteriorSilhouetteEdges", in_state);
        public VisibilityControl UnsetInteriorSilhouetteEdges() => Unset("InteriorSilhouetteEdges");
        public VisibilityControl SetHardEdges(bool in_state) => Set("HardEdges", in_state);
        public bool ShowHardEdges(out bool out_state) => Get("HardEdges", out out_state);
        public VisibilityControl UnsetHardEdges() => Unset("HardEdges");
        public VisibilityControl SetAdjacentEdges(bool in_state) => Set("AdjacentEdges", in_state);
        public VisibilityControl UnsetAdjacentEdges() => Unset("AdjacentEdges");
        public VisibilityControl SetNonCulledEdges(bool in_state) => Set("NonCulledEdges", in_state);
        public VisibilityControl UnsetNonCulledEdges() => Unset("NonCulledEdges");
        public VisibilityControl SetMeshQuadEdges(bool in_state) => Set("MeshQuadEdges", in_state);
        public VisibilityControl UnsetMeshQuadEdges() => Unset("MeshQuadEdges");
        public VisibilityControl SetGenericEdges(bool in_state) => Set("GenericEdges", in_state);
        public VisibilityControl UnsetGenericEdges() => Unset("GenericEdges");
        public VisibilityControl SetCutFaces(bool in_state) => Set("CutFaces", in_state);
        public VisibilityControl UnsetCutFaces() => Unset("CutFaces");
        public VisibilityControl SetCutEdges(bool in_state) => Set("CutEdges", in_state);
        public VisibilityControl UnsetCutEdges() => Unset("CutEdges");
        public VisibilityControl SetFaceLights(bool in_state) => Set("FaceLights", in_state);
        public VisibilityControl UnsetFaceLights() => Unset("FaceLights");
        public VisibilityControl SetEdgeLights(bool in_state) => Set("EdgeLights", in_state);
        public VisibilityControl UnsetEdgeLights() => Unset("EdgeLights");
        public VisibilityControl SetMarkerLights(bool in_state) => Set("MarkerLights", in_state);
        public VisibilityControl UnsetMarkerLights() => Unset("MarkerLights");
        public VisibilityControl SetEverything(bool in_state) { foreach (var n in VisibilityKit.All) Set(n, in_state); return this; }
        public VisibilityControl SetGeometry(bool in_state) { foreach (var n in new[] { "Faces", "Lines", "Edges", "Markers", "Text", "Vertices" }) Set(n, in_state); return this; }
    }

    public partial class MaterialMappingKit : Kit
    {
        public bool ShowLineColor(out Material.Type out_type, out RGBAColor out_rgba_color, out float out_value) => ShowColor("LineColor", out out_type, out out_rgba_color, out out_value);
        public bool ShowTextColor(out Material.Type out_type, out RGBAColor out_rgba_color, out float out_value) => ShowColor("TextColor", out out_type, out out_rgba_color, out out_value);
        /// <summary>The diffuse colour or texture set for faces (texture layers other than 0 are not kept).</summary>
        public bool ShowFaceChannel(Material.Channel in_channel, out Material.Type out_type, out RGBAColor out_color, out string out_texture_name, out MatrixKit out_texture_matrix)
        {
            out_texture_matrix = new MatrixKit();
            return ShowFaceChannel(in_channel, 0, out out_type, out out_color, out out_texture_name, out float _);
        }
        public bool ShowFaceChannel(Material.Channel in_channel, ulong in_layer, out Material.Type out_type, out RGBAColor out_color, out string out_texture_name, out float out_value)
        {
            out_texture_name = string.Empty;
            if (in_channel == Material.Channel.DiffuseTexture || !Has("FaceColor"))
            {
                bool tex = in_layer == 0 && Show("FaceTexture", out out_texture_name);
                out_type = tex ? Material.Type.Texture : Material.Type.None;
                out_color = default(RGBAColor);
                out_value = 0;
                out_texture_name = out_texture_name ?? string.Empty;
                if (tex || in_channel == Material.Channel.DiffuseTexture) return tex;
            }
            return ShowColor("FaceColor", out out_type, out out_color, out out_value);
        }
        internal bool ShowColor(string key, out Material.Type type, out RGBAColor color, out float value)
        {
            value = 0;
            bool ok = Show(key, out color);
            type = ok ? Material.Type.RGBAColor : Material.Type.None;
            return ok;
        }
    }

    public partial class MaterialMappingControl : Control<MaterialMappingControl, MaterialMappingKit>
    {
        internal MaterialMappingControl(SegmentKey s) : base(s, "MaterialMapping") { }
        public MaterialMappingControl SetFaceColor(RGBAColor in_rgba_color) => Set("FaceColor", in_rgba_color);
        public MaterialMappingControl SetLineColor(RGBAColor in_rgba_color) => Set("LineColor", in_rgba_color);
        public MaterialMappingControl SetEdgeColor(RGBAColor in_rgba_color) => Set("EdgeColor", in_rgba_color);
        public MaterialMappingControl SetTextColor(RGBAColor in_rgba_color) => Set("TextColor", in_rgba_color);
        public MaterialMappingControl SetMarkerColor(RGBAColor in_rgba_color) => Set("MarkerColor", in_rgba_color);
        public MaterialMappingControl SetFaceTexture(string in_texture_name) => Set("FaceTexture", in_texture_name);
        public MaterialMappingControl SetAmbientLightColor(RGBAColor in_rgba_color) => Set("AmbientLightColor", in_rgba_color);
        public MaterialMappingControl SetLightColor(RGBAColor in_rgba_color) => Set("LightColor", in_rgba_color);
        public MaterialMappingControl SetWindowColor(RGBAColor in_rgba_color) => Set("WindowColor", in_rgba_color);
        public MaterialMappingControl SetWindowContrastColor(RGBAColor in_rgba_color) => Set("WindowContrastColor", in_rgba_color);
        public MaterialMappingControl SetFaceMaterial(MaterialKit in_material) => Set("FaceMaterial", in_material);
        public MaterialMappingControl UnsetFaceMaterial() { Unset("FaceColor"); Unset("FaceTexture"); return Unset("FaceAlpha"); }
        public MaterialMappingControl SetVertexColor(RGBAColor in_rgba_color) => Set("VertexColor", in_rgba_color);
        public MaterialMappingControl SetVertexAlpha(float in_alpha) => Set("VertexAlpha", in_alpha);
        public MaterialMappingControl SetFaceAlpha(float in_alpha) => Set("FaceAlpha", in_alpha);
        public MaterialMappingControl SetCutFaceColor(RGBAColor in_rgba_color) => Set("CutFaceColor", in_rgba_color);
        public MaterialMappingControl SetCutEdgeColor(RGBAColor in_rgba_color) => Set("CutEdgeColor", in_rgba_color);
        public MaterialMappingControl SetFrontFaceColor(RGBAColor in_rgba_color) => Set("FrontFaceColor", in_rgba_color);
        public MaterialMappingControl SetBackFaceColor(RGBAColor in_rgba_color) => Set("BackFaceColor", in_rgba_color);
        public MaterialMappingControl UnsetLineColor() => Unset("LineColor");
        public bool ShowLineColor(out Material.Type out_type, out RGBAColor out_rgba_color, out float out_value) => ShowColor("LineColor", out out_type, out out_rgba_color, out out_value);
        public bool ShowTextColor(out Material.Type out_type, out RGBAColor out_rgba_color, out float out_value) => ShowColor("TextColor", out out_type, out out_rgba_color, out out_value);
        public bool ShowFaceChannel(Material.Channel in_channel, out Material.Type out_type, out RGBAColor out_color, out string out_texture_name, out MatrixKit out_texture_matrix)
            => Show(out MaterialMappingKit k) & k.ShowFaceChannel(in_channel, out out_type, out out_color, out out_texture_name, out out_texture_matrix);
        public bool ShowFaceChannel(Material.Channel in_channel, ulong in_layer, out Material.Type out_type, out RGBAColor out_color, out string out_texture_name, out float out_value)
            => Show(out MaterialMappingKit k) & k.ShowFaceChannel(in_channel, in_layer, out out_type, out out_color, out out_texture_name, out out_value);
        private bool ShowColor(string key, out Material.Type type, out RGBAColor color, out float value)
        {
            value = 0;
            bool ok = Get(key, out color);
            type = ok ? Material.Type.RGBAColor : Material.Type.None;
            return ok;
        }
    }

    /// <summary>A 4x4 matrix in row-vector order (a point is transformed as p * M), elements row by row.</summary>
    public partial class MatrixKit : Kit
    {
        internal float[] m = Identity();

        public MatrixKit() { }
        public MatrixKit(float[] in_matrix_source) { SetElements(in_matrix_source); }
        public MatrixKit(MatrixKit in_that) { CopyFrom(in_that); }

        private static float[] Identity() => new float[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
        internal override void CopyFrom(Object other) { if (other is MatrixKit k && !ReferenceEquals(k, this)) { base.CopyFrom(other); m = (float[])k.m.Clone(); } }

        public static MatrixKit GetDefault() => new MatrixKit();
        public override bool Empty() => m.SequenceEqual(Identity());
        public override void Reset() { m = Identity(); }
        public MatrixKit SetElements(float[] in_values) { if (in_values == null || in_values.Length != 16) throw new ArgumentException("HPS: a matrix has 16 elements."); m = (float[])in_values.Clone(); return this; }
        public MatrixKit SetElement(ulong in_index, float in_value) { m[in_index] = in_value; return this; }
        public bool ShowElements(out float[] out_matrix) { out_matrix = (float[])m.Clone(); return true; }
        public bool ShowElement(ulong in_index, out float out_value) { out_value = m[in_index]; return true; }
        public float Determinant() => Det4(m);
        public MatrixKit Multiply(MatrixKit in_right) => new MatrixKit(Mul(m, in_right.m));
        public MatrixKit MultiplyAndAssign(MatrixKit in_right) { m = Mul(m, in_right.m); return this; }
        public MatrixKit MultiplyAndAssign(float in_scalar) { m = m.Select(v => v * in_scalar).ToArray(); return this; }
        public static MatrixKit operator *(MatrixKit a, MatrixKit b) => a.Multiply(b);
        public static Point operator *(MatrixKit a, Point p) => a.Transform(p);
        public static Vector operator *(MatrixKit a, Vector v) => a.Transform(v);
        public static bool operator ==(MatrixKit a, MatrixKit b) => a is null ? b is null : b is object && a.m.SequenceEqual(b.m);
        public static bool operator !=(MatrixKit a, MatrixKit b) => !(a == b);
        public override bool Equals(object o) => o is MatrixKit k && k == this;
        public override int GetHashCode() => m.Aggregate(17, (h, v) => h * 31 + v.GetHashCode());

        public MatrixKit Translate(float x, float y, float z) => MultiplyAndAssign(new MatrixKit(new float[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, x, y, z, 1 }));
        public MatrixKit Scale(float x, float y, float z) => MultiplyAndAssign(new MatrixKit(new float[] { x, 0, 0, 0, 0, y, 0, 0, 0, 0, z, 0, 0, 0, 0, 1 }));
        /// <summary>Rotation by degrees about x, then y, then z.</summary>
        public MatrixKit Rotate(float x, float y, float z)
        {
            MatrixKit R(float deg, int axis)
            {
                double r = deg * Math.PI / 180; float c = (float)Math.Cos(r), s = (float)Math.Sin(r);
                switch (axis)
                {
                    case 0: return new MatrixKit(new float[] { 1, 0, 0, 0, 0, c, s, 0, 0, -s, c, 0, 0, 0, 0, 1 });
                    case 1: return new MatrixKit(new float[] { c, 0, -s, 0, 0, 1, 0, 0, s, 0, c, 0, 0, 0, 0, 1 });
                    default: return new MatrixKit(new float[] { c, s, 0, 0, -s, c, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 });
                }
            }
            return MultiplyAndAssign(R(x, 0)).MultiplyAndAssign(R(y, 1)).MultiplyAndAssign(R(z, 2));
        }
        public MatrixKit RotateOffAxis(Vector in_vector, float in_theta)
        {
            var a = new Vector(in_vector.x, in_vector.y, in_vector.z).Normalize();
            double r = in_theta * Math.PI / 180; float c = (float)Math.Cos(r), s = (float)Math.Sin(r), t = 1 - c;
            return MultiplyAndAssign(new MatrixKit(new float[]
            {
                t * a.x * a.x + c, t * a.x * a.y + s * a.z, t * a.x * a.z - s * a.y, 0,
                t * a.x * a.y - s * a.z, t * a.y * a.y + c, t * a.y * a.z + s * a.x, 0,
                t * a.x * a.z + s * a.y, t * a.y * a.z - s * a.x, t * a.z * a.z + c, 0,
                0, 0, 0, 1
            }));
        }
        public Point Transform(Point p)
        {
            float x = p.x * m[0] + p.y * m[4] + p.z * m[8] + m[12], y = p.x * m[1] + p.y * m[5] + p.z * m[9] + m[13];
            float z = p.x * m[2] + p.y * m[6] + p.z * m[10] + m[14], w = p.x * m[3] + p.y * m[7] + p.z * m[11] + m[15];
            return w != 0 && w != 1 ? new Point(x / w, y / w, z / w) : new Point(x, y, z);
        }
        public Point[] Transform(Point[] points) => points.Select(Transform).ToArray();
        public Vector Transform(Vector v) => new Vector(v.x * m[0] + v.y * m[4] + v.z * m[8], v.x * m[1] + v.y * m[5] + v.z * m[9], v.x * m[2] + v.y * m[6] + v.z * m[10]);
        public Plane Transform(Plane p)
        {
            // A plane transforms with the inverse transpose.
            var inv = new float[16];
            if (!Invert(m, inv)) return p;
            return new Plane(inv[0] * p.a + inv[1] * p.b + inv[2] * p.c + inv[3] * p.d, inv[4] * p.a + inv[5] * p.b + inv[6] * p.c + inv[7] * p.d,
                inv[8] * p.a + inv[9] * p.b + inv[10] * p.c + inv[11] * p.d, inv[12] * p.a + inv[13] * p.b + inv[14] * p.c + inv[15] * p.d);
        }
        /// <summary>The inverse; a singular matrix gives the identity, as ShowInverse reports it.</summary>
        public MatrixKit Invert() { ShowInverse(out var inverse); return inverse; }
        public bool ShowInverse(out MatrixKit out_matrix)
        {
            var inv = new float[16];
            bool ok = Invert(m, inv);
            out_matrix = ok ? new MatrixKit(inv) : new MatrixKit();
            return ok;
        }

        internal static float[] Mul(float[] a, float[] b)
        {
            var r = new float[16];
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    r[i * 4 + j] = a[i * 4] * b[j] + a[i * 4 + 1] * b[4 + j] + a[i * 4 + 2] * b[8 + j] + a[i * 4 + 3] * b[12 + j];
            return r;
        }

        private static float Det4(float[] a)
        {
            var inv = new float[16];
            Cofactors(a, inv);
            return a[0] * inv[0] + a[1] * inv[4] + a[2] * inv[8] + a[3] * inv[12];
        }

        internal static bool Invert(float[] a, float[] inv)
        {
            Cofactors(a, inv);
            double det = a[0] * inv[0] + a[1] * inv[4] + a[2] * inv[8] + a[3] * inv[12];
            if (Math.Abs(det) < 1e-30) return false;
            for (int i = 0; i < 16; i++) inv[i] = (float)(inv[i] / det);
            return true;
        }

        /// <summary>Adjugate of a 4x4 matrix (transposed cofactors), laid out like the input.</summary>
        private static void Cofactors(float[] m, float[] inv)
        {
            inv[0] = m[5] * m[10] * m[15] - m[5] * m[11] * m[14] - m[9] * m[6] * m[15] + m[9] * m[7] * m[14] + m[13] * m[6] * m[11] - m[13] * m[7] * m[10];
            inv[4] = -m[4] * m[10] * m[15] + m[4] * m[11] * m[14] + m[8] * m[6] * m[15] - m[8] * m[7] * m[14] - m[12] * m[6] * m[11] + m[12] * m[7] * m[10];
            inv[8] = m[4] * m[9] * m[15] - m[4] * m[11] * m[13] - m[8] * m[5] * m[15] + m[8] * m[7] * m[13] + m[12] * m[5] * m[11] - m[12] * m[7] * m[9];
            inv[12] = -m[4] * m[9] * m[14] + m[4] * m[10] * m[13] + m[8] * m[5] * m[14] - m[8] * m[6] * m[13] - m[12] * m[5] * m[10] + m[12] * m[6] * m[9];
            inv[1] = -m[1] * m[10] * m[15] + m[1] * m[11] * m[14] + m[9] * m[2] * m[15] - m[9] * m[3] * m[14] - m[13] * m[2] * m[11] + m[13] * m[3] * m[10];
            inv[5] = m[0] * m[10] * m[15] - m[0] * m[11] * m[14] - m[8] * m[2] * m[15] + m[8] * m[3] * m[14] + m[12] * m[2] * m[11] - m[12] * m[3] * m[10];
            inv[9] = -m[0] * m[9] * m[15] + m[0] * m[11] * m[13] + m[8] * m[1] * m[15] - m[8] * m[3] * m[13] - m[12] * m[1] * m[11] + m[12] * m[3] * m[9];
            inv[13] = m[0] * m[9] * m[14] - m[0] * m[10] * m[13] - m[8] * m[1] * m[14] + m[8] * m[2] * m[13] + m[12] * m[1] * m[10] - m[12] * m[2] * m[9];
            inv[2] = m[1] * m[6] * m[15] - m[1] * m[7] * m[14] - m[5] * m[2] * m[15] + m[5] * m[3] * m[14] + m[13] * m[2] * m[7] - m[13] * m[3] * m[6];
            inv[6] = -m[0] * m[6] * m[15] + m[0] * m[7] * m[14] + m[4] * m[2] * m[15] - m[4] * m[3] * m[14] - m[12] * m[2] * m[7] + m[12] * m[3] * m[6];
            inv[10] = m[0] * m[5] * m[15] - m[0] * m[7] * m[13] - m[4] * m[1] * m[15] + m[4] * m[3] * m[13] + m[12] * m[1] * m[7] - m[12] * m[3] * m[5];
            inv[14] = -m[0] * m[5] * m[14] + m[0] * m[6] * m[13] + m[4] * m[1] * m[14] - m[4] * m[2] * m[13] - m[12] * m[1] * m[6] + m[12] * m[2] * m[5];
            inv[3] = -m[1] * m[6] * m[11] + m[1] * m[7] * m[10] + m[5] * m[2] * m[11] - m[5] * m[3] * m[10] - m[9] * m[2] * m[7] + m[9] * m[3] * m[6];
            inv[7] = m[0] * m[6] * m[11] - m[0] * m[7] * m[10] - m[4] * m[2] * m[11] + m[4] * m[3] * m[10] + m[8] * m[2] * m[7] - m[8] * m[3] * m[6];
            inv[11] = -m[0] * m[5] * m[11] + m[0] * m[7] * m[9] + m[4] * m[1] * m[11] - m[4] * m[3] * m[9] - m[8] * m[1] * m[7] + m[8] * m[3] * m[5];
            inv[15] = m[0] * m[5] * m[10] - m[0] * m[6] * m[9] - m[4] * m[1] * m[10] + m[4] * m[2] * m[9] + m[8] * m[1] * m[6] - m[8] * m[2] * m[5];
        }
    }

    public partial class ModellingMatrixControl : Control
    {
        internal ModellingMatrixControl(SegmentKey s) : base(s, "ModellingMatrix") { }
        internal MatrixKit M => (MatrixKit)KitOf(() => new MatrixKit());
        public ModellingMatrixControl SetElements(float[] in_values) { M.SetElements(in_values); return this; }
        public bool ShowElements(out float[] out_matrix) { bool ok = seg.Attr<MatrixKit>(attr) != null; M.ShowElements(out out_matrix); return ok; }
        public bool ShowElement(ulong in_index, out float out_value) { out_value = 0; var k = seg.Attr<MatrixKit>(attr); return k != null && k.ShowElement(in_index, out out_value); }
        public ModellingMatrixControl Translate(float x, float y, float z) { M.Translate(x, y, z); return this; }
        public ModellingMatrixControl Scale(float x, float y, float z) { M.Scale(x, y, z); return this; }
        public ModellingMatrixControl Rotate(float x, float y, float z) { M.Rotate(x, y, z); return this; }
        public ModellingMatrixControl Concatenate(MatrixKit in_kit) { M.MultiplyAndAssign(in_kit); return this; }
    }

    public partial class DrawingAttributeKit : Kit
    {
        public bool ShowDepthRange(out float out_near, out float out_far) { Show("DepthNear", out out_near); return Show("DepthFar", out out_far); }
        public bool ShowOverlay(out Drawing.Overlay out_overlay) => Show("Overlay", out out_overlay);
    }

    public partial class DrawingAttributeControl : Control<DrawingAttributeControl, DrawingAttributeKit>
    {
        internal DrawingAttributeControl(SegmentKey s) : base(s, "DrawingAttribute") { }
        public DrawingAttributeControl SetDepthRange(float in_near, float in_far) { Set("DepthNear", in_near); return Set("DepthFar", in_far); }
        public bool ShowDepthRange(out float out_near, out float out_far) { Get("DepthNear", out out_near); return Get("DepthFar", out out_far); }
        public DrawingAttributeControl SetClipRegion(Point[][] in_loops, Drawing.ClipSpace in_space, Drawing.ClipOperation in_operation)
        { Set("ClipRegion", in_loops.Select(l => (Point[])l.Clone()).ToArray()); Set("ClipSpace", in_space); return Set("ClipOperation", in_operation); }
        public DrawingAttributeControl SetClipRegion(Point[] in_points, Drawing.ClipSpace in_space, Drawing.ClipOperation in_operation) => SetClipRegion(new[] { in_points }, in_space, in_operation);
        public bool ShowClipRegion(out Point[][] out_loops, out Drawing.ClipSpace out_space, out Drawing.ClipOperation out_operation)
        { Get("ClipSpace", out out_space); Get("ClipOperation", out out_operation); return Get("ClipRegion", out out_loops); }
        public DrawingAttributeControl SetOverlay(Drawing.Overlay in_overlay) => Set("Overlay", in_overlay);
        public DrawingAttributeControl SetPolygonHandedness(Drawing.Handedness in_handedness) => Set("PolygonHandedness", in_handedness);
        public DrawingAttributeControl SetFaceDisplacement(bool in_state) => Set("FaceDisplacement", in_state);
        public DrawingAttributeControl SetGeneralDisplacement(bool in_state, int in_buckets) { Set("GeneralDisplacementBuckets", in_buckets); return Set("GeneralDisplacement", in_state); }
        public bool ShowWorldHandedness(out Drawing.Handedness out_handedness) => Get("WorldHandedness", out out_handedness);
        public DrawingAttributeControl UnsetDepthRange() { Unset("DepthNear"); return Unset("DepthFar"); }
    }

    public partial class LinePatternOptionsKit : Kit
    {
        public LinePatternOptionsKit SetStartCap(LinePattern.Cap in_type) { Put("StartCap", in_type); return this; }
        public LinePatternOptionsKit SetEndCap(LinePattern.Cap in_type) { Put("EndCap", in_type); return this; }
        public LinePatternOptionsKit SetJoin(LinePattern.Join in_type) { Put("Join", in_type); return this; }
        public bool ShowStartCap(out LinePattern.Modifier out_modifier, out string out_glyph, out LinePattern.Cap out_type) => ShowCap("StartCap", out out_modifier, out out_glyph, out out_type);
        public bool ShowEndCap(out LinePattern.Modifier out_modifier, out string out_glyph, out LinePattern.Cap out_type) => ShowCap("EndCap", out out_modifier, out out_glyph, out out_type);
        public bool ShowJoin(out LinePattern.Modifier out_modifier, out string out_glyph, out LinePattern.Join out_type)
        { out_modifier = LinePattern.Modifier.Enumerated; out_glyph = string.Empty; bool ok = Show("Join", out out_type); if (!ok) out_type = LinePattern.Join.Round; return ok; }
        private bool ShowCap(string key, out LinePattern.Modifier modifier, out string glyph, out LinePattern.Cap type)
        { modifier = LinePattern.Modifier.Enumerated; glyph = string.Empty; bool ok = Show(key, out type); if (!ok) type = LinePattern.Cap.Round; return ok; }
    }

    public partial class LineAttributeKit : Kit
    {
        public LineAttributeKit() { }
        public LineAttributeKit(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
        public bool ShowWeight(out float out_weight, out Line.SizeUnits out_units) { Show("WeightUnits", out out_units); return Show("Weight", out out_weight); }
    }

    public partial class LineAttributeControl : Control<LineAttributeControl, LineAttributeKit>
    {
        internal LineAttributeControl(SegmentKey s) : base(s, "LineAttribute") { }
        public LineAttributeControl SetWeight(float in_weight) { Set("Weight", in_weight); return Set("WeightUnits", Line.SizeUnits.ScaleFactor); }
        public LineAttributeControl SetWeight(float in_weight, Line.SizeUnits in_units) { Set("Weight", in_weight); return Set("WeightUnits", in_units); }
        public LineAttributeControl SetPattern(string in_pattern) => Set("Pattern", in_pattern);
        public LineAttributeControl SetPattern(string in_pattern, LinePatternOptionsKit in_options) { Set("Pattern", in_pattern); return Set("PatternOptions", in_options.Copy()); }
        public bool ShowWeight(out float out_weight, out Line.SizeUnits out_units) { Get("WeightUnits", out out_units); return Get("Weight", out out_weight); }
        public bool ShowPattern(out string out_pattern, out LinePatternOptionsKit out_options) { Get("PatternOptions", out out_options); out_options = out_options ?? new LinePatternOptionsKit(); return Get("Pattern", out out_pattern); }
        public LineAttributeControl UnsetPattern() => Unset("Pattern");
        public LineAttributeControl UnsetWeight() => Unset("Weight");
    }

    public partial class TextAttributeKit : Kit
    {
        public TextAttributeKit() { }
        public TextAttributeKit(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
        public TextAttributeKit SetFont(string in_name) { Put("Font", in_name); return this; }
        public TextAttributeKit SetSize(float in_size, Text.SizeUnits in_units) { Put("Size", in_size); Put("SizeUnits", in_units); return this; }
        public TextAttributeKit SetBold(bool in_state) { Put("Bold", in_state); return this; }
        public bool ShowFont(out string out_name) => Show("Font", out out_name);
        public bool ShowSize(out float out_size, out Text.SizeUnits out_units) { Show("SizeUnits", out out_units); return Show("Size", out out_size); }
        public bool ShowTransform(out Text.Transform out_transform) => Show("Transform", out out_transform);
    }

    public partial class TextAttributeControl : Control<TextAttributeControl, TextAttributeKit>
    {
        internal TextAttributeControl(SegmentKey s) : base(s, "TextAttribute") { }
        public TextAttributeControl SetFont(string in_name) => Set("Font", in_name);
        public TextAttributeControl SetSize(float in_size, Text.SizeUnits in_units) { Set("Size", in_size); return Set("SizeUnits", in_units); }
        public TextAttributeControl SetAlignment(Text.Alignment in_alignment) => Set("Alignment", in_alignment);
        public TextAttributeControl SetBold(bool in_state) => Set("Bold", in_state);
        public TextAttributeControl SetItalic(bool in_state) => Set("Italic", in_state);
        public TextAttributeControl SetTransform(Text.Transform in_transform) => Set("Transform", in_transform);
        public TextAttributeControl SetUnderline(bool in_state) => Set("Underline", in_state);
        public TextAttributeControl SetStrikethrough(bool in_state) => Set("Strikethrough", in_state);
    }

    public partial class BoundingKit : Kit
    {
        public BoundingKit SetVolume(SimpleCuboid in_cuboid) { Put("Volume", in_cuboid); return this; }
        public BoundingKit SetVolume(SimpleSphere in_sphere) { Put("Sphere", in_sphere); return this; }
        public bool ShowVolume(out SimpleSphere out_sphere, out SimpleCuboid out_cuboid) { Show("Sphere", out out_sphere); return Show("Volume", out out_cuboid); }
        public bool ShowExclusion(out bool out_exclusion) => Show("Exclusion", out out_exclusion);
    }

    public partial class BoundingControl : Control<BoundingControl, BoundingKit>
    {
        internal BoundingControl(SegmentKey s) : base(s, "Bounding") { }
        public BoundingControl SetExclusion(bool in_exclusion) => Set("Exclusion", in_exclusion);
        public BoundingControl SetVolume(SimpleCuboid in_cuboid) => Set("Volume", in_cuboid);

        /// <summary>The box around everything under the segment (explicit volume if one was set), in segment space.</summary>
        public bool ShowVolume(out SimpleSphere out_sphere, out SimpleCuboid out_cuboid)
        {
            if (Get("Volume", out out_cuboid)) { out_sphere = new SimpleSphere(out_cuboid.Center(), out_cuboid.Diagonal().Length() / 2); return true; }
            out_cuboid = SimpleCuboid.Invalid();
            foreach (var p in SegmentKey.All(seg.Live).Where(n => n.Kind != HPS.Type.SegmentKey).SelectMany(Tessellation.Points)) out_cuboid = out_cuboid.Merge(p);
            out_sphere = new SimpleSphere(out_cuboid.Center(), out_cuboid.Diagonal().Length() / 2);
            return out_cuboid.IsValid();
        }
    }
}
