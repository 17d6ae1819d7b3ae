// Stand-in for the HOOPS Visualize renderer (HPS): camera, selectability, style/portfolio/condition controls,
// search and selection results, option kits the operators carry, and the rectangle operator base.
using System;
using System.Collections.Generic;
using System.Linq;

namespace HPS
{
    public static partial class Camera
    {
        public enum Projection { Default, Perspective = 2, Orthographic = 3, Stretched, OrthographicWhenParallel }
    }

    public partial class CameraKit : Kit
    {
        public CameraKit() { }
        public static CameraKit GetDefault() => new CameraKit().SetPosition(new Point(0, 0, -5)).SetTarget(new Point(0, 0, 0)).SetUpVector(Vector.YAxis()).SetField(2, 2).SetProjection(Camera.Projection.Perspective);
        public CameraKit SetPosition(Point in_position) { Put("Position", in_position); return this; }
        public CameraKit SetTarget(Point in_target) { Put("Target", in_target); return this; }
        public CameraKit SetUpVector(Vector in_up) { Put("UpVector", in_up); return this; }
        public CameraKit SetField(float in_width, float in_height) { Put("FieldWidth", in_width); Put("FieldHeight", in_height); return this; }
        public CameraKit SetProjection(Camera.Projection in_type) { Put("Projection", in_type); return this; }
        public CameraKit UnsetNearLimit() { Remove("NearLimit"); return this; }
        public bool ShowPosition(out Point out_position) => Show("Position", out out_position);
        public bool ShowTarget(out Point out_target) => Show("Target", out out_target);
        public bool ShowUpVector(out Vector out_up) => Show("UpVector", out out_up);
        public bool ShowField(out float out_width, out float out_height) { Show("FieldWidth", out out_width); return Show("FieldHeight", out out_height); }
        public bool ShowWidth(out float out_width) => Show("FieldWidth", out out_width);
        public bool ShowProjection(out Camera.Projection out_type) => Show("Projection", out out_type);
        public bool ShowNearLimit(out float out_near_limit) => Show("NearLimit", out out_near_limit);
        public CameraKit Dolly(float in_x_dir, float in_up, float in_forward)
        {
            var p = Get<Point>("Position"); var t = Get<Point>("Target");
            Frame(out var fwd, out var right, out var up);
            var d = right * in_x_dir + up * in_up + fwd * in_forward;
            return SetPosition(p + d).SetTarget(t + d);
        }
        private void Frame(out Vector fwd, out Vector right, out Vector up)
        {
            fwd = (Get<Point>("Target") - Get<Point>("Position")).Normalize();
            up = Has("UpVector") ? Get<Vector>("UpVector") : Vector.YAxis();
            right = fwd.Cross(up).Normalize();
            up = right.Cross(fwd).Normalize();
        }
    }

    public partial class CameraControl : Control<CameraControl, CameraKit>
    {
        internal CameraControl(SegmentKey s) : base(s, "Camera") { }
        public CameraControl SetField(float in_width, float in_height) { Set("FieldWidth", in_width); return Set("FieldHeight", in_height); }
        public CameraControl SetProjection(Camera.Projection in_type) => Set("Projection", in_type);
        public CameraControl SetNearLimit(float in_limit) => Set("NearLimit", in_limit);
        public bool ShowWidth(out float out_width) => Get("FieldWidth", out out_width);
        public bool ShowField(out float out_width, out float out_height) { Get("FieldWidth", out out_width); return Get("FieldHeight", out out_height); }
        public CameraControl Dolly(float in_x_dir, float in_up, float in_forward) { var k = (CameraKit)K.Copy(); k.Dolly(in_x_dir, in_up, in_forward); return Set(k); }
    }

    public static partial class Selectability
    {
        public enum Value { Off, On, ForcedOn, ForceOn = ForcedOn, Selectable = On, NotSelectable = Off }
    }

