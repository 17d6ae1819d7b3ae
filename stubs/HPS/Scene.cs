// Stand-in for the HOOPS Visualize renderer (HPS): the scene database. Segments form a tree of managed nodes;
// keys name nodes, and what is inserted or set on a segment is kept there and shows back. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace HPS
{
    /// <summary>One item of the database: a segment, a piece of geometry, an include link or a definition.</summary>
    internal class Node
    {
        private static long nextId;
        public Node(Type kind, string name, Node parent)
        {
            Kind = kind;
            Name = name ?? string.Empty;
            Id = ++nextId;
            if (parent != null) { Parent = parent; parent.Children.Add(this); }
        }

        public readonly long Id;
        public Type Kind;
        public string Name;
        public Node Parent;
        public Node Target;
        public Kit Data;
        public bool Deleted;
        public readonly List<Node> Children = new List<Node>();
        public readonly Dictionary<string, object> Attrs = new Dictionary<string, object>();
        public readonly Dictionary<long, byte[]> UserData = new Dictionary<long, byte[]>();

        public void Delete()
        {
            Parent?.Children.Remove(this);
            Parent = null;
            MarkDeleted();
        }

        private void MarkDeleted()
        {
            Deleted = true;
            foreach (var c in Children) c.MarkDeleted();
        }

        public Node Clone(Node parent)
        {
            var n = new Node(Kind, Name, parent) { Target = Target, Data = Data?.Copy() };
            foreach (var kv in Attrs) n.Attrs[kv.Key] = kv.Value is Kit k ? k.Copy() : kv.Value;
            foreach (var kv in UserData) n.UserData[kv.Key] = (byte[])kv.Value.Clone();
            foreach (var c in Children.ToList()) c.Clone(n);
            return n;
        }

        public IEnumerable<Node> Segments => Children.Where(c => c.Kind == Type.SegmentKey);
    }

    public partial class Key : Object
    {
        internal Node node;

        public Key() : base(IntPtr.Zero, false) { }
        public Key(Key in_that) : this() { node = in_that?.node; }
        public Key(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
        internal Key(Node n) : this() { node = n; }

        internal override void CopyFrom(Object other) { node = (other as Key)?.node; }
        internal static T Wrap<T>(Node n) where T : Key, new() => new T { node = n };
        internal Node Live => node != null && !node.Deleted ? node : throw new InvalidOperationException("HPS: the key is empty or deleted.");

        public override Type Type() => node == null || node.Deleted ? HPS.Type.None : node.Kind;
        public override Type ObjectType() => Type();
        public override bool Empty() => node == null || node.Deleted;
        public bool HasOwner() => node?.Parent != null;
        public SegmentKey Owner() => node?.Parent == null ? new SegmentKey() : new SegmentKey(node.Parent);
        public SegmentKey Up() => Owner();
        public void Delete() { node?.Delete(); }
        public override void Dispose() { }
        public ulong GetInstanceID() => node == null ? 0UL : (ulong)node.Id;
        public Key CopyTo(SegmentKey in_destination) => new Key(Live.Clone(in_destination.Live));

        public void MoveTo(SegmentKey in_new_owner)
        {
            var n = Live;
            n.Parent?.Children.Remove(n);
            n.Parent = in_new_owner.Live;
            n.Parent.Children.Add(n);
        }

        public Key SetUserData(IntPtr in_index, byte[] in_data) { Live.UserData[in_index.ToInt64()] = (byte[])in_data.Clone(); return this; }
        public Key UnsetUserData(IntPtr in_index) { Live.UserData.Remove(in_index.ToInt64()); return this; }
        public bool ShowUserData(IntPtr in_index, out byte[] out_data)
        {
            out_data = new byte[0];
            if (node == null || !node.UserData.TryGetValue(in_index.ToInt64(), out var d)) return false;
            out_data = (byte[])d.Clone();
            return true;
        }
        public bool ShowUserData(out IntPtr[] out_indices, out byte[][] out_data)
        {
            var all = node?.UserData.ToList() ?? new List<KeyValuePair<long, byte[]>>();
            out_indices = all.Select(kv => new IntPtr(kv.Key)).ToArray();
            out_data = all.Select(kv => (byte[])kv.Value.Clone()).ToArray();
            return all.Count > 0;
        }

        public bool Equals(Key other) => other is object && other.node == node;
        public override bool Equals(object o) => o is Key k && k.node == node;
        public override int GetHashCode() => node?.GetHashCode() ?? 0;
        public static bool operator ==(Key a, Key b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(Key a, Key b) => !(a == b);
        public override string ToString() => node == null ? "HPS::Key(empty)" : $"HPS::{node.Kind}({node.Id})";
    }

    public partial class IncludeKey : Key
    {
        public IncludeKey() { }
        public IncludeKey(Key in_that) : base(in_that) { }
        internal IncludeKey(Node n) : base(n) { }
        public SegmentKey GetTarget() => node?.Target == null ? new SegmentKey() : new SegmentKey(node.Target);
        public IncludeKey SetConditionalExpression(ConditionalExpression in_condition) { Live.Attrs["Condition"] = in_condition; return this; }
    }

    public partial class ReferenceKey : Key
    {
        public ReferenceKey(Key in_that) : base(in_that) { }
        internal ReferenceKey(Node n) : base(n) { }
    }

    public partial class StyleKey : Key
    {
        public StyleKey(Key in_that) : base(in_that) { }
        internal StyleKey(Node n) : base(n) { }
        public SegmentKey ShowSource() => node?.Target == null ? new SegmentKey() : new SegmentKey(node.Target);
    }

    /// <summary>A condition term, or NOT/AND/OR/XOR over operand expressions.</summary>
    public partial class ConditionalExpression : Object
    {
        private readonly Type type = HPS.Type.ConditionalExpressionTerm;
        private readonly ConditionalExpression[] operands;
        public ConditionalExpression(string in_condition) { Condition = in_condition; }
        private ConditionalExpression(Type in_type, params ConditionalExpression[] in_operands) { type = in_type; operands = in_operands; }
        public string Condition { get; }
        public override Type ObjectType() => type;
        public bool ShowCondition(out string out_condition) { out_condition = Condition; return operands == null; }
        public bool ShowOperands(out ConditionalExpression[] out_operands) { out_operands = operands == null ? null : (ConditionalExpression[])operands.Clone(); return operands != null; }
        public static ConditionalExpression NOT(ConditionalExpression in_operand) => new ConditionalExpression(HPS.Type.ConditionalExpressionNot, in_operand);
        public static ConditionalExpression AND(ConditionalExpression in_a, ConditionalExpression in_b) => new ConditionalExpression(HPS.Type.ConditionalExpressionAnd, in_a, in_b);
        public static ConditionalExpression OR(ConditionalExpression in_a, ConditionalExpression in_b) => new ConditionalExpression(HPS.Type.ConditionalExpressionOr, in_a, in_b);
        public static ConditionalExpression XOR(ConditionalExpression in_a, ConditionalExpression in_b) => new ConditionalExpression(HPS.Type.ConditionalExpressionXor, in_a, in_b);
        public override string ToString()
        {
            if (operands == null) return Condition;
            if (type == HPS.Type.ConditionalExpressionNot) return "!(" + operands[0] + ")";
            var op = type == HPS.Type.ConditionalExpressionAnd ? " && " : type == HPS.Type.ConditionalExpressionOr ? " || " : " ^ ";
            return "(" + operands[0] + op + operands[1] + ")";
        }
    }

    public partial class SegmentKey : Key
    {
        public SegmentKey() { }
        public SegmentKey(Key in_that) : base(in_that) { }
        public SegmentKey(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
        internal SegmentKey(Node n) : base(n) { }

        public string Name() => node?.Name ?? string.Empty;
        public SegmentKey SetName(string in_name) { Live.Name = in_name ?? string.Empty; return this; }

        /// <summary>An unnamed subsegment is new each time; a named one is found or created.</summary>
        public SegmentKey Subsegment() => new SegmentKey(new Node(HPS.Type.SegmentKey, string.Empty, Live));
        public SegmentKey Subsegment(string in_segment_name) => Subsegment(in_segment_name, true);
        public SegmentKey Subsegment(string in_segment_name, bool in_create_if_not_present)
        {
            if (string.IsNullOrEmpty(in_segment_name)) return in_create_if_not_present ? Subsegment() : new SegmentKey();
            var found = Live.Segments.FirstOrDefault(c => string.Equals(c.Name, in_segment_name, StringComparison.OrdinalIgnoreCase));
            if (found != null) return new SegmentKey(found);
            return in_create_if_not_present ? new SegmentKey(new Node(HPS.Type.SegmentKey, in_segment_name, Live)) : new SegmentKey();
        }
        public SegmentKey Down(string in_segment_name) => Subsegment(in_segment_name, false);

        public ulong ShowSubsegments() => (ulong)(node?.Segments.Count() ?? 0);
        public ulong ShowSubsegments(out SegmentKey[] out_children)
        {
            out_children = node?.Segments.Select(c => new SegmentKey(c)).ToArray() ?? new SegmentKey[0];
            return (ulong)out_children.Length;
        }
        public ulong ShowIncludes(out IncludeKey[] out_includes)
        {
            out_includes = node?.Children.Where(c => c.Kind == HPS.Type.IncludeKey).Select(c => new IncludeKey(c)).ToArray() ?? new IncludeKey[0];
            return (ulong)out_includes.Length;
        }

        internal static IEnumerable<Node> All(Node n) => new[] { n }.Concat(n.Children.SelectMany(All));

        public IncludeKey IncludeSegment(SegmentKey in_seg) => new IncludeKey(new Node(HPS.Type.IncludeKey, string.Empty, Live) { Target = in_seg.Live });
        public IncludeKey IncludeSegment(SegmentKey in_seg, ConditionalExpression in_condition) => IncludeSegment(in_seg).SetConditionalExpression(in_condition);
        public ReferenceKey ReferenceGeometry(Key in_key) => new ReferenceKey(new Node(HPS.Type.ReferenceKey, string.Empty, Live) { Target = in_key.Live });

        /// <summary>Removes the contents of this segment (geometry and subsegments, or only what the types name).</summary>
        public SegmentKey Flush() => Flush(Search.Type.Everything, Search.Space.SegmentOnly);
        public SegmentKey Flush(Search.Type in_type, Search.Space in_space) => Flush(new[] { in_type }, in_space);
        public SegmentKey Flush(Search.Type[] in_types, Search.Space in_space)
        {
            foreach (var c in Live.Children.ToList())
            {
                if (in_types.Any(t => Search.Matches(t, c))) c.Delete();
                else if (in_space == Search.Space.SubsegmentsAndIncludes && c.Kind == HPS.Type.SegmentKey) new SegmentKey(c).Flush(in_types, in_space);
            }
            if (in_types.Any(t => t == Search.Type.Everything || t == Search.Type.Attributes)) Live.Attrs.Clear();
            return this;
        }

        public ulong Find(Search.Type in_request, Search.Space in_search_space, out SearchResults out_results) => Find(new[] { in_request }, in_search_space, out out_results);
        public ulong Find(Search.Type[] in_requests, Search.Space in_search_space, out SearchResults out_results)
        {
            var found = new List<Key>();
            Collect(Live, in_requests, in_search_space, found, new HashSet<Node>());
            out_results = new SearchResults(found);
            return (ulong)found.Count;
        }
        public ulong Find(SearchOptionsKit in_options, out SearchResults out_results)
        {
            in_options.ShowCriteria(out Search.Type[] types);
            in_options.ShowSearchSpace(out Search.Space space);
            return Find(types ?? new[] { Search.Type.Everything }, space, out out_results);
        }

        private static void Collect(Node n, Search.Type[] types, Search.Space space, List<Key> found, HashSet<Node> seen)
        {
            if (!seen.Add(n)) return;
            foreach (var c in n.Children)
            {
                if (types.Any(t => Search.Matches(t, c))) found.Add(Search.KeyFor(c));
                if (space == Search.Space.SegmentOnly) continue;
                if (c.Kind == HPS.Type.SegmentKey) Collect(c, types, space, found, seen);
                else if (c.Kind == HPS.Type.IncludeKey && c.Target != null && space == Search.Space.SubsegmentsAndIncludes) Collect(c.Target, types, space, found, seen);
            }
        }

        internal T Insert<T>(Type kind, Kit data) where T : Key, new() => Wrap<T>(new Node(kind, string.Empty, Live) { Data = data?.Copy() });

        public ShellKey InsertShell(ShellKit in_kit) => Insert<ShellKey>(HPS.Type.ShellKey, in_kit);
        public ShellKey InsertShell(Point[] in_points, int[] in_facelist) => InsertShell(new ShellKit().SetPoints(in_points).SetFacelist(in_facelist));
        public LineKey InsertLine(LineKit in_kit) => Insert<LineKey>(HPS.Type.LineKey, in_kit);
        public LineKey InsertLine(Point[] in_points) => InsertLine(new LineKit().SetPoints(in_points));
        public LineKey InsertLine(Point in_pt1, Point in_pt2) => InsertLine(new[] { in_pt1, in_pt2 });
        public PolygonKey InsertPolygon(PolygonKit in_kit) => Insert<PolygonKey>(HPS.Type.PolygonKey, in_kit);
        public PolygonKey InsertPolygon(Point[] in_points) => InsertPolygon(new PolygonKit().SetPoints(in_points));
        public TextKey InsertText(TextKit in_kit) => Insert<TextKey>(HPS.Type.TextKey, in_kit);
        public TextKey InsertText(Point in_position, string in_text) => InsertText(new TextKit().SetPosition(in_position).SetText(in_text));
        public MarkerKey InsertMarker(MarkerKit in_kit) => Insert<MarkerKey>(HPS.Type.MarkerKey, in_kit);
        public MarkerKey InsertMarker(Point in_position) => InsertMarker(new MarkerKit().SetPoint(in_position));
        public CircleKey InsertCircle(CircleKit in_kit) => Insert<CircleKey>(HPS.Type.CircleKey, in_kit);
        public CircleKey InsertCircle(Point in_center, float in_radius, Vector in_normal) => InsertCircle(new CircleKit().SetCenter(in_center).SetRadius(in_radius).SetNormal(in_normal));
        public CircularArcKey InsertCircularArc(CircularArcKit in_kit) => Insert<CircularArcKey>(HPS.Type.CircularArcKey, in_kit);
        public CircularArcKey InsertCircularArc(Point in_start, Point in_middle, Point in_end) => InsertCircularArc(new CircularArcKit().SetStart(in_start).SetMiddle(in_middle).SetEnd(in_end));
        public EllipseKey InsertEllipse(EllipseKit in_kit) => Insert<EllipseKey>(HPS.Type.EllipseKey, in_kit);
        public EllipticalArcKey InsertEllipticalArc(EllipticalArcKit in_kit) => Insert<EllipticalArcKey>(HPS.Type.EllipticalArcKey, in_kit);
        public NURBSCurveKey InsertNURBSCurve(NURBSCurveKit in_kit) => Insert<NURBSCurveKey>(HPS.Type.NURBSCurveKey, in_kit);
        public CylinderKey InsertCylinder(CylinderKit in_kit) => Insert<CylinderKey>(HPS.Type.CylinderKey, in_kit);
        public GridKey InsertGrid(GridKit in_kit) => Insert<GridKey>(HPS.Type.GridKey, in_kit);
        public CuttingSectionKey InsertCuttingSection(CuttingSectionKit in_kit) => Insert<CuttingSectionKey>(HPS.Type.CuttingSectionKey, in_kit);
        public DistantLightKey InsertDistantLight(DistantLightKit in_kit) => Insert<DistantLightKey>(HPS.Type.DistantLightKey, in_kit);

        /// <summary>Turns a curve (circle, arc, ellipse, NURBS curve, line) into a polyline in this segment.</summary>
        public LineKey InsertLineFromGeometry(Key in_geometry) => InsertLine(Tessellation.Points(in_geometry.Live));
        public ShellKey InsertShellFromGeometry(Key in_geometry) => InsertShell(new ShellKit().SetPoints(Tessellation.Points(in_geometry.Live)).SetFacelist(Tessellation.Fan(Tessellation.Points(in_geometry.Live).Length)));

        internal T Attr<T>(string name) => node != null && node.Attrs.TryGetValue(name, out var v) && v is T t ? t : default(T);
        internal SegmentKey SetAttr(string name, object value) { Live.Attrs[name] = value is Kit k ? k.Copy() : value; return this; }
        internal SegmentKey UnsetAttr(string name) { Live.Attrs.Remove(name); return this; }
        internal bool ShowAttr<T>(string name, out T value) where T : Kit, new()
        {
            var k = Attr<T>(name);
            value = k == null ? new T() : (T)k.Copy();
            return k != null;
        }

        public SegmentKey SetModellingMatrix(MatrixKit in_kit) => SetAttr("ModellingMatrix", in_kit);
        public bool ShowModellingMatrix(out MatrixKit out_kit) => ShowAttr("ModellingMatrix", out out_kit);
        public SegmentKey UnsetModellingMatrix() => UnsetAttr("ModellingMatrix");
        public SegmentKey SetCamera(CameraKit in_kit) => SetAttr("Camera", in_kit);
        public bool ShowCamera(out CameraKit out_kit) => ShowAttr("Camera", out out_kit);
        public bool ShowVisibility(out VisibilityKit out_kit) => ShowAttr("Visibility", out out_kit);
        public bool ShowMaterialMapping(out MaterialMappingKit out_kit) => ShowAttr("MaterialMapping", out out_kit);
        public SegmentKey SetSelectability(SelectabilityKit in_kit) => SetAttr("Selectability", Merge<SelectabilityKit>("Selectability", in_kit));
        public bool ShowSelectability(out SelectabilityKit out_kit) => ShowAttr("Selectability", out out_kit);

        public SegmentKey SetTextAttribute(TextAttributeKit in_kit) => SetAttr("TextAttribute", Merge<TextAttributeKit>("TextAttribute", in_kit));
        public SegmentKey SetSubwindow(SubwindowKit in_kit) => SetAttr("Subwindow", Merge<SubwindowKit>("Subwindow", in_kit));
        public SegmentKey UnsetSubwindow() => UnsetAttr("Subwindow");
        public SegmentKey SetVisualEffects(VisualEffectsKit in_kit) => SetAttr("VisualEffects", Merge<VisualEffectsKit>("VisualEffects", in_kit));
        public SegmentKey UnsetVisualEffects() => UnsetAttr("VisualEffects");
        public SegmentKey SetCuttingSectionAttribute(CuttingSectionAttributeKit in_kit) => SetAttr("CuttingSectionAttribute", Merge<CuttingSectionAttributeKit>("CuttingSectionAttribute", in_kit));
        public SegmentKey SetPriority(int in_priority) => SetAttr("Priority", in_priority);
        public bool ShowPriority(out int out_priority) { out_priority = Attr<int>("Priority"); return node?.Attrs.ContainsKey("Priority") == true; }
        public SegmentKey SetCondition(string in_condition) { GetConditionControl().SetCondition(in_condition); return this; }
        public bool ShowBounding(out BoundingKit out_kit)
        {
            out_kit = new BoundingKit();
            if (!GetBoundingControl().ShowVolume(out SimpleSphere sphere, out SimpleCuboid box)) return false;
            out_kit.SetVolume(box).SetVolume(sphere);
            return true;
        }

        internal T Merge<T>(string name, T kit) where T : Kit, new()
        {
            var merged = Attr<T>(name)?.Copy() as T ?? new T();
            foreach (var kv in kit.bag) merged.bag[kv.Key] = kv.Value;
            return merged;
        }

        /// <summary>Controls write into this segment's attributes; each is a small view onto one attribute kit.</summary>
        public VisibilityControl GetVisibilityControl() => new VisibilityControl(this);
        public MaterialMappingControl GetMaterialMappingControl() => new MaterialMappingControl(this);
        public ModellingMatrixControl GetModellingMatrixControl() => new ModellingMatrixControl(this);
        public DrawingAttributeControl GetDrawingAttributeControl() => new DrawingAttributeControl(this);
        public LineAttributeControl GetLineAttributeControl() => new LineAttributeControl(this);
        public TextAttributeControl GetTextAttributeControl() => new TextAttributeControl(this);
        public BoundingControl GetBoundingControl() => new BoundingControl(this);
        public SelectabilityControl GetSelectabilityControl() => new SelectabilityControl(this);
        public CameraControl GetCameraControl() => new CameraControl(this);
        public StyleControl GetStyleControl() => new StyleControl(this);
        public PortfolioControl GetPortfolioControl() => new PortfolioControl(this);
        public ConditionControl GetConditionControl() => new ConditionControl(this);
        public MarkerAttributeControl GetMarkerAttributeControl() => new MarkerAttributeControl(this);
        public EdgeAttributeControl GetEdgeAttributeControl() => new EdgeAttributeControl(this);
        public CullingControl GetCullingControl() => new CullingControl(this);
        public TransformMaskControl GetTransformMaskControl() => new TransformMaskControl(this);
        public AttributeLockControl GetAttributeLockControl() => new AttributeLockControl(this);
        public CuttingSectionAttributeControl GetCuttingSectionAttributeControl() => new CuttingSectionAttributeControl(this);
        public SubwindowControl GetSubwindowControl() => new SubwindowControl(this);
        public HiddenLineAttributeControl GetHiddenLineAttributeControl() => new HiddenLineAttributeControl(this);
        public PerformanceControl GetPerformanceControl() => new PerformanceControl(this);
        public VisualEffectsControl GetVisualEffectsControl() => new VisualEffectsControl(this);
        public ColorInterpolationControl GetColorInterpolationControl() => new ColorInterpolationControl(this);
        public LightingAttributeControl GetLightingAttributeControl() => new LightingAttributeControl(this);
        public CurveAttributeControl GetCurveAttributeControl() => new CurveAttributeControl(this);
    }

    /// <summary>Geometry keys: each shows the kit it was inserted with.</summary>
    public partial class GeometryKey : Key
    {
        public GeometryKey() { }
        public GeometryKey(Key in_that) : base(in_that) { }
        internal TKit Kit<TKit>() where TKit : Kit, new() => Live.Data as TKit ?? (TKit)(Live.Data = new TKit());
        internal TKey Change<TKey, TKit>(Action<TKit> edit) where TKey : Key where TKit : Kit, new() { edit(Kit<TKit>()); return (TKey)(Key)this; }
    }
}