    public partial class SelectabilityKit : Kit
    {
        public SelectabilityKit() { }
        public SelectabilityKit(SelectabilityKit in_that) { CopyFrom(in_that); }
        public SelectabilityKit SetVertices(Selectability.Value in_val) { Put("Vertices", in_val); return this; }
        public SelectabilityKit SetFaces(Selectability.Value in_val) { Put("Faces", in_val); return this; }
        public SelectabilityKit SetLines(Selectability.Value in_val) { Put("Lines", in_val); return this; }
        public SelectabilityKit SetEdges(Selectability.Value in_val) { Put("Edges", in_val); return this; }
        public SelectabilityKit SetMarkers(Selectability.Value in_val) { Put("Markers", in_val); return this; }
        public SelectabilityKit SetText(Selectability.Value in_val) { Put("Text", in_val); return this; }
        public SelectabilityKit SetEverything(Selectability.Value in_val) { foreach (var n in All) Put(n, in_val); return this; }
        public bool ShowFaces(out Selectability.Value out_val) => Show("Faces", out out_val);
        internal static readonly string[] All = { "Faces", "Lines", "Edges", "Markers", "Text", "Vertices", "Windows" };
    }

    public partial class SelectabilityControl : Control<SelectabilityControl, SelectabilityKit>
    {
        internal SelectabilityControl(SegmentKey s) : base(s, "Selectability") { }
        public SelectabilityControl SetFaces(Selectability.Value in_val) => Set("Faces", in_val);
        public SelectabilityControl SetLines(Selectability.Value in_val) => Set("Lines", in_val);
        public SelectabilityControl SetEdges(Selectability.Value in_val) => Set("Edges", in_val);
        public SelectabilityControl SetMarkers(Selectability.Value in_val) => Set("Markers", in_val);
        public SelectabilityControl SetVertices(Selectability.Value in_val) => Set("Vertices", in_val);
        public SelectabilityControl SetEverything(Selectability.Value in_val) { foreach (var n in SelectabilityKit.All) Set(n, in_val); return this; }
        public bool ShowLines(out Selectability.Value out_val) => Get("Lines", out out_val);
    }

    /// <summary>Styles a segment by including other segments or named styles; kept as a list on the segment.</summary>
    public partial class StyleControl : Control
    {
        internal StyleControl(SegmentKey s) : base(s, "Style") { }
        private List<object> L => seg.Live.Attrs.TryGetValue(attr, out var v) ? (List<object>)v : (List<object>)(seg.Live.Attrs[attr] = new List<object>());
        public StyleKey PushSegment(SegmentKey in_style_source) { L.Add(in_style_source); return new StyleKey(new Node(HPS.Type.StyleKey, string.Empty, seg.Live) { Target = in_style_source.Live }); }
        public StyleControl PushNamed(string in_style_name) { L.Add(in_style_name); return this; }
        public StyleControl SetNamed(string in_style_name) { UnsetEverything(); return PushNamed(in_style_name); }
        public bool Pop() { if (L.Count == 0) return false; L.RemoveAt(L.Count - 1); return true; }
        public bool Flush(SegmentKey in_style_source) { int n = L.RemoveAll(o => o is SegmentKey k && k == in_style_source); foreach (var c in seg.Live.Children.Where(c => c.Kind == HPS.Type.StyleKey && c.Target == in_style_source.node).ToList()) c.Delete(); return n > 0; }
        public bool Flush(string in_style_name) => L.RemoveAll(o => o is string n && n == in_style_name) > 0;
        public StyleControl UnsetEverything() { L.Clear(); foreach (var c in seg.Live.Children.Where(c => c.Kind == HPS.Type.StyleKey).ToList()) c.Delete(); return this; }
        public bool ShowAllSegment(out SegmentKey[] out_segments) { out_segments = L.OfType<SegmentKey>().ToArray(); return out_segments.Length > 0; }
        public bool ShowAllNamed(out string[] out_names) { out_names = L.OfType<string>().ToArray(); return out_names.Length > 0; }
    }

    public partial class PortfolioControl : Control
    {
        internal PortfolioControl(SegmentKey s) : base(s, "Portfolio") { }
        private List<PortfolioKey> L => seg.Live.Attrs.TryGetValue(attr, out var v) ? (List<PortfolioKey>)v : (List<PortfolioKey>)(seg.Live.Attrs[attr] = new List<PortfolioKey>());
        public PortfolioControl Push(PortfolioKey in_portfolio) { L.Add(in_portfolio); return this; }
        public bool ShowTop(out PortfolioKey out_portfolio) { out_portfolio = L.LastOrDefault() ?? new PortfolioKey(); return L.Count > 0; }
    }

    public partial class ConditionControl : Control
    {
        internal ConditionControl(SegmentKey s) : base(s, "Condition") { }
        private HashSet<string> L => seg.Live.Attrs.TryGetValue(attr, out var v) ? (HashSet<string>)v : (HashSet<string>)(seg.Live.Attrs[attr] = new HashSet<string>(StringComparer.OrdinalIgnoreCase));
        public ConditionControl SetCondition(string in_condition) { L.Clear(); L.Add(in_condition); return this; }
        public ConditionControl AddCondition(string in_condition) { L.Add(in_condition); return this; }
        public ConditionControl UnsetCondition(string in_condition) { L.Remove(in_condition); return this; }
        public bool ShowCondition(string in_condition) => L.Contains(in_condition);
        public bool ShowConditions(out string[] out_conditions) { out_conditions = L.ToArray(); return out_conditions.Length > 0; }
    }

    public static partial class AttributeLock
    {
        public enum Type
        {
            Everything, Visibility, VisibilityCuttingSections, VisibilityLights, Camera, Conditions, Filtering, Selectability,
            Material, MaterialMapping, MaterialMappingFace, MaterialMappingLine, MaterialMappingPoint, MaterialFace, MaterialFaceDiffuseAlpha,
            MaterialFrontFaceDiffuseColor, MaterialFrontFaceEmission, MaterialFrontFaceMirror, MaterialFrontFaceSpecular,
            MaterialBackFaceDiffuseColor, MaterialBackFaceEmission, MaterialBackFaceMirror, MaterialBackFaceSpecular,
            MaterialEdge, MaterialEdgeDiffuseColor, MaterialLine, MaterialLineColor, MaterialMarker, MaterialVertex, MaterialVertexDiffuseAlpha, MaterialVertexDiffuseColor
        }
    }

    public static partial class Lighting { public enum InterpolationAlgorithm { Phong, Gouraud, Flat } }
    public static partial class Subwindow { public enum Background { SolidColor, Transparent, GradientBottomToTop } public enum Type { Standard, Lightweight } }
    public static partial class Performance { public enum DisplayLists { NoDisplayLists, Geometry, Segment } public enum StaticModel { None, Attribute, AttributeSpatial } }

    /// <summary>Controls whose settings are kept as named values in one kit on the segment.</summary>
    public partial class AttributeLockKit : Kit { }
    public partial class LightingAttributeKit : Kit { }
    public partial class ColorInterpolationKit : Kit { }
    public partial class TransformMaskKit : Kit { }
    public partial class HiddenLineAttributeKit : Kit { }
    public partial class PerformanceKit : Kit { }
    public partial class CurveAttributeKit : Kit { }

    public partial class AttributeLockControl : Control<AttributeLockControl, AttributeLockKit>
    {
        internal AttributeLockControl(SegmentKey s) : base(s, "AttributeLock") { }
        public AttributeLockControl SetLock(AttributeLock.Type in_type) => Set("Lock." + in_type, true);
    }

    public partial class MarkerAttributeControl : Control<MarkerAttributeControl, MarkerAttributeKit>
    {
        internal MarkerAttributeControl(SegmentKey s) : base(s, "MarkerAttribute") { }
        public MarkerAttributeControl SetSymbol(string in_glyph_name) => Set("Symbol", in_glyph_name);
        public MarkerAttributeControl SetSize(float in_size, Marker.SizeUnits in_units) { Set("Size", in_size); return Set("SizeUnits", in_units); }
        public MarkerAttributeControl SetSize(float in_size) => SetSize(in_size, Marker.SizeUnits.ScaleFactor);
    }

    public partial class EdgeAttributeControl : Control<EdgeAttributeControl, EdgeAttributeKit>
    {
        internal EdgeAttributeControl(SegmentKey s) : base(s, "EdgeAttribute") { }
        public EdgeAttributeControl SetWeight(float in_weight) { Set("Weight", in_weight); return Set("WeightUnits", Edge.SizeUnits.ScaleFactor); }
    }

    public partial class CullingControl : Control<CullingControl, CullingKit>
    {
        internal CullingControl(SegmentKey s) : base(s, "Culling") { }
        public CullingControl SetBackFace(bool in_state) => Set("BackFace", in_state);
        public CullingControl SetExtent(bool in_state, uint in_pixels) { Set("Extent", in_state); return Set("ExtentPixels", in_pixels); }
        public CullingControl SetDeferralExtent(bool in_state, uint in_pixels) { Set("DeferralExtent", in_state); return Set("DeferralExtentPixels", in_pixels); }
    }

    public partial class TransformMaskControl : Control<TransformMaskControl, TransformMaskKit>
    {
        internal TransformMaskControl(SegmentKey s) : base(s, "TransformMask") { }
        public TransformMaskControl SetCameraScale(bool in_state) => Set("CameraScale", in_state);
        public TransformMaskControl SetCameraRotation(bool in_state) => Set("CameraRotation", in_state);
        public TransformMaskControl SetCameraPerspectiveScale(bool in_state) => Set("CameraPerspectiveScale", in_state);
        public TransformMaskControl SetCameraNearLimit(bool in_state) => Set("CameraNearLimit", in_state);
        public TransformMaskControl SetCameraEverything(bool in_state) { foreach (var n in new[] { "CameraScale", "CameraRotation", "CameraPerspectiveScale", "CameraNearLimit", "CameraTranslation" }) Set(n, in_state); return this; }
        public TransformMaskControl SetModellingMatrixScale(bool in_state) => Set("ModellingMatrixScale", in_state);
        public TransformMaskControl SetModellingMatrixRotation(bool in_state) => Set("ModellingMatrixRotation", in_state);
        public TransformMaskControl SetModellingMatrixEverything(bool in_state) { foreach (var n in new[] { "ModellingMatrixScale", "ModellingMatrixRotation", "ModellingMatrixTranslation" }) Set(n, in_state); return this; }
    }

    public partial class CuttingSectionAttributeControl : Control<CuttingSectionAttributeControl, CuttingSectionAttributeKit>
    {
        internal CuttingSectionAttributeControl(SegmentKey s) : base(s, "CuttingSectionAttribute") { }
        public CuttingSectionAttributeControl SetCappingLevel(CuttingSection.CappingLevel in_level) => Set("CappingLevel", in_level);
    }

    public partial class SubwindowControl : Control<SubwindowControl, SubwindowKit>
    {
        internal SubwindowControl(SegmentKey s) : base(s, "Subwindow") { }
        public SubwindowControl SetSubwindow(Rectangle in_window_position) => Set("Subwindow", in_window_position);
        public SubwindowControl SetSubwindow(Rectangle in_window_position, Subwindow.Type in_type) { Set("Type", in_type); return Set("Subwindow", in_window_position); }
        public SubwindowControl SetBackground(Subwindow.Background in_bg_type) => Set("Background", in_bg_type);
        public bool ShowSubwindow(out Rectangle out_subwindow_position, out Subwindow.Type out_subwindow_type) { Get("Type", out out_subwindow_type); return Get("Subwindow", out out_subwindow_position); }
    }

    public partial class HiddenLineAttributeControl : Control<HiddenLineAttributeControl, HiddenLineAttributeKit>
    {
        internal HiddenLineAttributeControl(SegmentKey s) : base(s, "HiddenLineAttribute") { }
        public HiddenLineAttributeControl SetRenderFaces(bool in_state) => Set("RenderFaces", in_state);
    }

    public partial class PerformanceControl : Control<PerformanceControl, PerformanceKit>
    {
        internal PerformanceControl(SegmentKey s) : base(s, "Performance") { }
        public PerformanceControl SetDisplayLists(Performance.DisplayLists in_display_list) => Set("DisplayLists", in_display_list);
        public bool ShowDisplayLists(out Performance.DisplayLists out_display_list) => Get("DisplayLists", out out_display_list);
        public PerformanceControl SetStaticModel(Performance.StaticModel in_model_type) => Set("StaticModel", in_model_type);
    }

    public partial class CurveAttributeControl : Control<CurveAttributeControl, CurveAttributeKit>
    {
        internal CurveAttributeControl(SegmentKey s) : base(s, "CurveAttribute") { }
        public CurveAttributeControl SetViewDependent(bool in_state) => Set("ViewDependent", in_state);
    }

    public partial class VisualEffectsControl : Control<VisualEffectsControl, VisualEffectsKit>
    {
        internal VisualEffectsControl(SegmentKey s) : base(s, "VisualEffects") { }
        public VisualEffectsControl SetPostProcessEffectsEnabled(bool in_state) => Set("PostProcessEffectsEnabled", in_state);
        public VisualEffectsControl SetTextAntiAliasing(bool in_state) => Set("TextAntiAliasing", in_state);
    }

    public partial class ColorInterpolationControl : Control<ColorInterpolationControl, ColorInterpolationKit>
    {
        internal ColorInterpolationControl(SegmentKey s) : base(s, "ColorInterpolation") { }
        public ColorInterpolationControl SetFaceColor(bool in_state) => Set("FaceColor", in_state);
        public ColorInterpolationControl SetEdgeColor(bool in_state) => Set("EdgeColor", in_state);
        public ColorInterpolationControl SetVertexColor(bool in_state) => Set("VertexColor", in_state);
        public ColorInterpolationControl SetFaceIndex(bool in_state) => Set("FaceIndex", in_state);
        public ColorInterpolationControl SetVertexIndex(bool in_state) => Set("VertexIndex", in_state);
    }

    public partial class LightingAttributeControl : Control<LightingAttributeControl, LightingAttributeKit>
    {
        internal LightingAttributeControl(SegmentKey s) : base(s, "LightingAttribute") { }
        public LightingAttributeControl SetInterpolationAlgorithm(Lighting.InterpolationAlgorithm in_interpolation) => Set("InterpolationAlgorithm", in_interpolation);
    }

    public static partial class Search
    {
        public enum Behavior { Exhaustive, ExternalRelative }
        public enum Space { SegmentOnly, Subsegments, SubsegmentsAndIncludes, SegmentTree = Subsegments, SegmentAndAllSubsegments = Subsegments, SubsegmentsOnly = Subsegments }
        public enum Type { None, Everything, Geometry, Attributes, Segment, Include, Reference, Shell, Mesh, Line, InfiniteLine, Polygon, Text, Marker, Circle, CircularArc, CircularWedge, Ellipse, EllipticalArc, NURBSCurve, NURBSSurface, Sphere, Cylinder, Grid, CuttingSection, DistantLight, Spotlight, Style, InstanceCurve, InfiniteRay, Subsegment = Segment }

        private static readonly Dictionary<Type, HPS.Type> kinds = new Dictionary<Type, HPS.Type>
        {
            { Type.Segment, HPS.Type.SegmentKey }, { Type.Include, HPS.Type.IncludeKey }, { Type.Reference, HPS.Type.ReferenceKey },
            { Type.Shell, HPS.Type.ShellKey }, { Type.Mesh, HPS.Type.MeshKey }, { Type.Line, HPS.Type.LineKey }, { Type.InfiniteLine, HPS.Type.InfiniteLineKey },
            { Type.Polygon, HPS.Type.PolygonKey }, { Type.Text, HPS.Type.TextKey }, { Type.Marker, HPS.Type.MarkerKey }, { Type.Circle, HPS.Type.CircleKey },
            { Type.CircularArc, HPS.Type.CircularArcKey }, { Type.CircularWedge, HPS.Type.CircularWedgeKey }, { Type.Ellipse, HPS.Type.EllipseKey },
            { Type.EllipticalArc, HPS.Type.EllipticalArcKey }, { Type.NURBSCurve, HPS.Type.NURBSCurveKey }, { Type.NURBSSurface, HPS.Type.NURBSSurfaceKey },
            { Type.Sphere, HPS.Type.SphereKey }, { Type.Cylinder, HPS.Type.CylinderKey }, { Type.Grid, HPS.Type.GridKey }, { Type.CuttingSection, HPS.Type.CuttingSectionKey },
            { Type.DistantLight, HPS.Type.DistantLightKey }, { Type.Spotlight, HPS.Type.SpotlightKey }, { Type.Style, HPS.Type.StyleKey },
        };

        internal static bool Matches(Type t, Node n)
        {
            if (t == Type.Everything) return true;
            if (t == Type.Geometry) return n.Data != null;
            return kinds.TryGetValue(t, out var k) && k == n.Kind;
        }

        internal static Key KeyFor(Node n)
        {
            switch (n.Kind)
            {
                case HPS.Type.SegmentKey: return new SegmentKey(n);
                case HPS.Type.IncludeKey: return new IncludeKey(n);
                case HPS.Type.ShellKey: return Key.Wrap<ShellKey>(n);
                case HPS.Type.LineKey: return Key.Wrap<LineKey>(n);
                case HPS.Type.PolygonKey: return Key.Wrap<PolygonKey>(n);
                case HPS.Type.TextKey: return Key.Wrap<TextKey>(n);
                case HPS.Type.MarkerKey: return Key.Wrap<MarkerKey>(n);
                default: return new Key(n);
            }
        }
    }

    public partial class SearchOptionsKit : Kit
    {
        public SearchOptionsKit SetCriteria(Search.Type in_request) { Put("Criteria", new[] { in_request }); return this; }
        public SearchOptionsKit SetCriteria(Search.Type[] in_requests) { Put("Criteria", (Search.Type[])in_requests.Clone()); return this; }
        public SearchOptionsKit SetSearchSpace(Search.Space in_search_space) { Put("SearchSpace", in_search_space); return this; }
        public bool ShowCriteria(out Search.Type[] out_types) => Show("Criteria", out out_types);
        public bool ShowSearchSpace(out Search.Space out_search_space) => Show("SearchSpace", out out_search_space);
    }

    public partial class SearchResults : Object
    {
        internal readonly List<Key> keys;
        public SearchResults() : this(new List<Key>()) { }
        internal SearchResults(List<Key> found) : base(IntPtr.Zero, false) { keys = found; }
        public SearchResultsIterator GetIterator() => new SearchResultsIterator(keys);
        public override Type ObjectType() => HPS.Type.SearchResults;
    }

    public partial class SearchResultsIterator : Object
    {
        private readonly List<Key> keys;
        private int at;
        internal SearchResultsIterator(List<Key> k) : base(IntPtr.Zero, false) { keys = k; }
        public bool IsValid() => at < keys.Count;
        public void Next() { at++; }
        public Key GetItem() => keys[at];
    }

    public static partial class Selection
    {
        public enum Level { Segment, Entity, Subentity }
        public enum Sorting { Off, Proximity, Default, Closest = Proximity, NearbyInDepth }
        public enum Algorithm { Visual, Analytic }
        public enum Granularity { General, Detailed }
    }

    public partial class SelectionOptionsKit : Kit
    {
        public SelectionOptionsKit() { }
        public SelectionOptionsKit(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
        public SelectionOptionsKit SetLevel(Selection.Level in_level) { Put("Level", in_level); return this; }
        public SelectionOptionsKit SetProximity(float in_proximity) { Put("Proximity", in_proximity); return this; }
        public SelectionOptionsKit SetSorting(Selection.Sorting in_sorting) { Put("Sorting", in_sorting); return this; }
        public SelectionOptionsKit SetAlgorithm(Selection.Algorithm in_algorithm) { Put("Algorithm", in_algorithm); return this; }
        public SelectionOptionsKit SetInternalLimit(ulong in_limit) { Put("InternalLimit", in_limit); return this; }
        public SelectionOptionsKit SetRelatedLimit(ulong in_limit) { Put("RelatedLimit", in_limit); return this; }
        public SelectionOptionsKit SetScope(SegmentKey in_start_segment) { Put("Scope", new SegmentKey(in_start_segment)); return this; }
        public bool ShowLevel(out Selection.Level out_level) => Show("Level", out out_level);
        public bool ShowProximity(out float out_proximity) => Show("Proximity", out out_proximity);
        public bool ShowSorting(out Selection.Sorting out_sorting) => Show("Sorting", out out_sorting);
    }

    public partial class HighlightOptionsKit : Kit
    {
        public HighlightOptionsKit() { }
        public HighlightOptionsKit(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
        public HighlightOptionsKit SetStyleName(string in_style_name) { Put("StyleName", in_style_name); return this; }
        public HighlightOptionsKit SetOverlay(Drawing.Overlay in_overlay) { Put("Overlay", in_overlay); return this; }
    }

    public partial class SelectionItem : Object
    {
        internal Key key;
        public SelectionItem() : base(IntPtr.Zero, false) { }
        public bool ShowSelectedItem(out Key out_selection) { out_selection = key ?? new Key(); return key != null; }
        public bool ShowPath(out KeyPath out_path) { out_path = new KeyPath(key == null ? new Key[0] : new[] { key }); return key != null; }
        public override Type ObjectType() => HPS.Type.SelectionItem;
    }

    public partial class KeyPath : Object
    {
        internal readonly List<Key> keys;
        public KeyPath() : this(new Key[0]) { }
        public KeyPath(Key[] in_path) : base(IntPtr.Zero, false) { keys = in_path.ToList(); }
        public KeyPath(KeyPath in_that) : this(in_that.keys.ToArray()) { }
        public KeyPath PushBack(Key in_key) { keys.Add(in_key); return this; }
        public KeyPath PushBack(KeyPath in_path) { keys.AddRange(in_path.keys); return this; }

        /// <summary>
        /// The modelling matrices met from the first key (the leaf) up to the last (the root), combined in
        /// row-vector order: a point in the leaf's space times the result lands in the root's space.
        /// </summary>
        public bool ShowNetModellingMatrix(out MatrixKit out_matrix)
        {
            var net = new MatrixKit();
            Node Start(Key k) => k.node?.Kind == HPS.Type.SegmentKey ? k.node : k.node?.Parent;
            for (int i = 0; i < keys.Count; i++)
            {
                var stop = i + 1 < keys.Count ? Start(keys[i + 1]) : null;
                for (var n = Start(keys[i]); n != null && n != stop; n = n.Parent)
                    if (n.Attrs.TryGetValue("ModellingMatrix", out var m) && m is MatrixKit mk) net.MultiplyAndAssign(mk);
            }
            out_matrix = net;
            return keys.Count > 0;
        }
        /// <summary>
        /// Object and world space convert through the net modelling matrix. The stand-in draws into no window, so
        /// the camera, window and pixel spaces have no mapping here: the points come back as given and the call fails.
        /// </summary>
        public bool ConvertCoordinate(Coordinate.Space in_space, Point in_point, Coordinate.Space in_output_space, out Point out_point)
        {
            var ok = ConvertCoordinate(in_space, new[] { in_point }, in_output_space, out Point[] points);
            out_point = points[0];
            return ok;
        }
        public bool ConvertCoordinate(Coordinate.Space in_space, Point[] in_points, Coordinate.Space in_output_space, out Point[] out_points)
        {
            out_points = (Point[])in_points.Clone();
            if (in_space == in_output_space) return true;
            bool Model(Coordinate.Space s) => s == Coordinate.Space.Object || s == Coordinate.Space.World || s == Coordinate.Space.WorkingWorld;
            if (!Model(in_space) || !Model(in_output_space)) return false;
            ShowNetModellingMatrix(out var matrix);
            if (in_space != Coordinate.Space.Object) { if (in_output_space != Coordinate.Space.Object) return true; matrix = matrix.Invert(); }
            else if (in_output_space == Coordinate.Space.Object) return true;
            for (int i = 0; i < out_points.Length; i++) out_points[i] = matrix.Transform(out_points[i]);
            return true;
        }
        public KeyPath Append(Key in_key) { keys.Add(in_key); return this; }

        /// <summary>The box of the leaf's geometry in the root's space (the net modelling matrix applied).</summary>
        public bool ShowNetBounding(out BoundingKit out_kit)
        {
            ShowNetModellingMatrix(out MatrixKit net);
            out_kit = new BoundingKit();
            var leaf = keys.FirstOrDefault()?.node;
            if (leaf == null) return false;
            var box = SimpleCuboid.Invalid();
            foreach (var p in SegmentKey.All(leaf).Where(n => n.Kind != HPS.Type.SegmentKey).SelectMany(Tessellation.Points)) box = box.Merge(net.Transform(p));
            if (!box.IsValid()) return false;
            out_kit.SetVolume(box);
            return true;
        }

        /// <summary>Material mapping in effect at the leaf: settings from the root down, nearer ones winning.</summary>
        public bool ShowNetMaterialMapping(out MaterialMappingKit out_kit)
        {
            out_kit = new MaterialMappingKit();
            var chain = new List<Node>();
            foreach (var k in keys) for (var n = k.node?.Kind == HPS.Type.SegmentKey ? k.node : k.node?.Parent; n != null; n = n.Parent) chain.Add(n);
            foreach (var n in Enumerable.Reverse(chain))
                if (n.Attrs.TryGetValue("MaterialMapping", out var m) && m is MaterialMappingKit mk) foreach (var kv in mk.bag) out_kit.bag[kv.Key] = kv.Value;
            return !out_kit.Empty();
        }

        /// <summary>The stand-in has no font engine: it measures no text and says so.</summary>
        public bool ComputeTextExtent(string in_text, out float out_x, out float out_y) { out_x = 0; out_y = 0; return false; }
    }

    /// <summary>What a selection found. Nothing is drawn here, so a selection by the stand-in finds nothing.</summary>
    public partial class SelectionResults : Object
    {
        internal readonly List<SelectionItem> items = new List<SelectionItem>();
        public SelectionResults() : base(IntPtr.Zero, false) { }
        public SelectionResults(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
        internal override void CopyFrom(Object other) { if (other is SelectionResults r) { items.Clear(); items.AddRange(r.items); } }
        public SelectionResultsIterator GetIterator() => new SelectionResultsIterator(items);
        public override bool Empty() => items.Count == 0;
        public override Type ObjectType() => HPS.Type.SelectionResults;
    }

    public partial class SelectionResultsIterator : Object
    {
        private readonly List<SelectionItem> items;
        private int at;
        internal SelectionResultsIterator(List<SelectionItem> i) : base(IntPtr.Zero, false) { items = i; }
        public bool IsValid() => at < items.Count;
        public void Next() { at++; }
        public SelectionItem GetItem() => items[at];
    }

    public partial class MaterialKit : Kit
    {
        public MaterialKit() { }
        public MaterialKit SetDiffuse(RGBAColor in_color) { Put("Diffuse", in_color); return this; }
        public MaterialKit SetDiffuseColor(RGBAColor in_color) { Put("Diffuse", in_color); return this; }
        public MaterialKit SetEmission(RGBAColor in_color) { Put("Emission", in_color); return this; }
        public bool ShowDiffuseColor(out RGBAColor out_color) => Show("Diffuse", out out_color);
    }

    /// <summary>Hands an array of material kits across the renderer boundary.</summary>
    public partial class MaterialKitArray : IDisposable
    {
        private readonly MaterialKit[] kits;
        public MaterialKitArray(IntPtr cPtr, bool cMemoryOwn)
        {
            kits = (Native.Get(cPtr) as Kit[] ?? new Kit[0]).Select(k => (MaterialKit)k.Copy()).ToArray();
            if (cMemoryOwn) Native.Free(cPtr);
        }
        public static void ToCptrArray(MaterialKit[] in_kits, out IntPtr[] out_ptrs) { out_ptrs = in_kits.Select(k => Native.New(k)).ToArray(); }
        public void ShowArray(out MaterialKit[] out_kits) { out_kits = kits.ToArray(); }
        public void Dispose() { }
    }

    /// <summary>A CAD model loaded through Exchange/Parasolid. The stand-in loads none, so models stay empty.</summary>
    public partial class CADModel : Component
    {
        public CADModel() { }
        public CADModel(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
        public override Type ObjectType() => HPS.Type.CADModel;
        public Model GetModel() => item == null ? new Model() : new Model(item);
    }

    /// <summary>Base of the rectangle operators: tracks the rectangle dragged with the mouse.</summary>
    public partial class ConstructRectangleOperator : Operator
    {
        private bool active;
        public ConstructRectangleOperator(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
        public ConstructRectangleOperator() { }
        public override string GetName() => "HPS_ConstructRectangleOperator";
        public override bool OnMouseDown(MouseState in_state) { if (!IsMouseTriggered(in_state)) return false; active = true; return true; }
        public override bool OnMouseMove(MouseState in_state) => active;
        public override bool OnMouseUp(MouseState in_state) { if (!active) return false; active = false; return true; }
    }
}
