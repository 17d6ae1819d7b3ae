// Stand-in for the HOOPS Visualize renderer (HPS): geometry kits and keys. A kit keeps what is set on it; a key
// shows the kit it was inserted with. Curves turn into polylines (Tessellation) for InsertLineFromGeometry.
using System;
using System.Collections.Generic;
using System.Linq;

namespace HPS
{
    public static partial class Line { public enum SizeUnits { ScaleFactor, ObjectSpace, SubscreenRelative, WindowRelative, WorldSpace, Points, Pixels } }
    public static partial class InfiniteLine { public enum Type { Line, Ray } }
    public static partial class Cylinder { public enum Capping { None, First, Last, Both } }
    public static partial class Marker { public enum SizeUnits { ScaleFactor, ObjectSpace, SubscreenRelative, WindowRelative, WorldSpace, Points, Pixels } }

    public static partial class Text
    {
        public enum Alignment { TopLeft, CenterLeft, BottomLeft, TopCenter, Center, BottomCenter, TopRight, CenterRight, BottomRight }
        public enum ReferenceFrame { WorldAligned, PathAligned }
        public enum Justification { Left, Right, Center }
        public enum SizeUnits { ObjectSpace, SubscreenRelative, WindowRelative, WorldSpace, Points, Pixels }
        public enum Transform { Transformable, NonTransformable, CharacterPositionOnly, CharacterPositionAdjusted }
        public enum Renderer { Default, Driver, Truetype }
        public enum Preference { Default, Vector, Raster, Exterior }
        public enum RegionAlignment { RegionTop, RegionCenter, RegionBottom }
        public enum RegionFitting { Left, Right, Center, Distributed, Spacing, Width, Auto }
        public enum MarginUnits { ObjectSpace, SubscreenRelative, WindowRelative, WorldSpace, Points, Pixels, Percent }
        public enum Rotation { None, Rotate, FollowPath }
        public enum GreekingMode { Nothing, Lines, Box }
        public enum GreekingUnits { ObjectSpace, SubscreenRelative, WindowRelative, WorldSpace, Points, Pixels }
        public enum SizeToleranceUnits { ObjectSpace, SubscreenRelative, WindowRelative, WorldSpace, Points, Pixels, Percent }
    }

    public partial class ShellKit : Kit
    {
        public ShellKit SetPoints(Point[] in_points) { Put("Points", (Point[])in_points.Clone()); return this; }
        public bool ShowPoints(out Point[] out_points) => ShowArray("Points", out out_points);
        public ShellKit SetFacelist(int[] in_facelist) { Put("Facelist", (int[])in_facelist.Clone()); return this; }
        public bool ShowFacelist(out int[] out_facelist) => ShowArray("Facelist", out out_facelist);
        public ShellKit SetVertexParametersByList(ulong[] in_vertices, float[] in_params, ulong in_param_width)
        { Put("VertexParameterVertices", (ulong[])in_vertices.Clone()); Put("VertexParameters", (float[])in_params.Clone()); Put("VertexParameterWidth", in_param_width); return this; }
        public ShellKit SetVertexRGBColorsByRange(ulong in_start, RGBColor[] in_colors) { Put("VertexColors", (RGBColor[])in_colors.Clone()); return this; }
        public ulong GetPointCount() => (ulong)(Get<Point[]>("Points")?.Length ?? 0);
        public ulong GetFaceCount() => (ulong)Tessellation.Faces(Get<int[]>("Facelist")).Count;
        internal bool ShowArray<T>(string key, out T[] value) { var ok = Show(key, out value); value = (T[])value?.Clone() ?? new T[0]; return ok; }
    }

    public partial class MeshKit : Kit
    {
        public bool ShowPoints(out Point[] out_points) { var ok = Show("Points", out out_points); out_points = out_points ?? new Point[0]; return ok; }
    }

    /// <summary>Polyline kits (line, polygon) share their point list.</summary>
    public partial class PointsKit<TSelf> : Kit where TSelf : PointsKit<TSelf>
    {
        public TSelf SetPoints(Point[] in_points) { Put("Points", (Point[])in_points.Clone()); return (TSelf)this; }
        public bool ShowPoints(out Point[] out_points) { var ok = Show("Points", out out_points); out_points = (Point[])out_points?.Clone() ?? new Point[0]; return ok; }
        public ulong GetPointCount() => (ulong)(Get<Point[]>("Points")?.Length ?? 0);
        public TSelf EditPointsByReplacement(ulong in_offset, Point[] in_points) { Put("Points", Tessellation.Replace(Get<Point[]>("Points"), in_offset, in_points)); return (TSelf)this; }
        public TSelf EditPointsByInsertion(ulong in_offset, Point[] in_points) { var l = (Get<Point[]>("Points") ?? new Point[0]).ToList(); l.InsertRange(Math.Min((int)in_offset, l.Count), in_points); Put("Points", l.ToArray()); return (TSelf)this; }
        public TSelf EditPointsByDeletion(ulong in_offset, ulong in_count) { var l = (Get<Point[]>("Points") ?? new Point[0]).ToList(); int at = Math.Min((int)in_offset, l.Count); l.RemoveRange(at, Math.Min((int)in_count, l.Count - at)); Put("Points", l.ToArray()); return (TSelf)this; }
    }

    public partial class LineKit : PointsKit<LineKit> { }
    public partial class PolygonKit : PointsKit<PolygonKit> { }

    public partial class InfiniteLineKit : Kit
    {
        public bool ShowFirst(out Point out_first) => Show("First", out out_first);
        public bool ShowSecond(out Point out_second) => Show("Second", out out_second);
        public bool ShowType(out InfiniteLine.Type out_type) => Show("Type", out out_type);
    }

    public partial class MarkerKit : Kit
    {
        public MarkerKit SetPoint(Point in_point) { Put("Point", in_point); return this; }
        public bool ShowPoint(out Point out_point) => Show("Point", out out_point);
    }

    public partial class CircleKit : Kit
    {
        public CircleKit SetCenter(Point in_center) { Put("Center", in_center); return this; }
        public CircleKit SetRadius(float in_radius) { Put("Radius", in_radius); return this; }
        public CircleKit SetNormal(Vector in_normal) { Put("Normal", in_normal); return this; }
        public bool ShowCenter(out Point out_center) => Show("Center", out out_center);
        public bool ShowRadius(out float out_radius) => Show("Radius", out out_radius);
        public bool ShowNormal(out Vector out_normal) => Show("Normal", out out_normal);
    }

    /// <summary>Three-point kits (circular arc and wedge).</summary>
    public partial class ThreePointKit<TSelf> : Kit where TSelf : ThreePointKit<TSelf>
    {
        public TSelf SetStart(Point in_start) { Put("Start", in_start); return (TSelf)this; }
        public TSelf SetMiddle(Point in_middle) { Put("Middle", in_middle); return (TSelf)this; }
        public TSelf SetEnd(Point in_end) { Put("End", in_end); return (TSelf)this; }
        public bool ShowStart(out Point out_start) => Show("Start", out out_start);
        public bool ShowMiddle(out Point out_middle) => Show("Middle", out out_middle);
        public bool ShowEnd(out Point out_end) => Show("End", out out_end);
    }

    public partial class CircularArcKit : ThreePointKit<CircularArcKit> { }
    public partial class CircularWedgeKit : ThreePointKit<CircularWedgeKit> { }

    public partial class EllipseKit : Kit
    {
        public EllipseKit SetCenter(Point in_center) { Put("Center", in_center); return this; }
        public EllipseKit SetMajor(Point in_major) { Put("Major", in_major); return this; }
        public EllipseKit SetMinor(Point in_minor) { Put("Minor", in_minor); return this; }
        public bool ShowCenter(out Point out_center) => Show("Center", out out_center);
        public bool ShowMajor(out Point out_major) => Show("Major", out out_major);
        public bool ShowMinor(out Point out_minor) => Show("Minor", out out_minor);
    }

    public partial class EllipticalArcKit : Kit
    {
        public EllipticalArcKit SetCenter(Point in_center) { Put("Center", in_center); return this; }
        public EllipticalArcKit SetMajor(Point in_major) { Put("Major", in_major); return this; }
        public EllipticalArcKit SetMinor(Point in_minor) { Put("Minor", in_minor); return this; }
        public EllipticalArcKit SetStart(float in_start) { Put("Start", in_start); return this; }
        public EllipticalArcKit SetEnd(float in_end) { Put("End", in_end); return this; }
        public bool ShowCenter(out Point out_center) => Show("Center", out out_center);
        public bool ShowMajor(out Point out_major) => Show("Major", out out_major);
        public bool ShowMinor(out Point out_minor) => Show("Minor", out out_minor);
        public bool ShowStart(out float out_start) => Show("Start", out out_start);
        public bool ShowEnd(out float out_end) => Show("End", out out_end);
    }

    public partial class NURBSCurveKit : Kit
    {
        public NURBSCurveKit SetDegree(ulong in_degree) { Put("Degree", in_degree); return this; }
        public NURBSCurveKit SetPoints(Point[] in_points) { Put("Points", (Point[])in_points.Clone()); return this; }
        public NURBSCurveKit SetWeights(float[] in_weights) { Put("Weights", (float[])in_weights.Clone()); return this; }
        public NURBSCurveKit SetKnots(float[] in_knots) { Put("Knots", (float[])in_knots.Clone()); return this; }
        public NURBSCurveKit SetParameters(float in_start, float in_end) { Put("Start", in_start); Put("End", in_end); return this; }
        public bool ShowDegree(out ulong out_degree) => Show("Degree", out out_degree);
        public bool ShowPoints(out Point[] out_points) { var ok = Show("Points", out out_points); out_points = out_points ?? new Point[0]; return ok; }
        public bool ShowWeights(out float[] out_weights) { var ok = Show("Weights", out out_weights); out_weights = out_weights ?? new float[0]; return ok; }
        public bool ShowKnots(out float[] out_knots) { var ok = Show("Knots", out out_knots); out_knots = out_knots ?? new float[0]; return ok; }
        public bool ShowParameters(out float out_start, out float out_end) { Show("Start", out out_start); return Show("End", out out_end); }
    }

    public partial class NURBSSurfaceKit : Kit
    {
    }

    public partial class SphereKit : Kit
    {
    }

    public partial class CylinderKit : Kit
    {
        public CylinderKit SetPoints(Point[] in_points) { Put("Points", (Point[])in_points.Clone()); return this; }
        public CylinderKit SetRadii(float[] in_radii) { Put("Radii", (float[])in_radii.Clone()); return this; }
        public CylinderKit SetCaps(Cylinder.Capping in_caps) { Put("Caps", in_caps); return this; }
    }

    public static partial class Grid { public enum Type { Quadrilateral, Radial } }

    public partial class GridKit : Kit
    {
        public GridKit SetType(Grid.Type in_type) { Put("Type", in_type); return this; }
        public GridKit SetOrigin(Point in_origin) { Put("Origin", in_origin); return this; }
        public GridKit SetFirstPoint(Point in_first_point) { Put("FirstPoint", in_first_point); return this; }
        public GridKit SetSecondPoint(Point in_second_point) { Put("SecondPoint", in_second_point); return this; }
        public GridKit SetFirstCount(int in_first_count) { Put("FirstCount", in_first_count); return this; }
        public GridKit SetSecondCount(int in_second_count) { Put("SecondCount", in_second_count); return this; }
        public bool ShowOrigin(out Point out_origin) => Show("Origin", out out_origin);
    }

    public partial class CuttingSectionKit : Kit
    {
        public CuttingSectionKit SetPlanes(Plane[] in_planes) { Put("Planes", (Plane[])in_planes.Clone()); return this; }
        public bool ShowPlanes(out Plane[] out_planes) { var ok = Show("Planes", out out_planes); out_planes = out_planes ?? new Plane[0]; return ok; }
    }

    public static partial class CuttingSection
    {
        public enum Mode { None, Round, Square, Plane }
        public enum CappingLevel { Segment, SegmentTree, Off }
        public enum GatheringLevel { Segment, SegmentTree }
        public enum CuttingLevel { Global, Local }
        public enum ToleranceUnits { ObjectSpace, WorldSpace, Percent }
        public enum MaterialPreference { Explicit, Implicit }
    }

    public partial class DistantLightKit : Kit
    {
        public DistantLightKit SetDirection(Vector in_vector) { Put("Direction", in_vector); return this; }
        public DistantLightKit SetCameraRelative(bool in_state) { Put("CameraRelative", in_state); return this; }
    }

    public partial class SpotlightKit : Kit
    {
    }

    public partial class TextKit : Kit
    {
        public TextKit SetText(string in_string) { Put("Text", in_string); return this; }
        public TextKit SetPosition(Point in_position) { Put("Position", in_position); return this; }
        public TextKit SetFont(string in_name) { Put("Font", in_name); return this; }
        public TextKit SetColor(RGBAColor in_rgba_color) { Put("Color", in_rgba_color); return this; }
        public TextKit SetAlignment(Text.Alignment in_alignment) { Put("Alignment", in_alignment); return this; }
        public TextKit SetSize(float in_size, Text.SizeUnits in_units) { Put("Size", in_size); Put("SizeUnits", in_units); return this; }
        public TextKit SetBold(bool in_state) { Put("Bold", in_state); return this; }
        public TextKit SetItalic(bool in_state) { Put("Italic", in_state); return this; }
        public TextKit SetOverline(bool in_state) { Put("Overline", in_state); return this; }
        public TextKit SetStrikethrough(bool in_state) { Put("Strikethrough", in_state); return this; }
        public TextKit SetUnderline(bool in_state) { Put("Underline", in_state); return this; }
        public TextKit SetSlant(float in_angle) { Put("Slant", in_angle); return this; }
        public TextKit SetSpacing(float in_multiplier) { Put("Spacing", in_multiplier); return this; }
        public TextKit SetRotation(float in_rotation) { Put("Rotation", in_rotation); return this; }
        public TextKit SetLineSpacing(float in_multiplier) { Put("LineSpacing", in_multiplier); return this; }
        public TextKit SetExtraSpace(bool in_state, float in_size, Text.SizeUnits in_units) { Put("ExtraSpace", in_state); Put("ExtraSpaceSize", in_size); Put("ExtraSpaceUnits", in_units); return this; }
        public TextKit SetRegion(Point[] in_region, Text.RegionAlignment in_region_alignment, Text.RegionFitting in_region_fitting, bool in_region_proportional, bool in_region_text_extents, bool in_region_adjust_direction)
        { Put("Region", (Point[])in_region.Clone()); Put("RegionAlignment", in_region_alignment); Put("RegionFitting", in_region_fitting); Put("RegionProportional", in_region_proportional); Put("RegionTextExtents", in_region_text_extents); Put("RegionAdjustDirection", in_region_adjust_direction); return this; }
        public bool ShowText(out string out_string) { var ok = Show("Text", out out_string); out_string = out_string ?? string.Empty; return ok; }
        public bool ShowPosition(out Point out_position) => Show("Position", out out_position);
        public bool ShowFont(out string out_name) => Show("Font", out out_name);
        public bool ShowSize(out float out_size, out Text.SizeUnits out_units) { Show("SizeUnits", out out_units); return Show("Size", out out_size); }
        public bool ShowBold(out bool out_state) => Show("Bold", out out_state);
        public bool ShowItalic(out bool out_state) => Show("Italic", out out_state);
        public bool ShowUnderline(out bool out_state) => Show("Underline", out out_state);
        public bool ShowStrikethrough(out bool out_state) => Show("Strikethrough", out out_state);
        public bool ShowOverline(out bool out_state) => Show("Overline", out out_state);
        public bool ShowSlant(out float out_angle) => Show("Slant", out out_angle);
        public bool ShowSpacing(out float out_multiplier) => Show("Spacing", out out_multiplier);
        public bool ShowLineSpacing(out float out_multiplier) => Show("LineSpacing", out out_multiplier);
        public bool ShowExtraSpace(out bool out_state, out float out_size, out Text.SizeUnits out_units) { Show("ExtraSpaceSize", out out_size); Show("ExtraSpaceUnits", out out_units); return Show("ExtraSpace", out out_state); }
        public bool ShowRegion(out Point[] out_region, out Text.RegionAlignment out_region_alignment, out Text.RegionFitting out_region_fitting, out bool out_region_proportional, out bool out_region_text_extents, out bool out_region_adjust_direction)
        {
            Show("RegionAlignment", out out_region_alignment); Show("RegionFitting", out out_region_fitting); Show("RegionProportional", out out_region_proportional);
            Show("RegionTextExtents", out out_region_text_extents); Show("RegionAdjustDirection", out out_region_adjust_direction);
            bool ok = Show("Region", out out_region);
            out_region = (Point[])out_region?.Clone() ?? new Point[0];
            return ok;
        }

        /// <summary>Edits the text by row (lines split at '\n') and column, as the key's editing calls do.</summary>
        internal void EditText(ulong row, ulong column, ulong count, string insert)
        {
            Show("Text", out string text);
            var lines = (text ?? string.Empty).Split('\n').ToList();
            while (lines.Count <= (int)row) lines.Add(string.Empty);
            string line = lines[(int)row];
            int at = Math.Min((int)column, line.Length);
            lines[(int)row] = insert == null
                ? line.Remove(at, Math.Min((int)count, line.Length - at))
                : line.Insert(at, insert.Substring(0, Math.Min((int)count, insert.Length)));
            Put("Text", string.Join("\n", lines));
        }
    }

    public partial class ShellKey : GeometryKey
    {
        public ShellKey() { }
        public ShellKey(Key in_that) : base(in_that) { }
        public void Show(out ShellKit out_kit) { out_kit = (ShellKit)Kit<ShellKit>().Copy(); }
        public ShellKey SetPoints(Point[] in_points) => Change<ShellKey, ShellKit>(k => k.SetPoints(in_points));
        public ShellKey SetFacelist(int[] in_facelist) => Change<ShellKey, ShellKit>(k => k.SetFacelist(in_facelist));
        public ShellKey SetVertexRGBColorsByRange(ulong in_start, RGBColor[] in_colors) => Change<ShellKey, ShellKit>(k => k.SetVertexRGBColorsByRange(in_start, in_colors));
        public bool ShowPoints(out Point[] out_points) => Kit<ShellKit>().ShowPoints(out out_points);
        public bool ShowFacelist(out int[] out_facelist) => Kit<ShellKit>().ShowFacelist(out out_facelist);
        public ulong GetPointCount() => Kit<ShellKit>().GetPointCount();
        public ShellKey EditPointsByDeletion(ulong in_offset, ulong in_count) { var k = Kit<ShellKit>(); var l = (k.Get<Point[]>("Points") ?? new Point[0]).ToList(); int at = Math.Min((int)in_offset, l.Count); l.RemoveRange(at, Math.Min((int)in_count, l.Count - at)); k.Put("Points", l.ToArray()); return this; }
        /// <summary>Per vertex: whether a parameter was set, and the parameters (width per vertex as set).</summary>
        public bool ShowVertexParameters(out bool[] out_validities, out float[] out_params)
        {
            var k = Kit<ShellKit>();
            int n = (int)k.GetPointCount();
            var prms = (float[])k.Get<float[]>("VertexParameters")?.Clone() ?? new float[0];
            var set = k.Get<ulong[]>("VertexParameterVertices");
            out_validities = Enumerable.Range(0, n).Select(i => set == null ? prms.Length > 0 : set.Contains((ulong)i)).ToArray();
            out_params = prms;
            return prms.Length > 0;
        }
        public ulong GetFaceCount() => Kit<ShellKit>().GetFaceCount();
    }

    public partial class MeshKey : GeometryKey
    {
        public MeshKey(Key in_that) : base(in_that) { }
        public void Show(out MeshKit out_kit) { out_kit = (MeshKit)Kit<MeshKit>().Copy(); }
        public bool ShowPoints(out Point[] out_points) => Kit<MeshKit>().ShowPoints(out out_points);
    }

    public partial class LineKey : GeometryKey
    {
        public LineKey() { }
        public LineKey(Key in_that) : base(in_that) { }
        public void Set(LineKit in_kit) { Live.Data = in_kit.Copy(); }
        public void Show(out LineKit out_kit) { out_kit = (LineKit)Kit<LineKit>().Copy(); }
        public LineKey SetPoints(Point[] in_points) => Change<LineKey, LineKit>(k => k.SetPoints(in_points));
        public bool ShowPoints(out Point[] out_points) => Kit<LineKit>().ShowPoints(out out_points);
        public ulong GetPointCount() => Kit<LineKit>().GetPointCount();
        public LineKey EditPointsByReplacement(ulong in_offset, Point[] in_points) => Change<LineKey, LineKit>(k => k.EditPointsByReplacement(in_offset, in_points));
        public LineKey EditPointsByInsertion(ulong in_offset, Point[] in_points) => Change<LineKey, LineKit>(k => k.EditPointsByInsertion(in_offset, in_points));
        public LineKey EditPointsByDeletion(ulong in_offset, ulong in_count) => Change<LineKey, LineKit>(k => k.EditPointsByDeletion(in_offset, in_count));
    }

    public partial class PolygonKey : GeometryKey
    {
        public PolygonKey() { }
        public PolygonKey(Key in_that) : base(in_that) { }
        public void Show(out PolygonKit out_kit) { out_kit = (PolygonKit)Kit<PolygonKit>().Copy(); }
        public PolygonKey EditPointsByReplacement(ulong in_offset, Point[] in_points) => Change<PolygonKey, PolygonKit>(k => k.EditPointsByReplacement(in_offset, in_points));
        public bool ShowPoints(out Point[] out_points) => Kit<PolygonKit>().ShowPoints(out out_points);
    }

    public partial class InfiniteLineKey : GeometryKey
    {
        public InfiniteLineKey(Key in_that) : base(in_that) { }
        public void Show(out InfiniteLineKit out_kit) { out_kit = (InfiniteLineKit)Kit<InfiniteLineKit>().Copy(); }
        public bool ShowFirst(out Point out_first) => Kit<InfiniteLineKit>().ShowFirst(out out_first);
        public bool ShowSecond(out Point out_second) => Kit<InfiniteLineKit>().ShowSecond(out out_second);
    }

    public partial class MarkerKey : GeometryKey
    {
        public MarkerKey() { }
        public MarkerKey(Key in_that) : base(in_that) { }
        public void Show(out MarkerKit out_kit) { out_kit = (MarkerKit)Kit<MarkerKit>().Copy(); }
        public MarkerKey SetPoint(Point in_point) => Change<MarkerKey, MarkerKit>(k => k.SetPoint(in_point));
        public bool ShowPoint(out Point out_point) => Kit<MarkerKit>().ShowPoint(out out_point);
    }

    public partial class TextKey : GeometryKey
    {
        public TextKey() { }
        public TextKey(Key in_that) : base(in_that) { }
        public void Show(out TextKit out_kit) { out_kit = (TextKit)Kit<TextKit>().Copy(); }
        public bool ShowText(out string out_string) => Kit<TextKit>().ShowText(out out_string);
        public TextKey EditTextByInsertion(ulong in_row, ulong in_column, ulong in_count, string in_text) => Change<TextKey, TextKit>(k => k.EditText(in_row, in_column, in_count, in_text));
        public TextKey EditTextByDeletion(ulong in_row, ulong in_column, ulong in_count) => Change<TextKey, TextKit>(k => k.EditText(in_row, in_column, in_count, null));
        public bool ShowUnderline(out bool out_state) => Kit<TextKit>().ShowUnderline(out out_state);
        public bool ShowPosition(out Point out_position) => Kit<TextKit>().ShowPosition(out out_position);
    }

    public partial class CircleKey : GeometryKey
    {
        public CircleKey() { }
        public CircleKey(Key in_that) : base(in_that) { }
        public void Show(out CircleKit out_kit) { out_kit = (CircleKit)Kit<CircleKit>().Copy(); }
    }

    public partial class CircularArcKey : GeometryKey
    {
        public CircularArcKey() { }
        public CircularArcKey(Key in_that) : base(in_that) { }
        public void Show(out CircularArcKit out_kit) { out_kit = (CircularArcKit)Kit<CircularArcKit>().Copy(); }
    }

    public partial class CircularWedgeKey : GeometryKey
    {
        public CircularWedgeKey(Key in_that) : base(in_that) { }
        public void Show(out CircularWedgeKit out_kit) { out_kit = (CircularWedgeKit)Kit<CircularWedgeKit>().Copy(); }
    }

    public partial class EllipseKey : GeometryKey
    {
        public EllipseKey() { }
        public EllipseKey(Key in_that) : base(in_that) { }
        public void Set(EllipseKit in_kit) { Live.Data = in_kit.Copy(); }
        public void Show(out EllipseKit out_kit) { out_kit = (EllipseKit)Kit<EllipseKit>().Copy(); }
    }

    public partial class EllipticalArcKey : GeometryKey
    {
        public EllipticalArcKey() { }
        public EllipticalArcKey(Key in_that) : base(in_that) { }
        public void Set(EllipticalArcKit in_kit) { Live.Data = in_kit.Copy(); }
        public void Show(out EllipticalArcKit out_kit) { out_kit = (EllipticalArcKit)Kit<EllipticalArcKit>().Copy(); }
    }

    public partial class NURBSCurveKey : GeometryKey
    {
        public NURBSCurveKey() { }
        public NURBSCurveKey(Key in_that) : base(in_that) { }
        public void Set(NURBSCurveKit in_kit) { Live.Data = in_kit.Copy(); }
        public void Show(out NURBSCurveKit out_kit) { out_kit = (NURBSCurveKit)Kit<NURBSCurveKit>().Copy(); }
    }

    public partial class NURBSSurfaceKey : GeometryKey
    {
        public NURBSSurfaceKey(Key in_that) : base(in_that) { }
    }

    public partial class SphereKey : GeometryKey
    {
        public SphereKey(Key in_that) : base(in_that) { }
        public void Show(out SphereKit out_kit) { out_kit = (SphereKit)Kit<SphereKit>().Copy(); }
    }

    public partial class CylinderKey : GeometryKey
    {
        public CylinderKey() { }
        public CylinderKey(Key in_that) : base(in_that) { }
        public void Show(out CylinderKit out_kit) { out_kit = (CylinderKit)Kit<CylinderKit>().Copy(); }
    }

    public partial class GridKey : GeometryKey
    {
        public GridKey() { }
        public GridKey(Key in_that) : base(in_that) { }
        public void Show(out GridKit out_kit) { out_kit = (GridKit)Kit<GridKit>().Copy(); }
        public GridKey SetFirstPoint(Point in_first_point) => Change<GridKey, GridKit>(k => k.SetFirstPoint(in_first_point));
        public GridKey SetSecondPoint(Point in_second_point) => Change<GridKey, GridKit>(k => k.SetSecondPoint(in_second_point));
    }

    public partial class CuttingSectionKey : GeometryKey
    {
        public CuttingSectionKey() { }
        public CuttingSectionKey(Key in_that) : base(in_that) { }
        public void Show(out CuttingSectionKit out_kit) { out_kit = (CuttingSectionKit)Kit<CuttingSectionKit>().Copy(); }
        public CuttingSectionKey SetPlanes(Plane[] in_planes) => Change<CuttingSectionKey, CuttingSectionKit>(k => k.SetPlanes(in_planes));
        public bool ShowPlanes(out Plane[] out_planes) => Kit<CuttingSectionKit>().ShowPlanes(out out_planes);
    }

    public partial class DistantLightKey : GeometryKey
    {
        public DistantLightKey() { }
        public DistantLightKey(Key in_that) : base(in_that) { }
        public void Show(out DistantLightKit out_kit) { out_kit = (DistantLightKit)Kit<DistantLightKit>().Copy(); }
    }

    public partial class SpotlightKey : GeometryKey
    {
        public SpotlightKey(Key in_that) : base(in_that) { }
    }

    /// <summary>Turns stored geometry into points: polylines as they are, curves sampled along their length.</summary>
    internal static class Tessellation
    {
        private const int Steps = 64;

        public static Point[] Points(Node n)
        {
            switch (n.Data)
            {
                case LineKit l: return l.Get<Point[]>("Points") ?? new Point[0];
                case PolygonKit p: return p.Get<Point[]>("Points") ?? new Point[0];
                case ShellKit s: return s.Get<Point[]>("Points") ?? new Point[0];
                case MarkerKit m: return new[] { m.Get<Point>("Point") };
                case CircleKit c: return Circle(c.Get<Point>("Center"), c.Get<float>("Radius"), c.Has("Normal") ? c.Get<Vector>("Normal") : Vector.ZAxis());
                case CircularArcKit a: return Arc(a.Get<Point>("Start"), a.Get<Point>("Middle"), a.Get<Point>("End"));
                case EllipseKit e: return Ellipse(e.Get<Point>("Center"), e.Get<Point>("Major"), e.Get<Point>("Minor"), 0, 1);
                case EllipticalArcKit e: return Ellipse(e.Get<Point>("Center"), e.Get<Point>("Major"), e.Get<Point>("Minor"), e.Get<float>("Start"), e.Get<float>("End"));
                case NURBSCurveKit c: return Nurbs(c);
                default: return new Point[0];
            }
        }

        /// <summary>Overwrites points from the offset on; points past the end extend the list.</summary>
        public static Point[] Replace(Point[] points, ulong offset, Point[] replacement)
        {
            var list = (points ?? new Point[0]).ToList();
            for (int i = 0; i < replacement.Length; i++)
            {
                int at = (int)offset + i;
                if (at < list.Count) list[at] = replacement[i]; else list.Add(replacement[i]);
            }
            return list.ToArray();
        }

        public static int[] Fan(int count)
        {
            var f = new int[count + 1];
            f[0] = count;
            for (int i = 0; i < count; i++) f[i + 1] = i;
            return f;
        }

        public static List<int[]> Faces(int[] facelist)
        {
            var faces = new List<int[]>();
            for (int i = 0; facelist != null && i < facelist.Length;)
            {
                int n = Math.Abs(facelist[i]);
                faces.Add(facelist.Skip(i + 1).Take(n).ToArray());
                i += n + 1;
            }
            return faces;
        }

        private static Point[] Circle(Point center, float radius, Vector normal)
        {
            Basis(normal, out var u, out var v);
            return Enumerable.Range(0, Steps + 1).Select(i =>
            {
                double t = 2 * Math.PI * i / Steps;
                return center + u * (float)(radius * Math.Cos(t)) + v * (float)(radius * Math.Sin(t));
            }).ToArray();
        }

        private static Point[] Ellipse(Point center, Point major, Point minor, float start, float end)
        {
            Vector a = major - center, b = minor - center;
            return Enumerable.Range(0, Steps + 1).Select(i =>
            {
                double t = 2 * Math.PI * (start + (end - start) * i / Steps);
                return center + a * (float)Math.Cos(t) + b * (float)Math.Sin(t);
            }).ToArray();
        }

        /// <summary>The arc of the circle through three points, from start through middle to end.</summary>
        private static Point[] Arc(Point p1, Point p2, Point p3)
        {
            Vector a = p1 - p3, b = p2 - p3, n = a.Cross(b);
            float n2 = n.SquaredLength();
            if (n2 == 0) return new[] { p1, p2, p3 };
            Vector num = (b * a.SquaredLength() - a * b.SquaredLength()).Cross(n);
            Point center = p3 + num / (2 * n2);
            Vector u = p1 - center;
            float r = u.Length();
            Vector nn = new Vector(n.x, n.y, n.z).Normalize();
            Vector w = nn.Cross(u).Normalize() * r;
            double Angle(Point p) { var d = p - center; var ang = Math.Atan2(d.Dot(w), d.Dot(u)); return ang < 0 ? ang + 2 * Math.PI : ang; }
            double end = Angle(p3), mid = Angle(p2);
            if (mid > end) end -= 2 * Math.PI;
            return Enumerable.Range(0, Steps + 1).Select(i =>
            {
                double t = end * i / Steps;
                return center + u * (float)Math.Cos(t) + w * (float)Math.Sin(t);
            }).ToArray();
        }

        private static void Basis(Vector normal, out Vector u, out Vector v)
        {
            var n = new Vector(normal.x, normal.y, normal.z).Normalize();
            var helper = Math.Abs(n.x) < 0.9f ? Vector.XAxis() : Vector.YAxis();
            u = n.Cross(helper).Cross(n).Normalize();
            v = n.Cross(u).Normalize();
        }

        /// <summary>Rational B-spline evaluation (de Boor) between the kit's start and end parameters.</summary>
        private static Point[] Nurbs(NURBSCurveKit c)
        {
            var pts = c.Get<Point[]>("Points") ?? new Point[0];
            int deg = (int)c.Get<ulong>("Degree");
            var knots = c.Get<float[]>("Knots");
            var w = c.Get<float[]>("Weights");
            if (pts.Length == 0 || deg < 1 || knots == null || knots.Length != pts.Length + deg + 1) return pts;
            if (w == null || w.Length != pts.Length) w = Enumerable.Repeat(1f, pts.Length).ToArray();
            float t0 = knots[deg], t1 = knots[pts.Length];
            float s = c.Has("Start") ? c.Get<float>("Start") : 0, e = c.Has("End") ? c.Get<float>("End") : 1;
            float from = t0 + (t1 - t0) * s, to = t0 + (t1 - t0) * e;
            return Enumerable.Range(0, Steps + 1).Select(i => DeBoor(from + (to - from) * i / Steps, deg, pts, w, knots)).ToArray();
        }

        private static Point DeBoor(float t, int p, Point[] pts, float[] w, float[] k)
        {
            int span = p;
            while (span < pts.Length - 1 && t >= k[span + 1]) span++;
            var d = new double[p + 1, 4];
            for (int j = 0; j <= p; j++)
            {
                var q = pts[span - p + j];
                double wj = w[span - p + j];
                d[j, 0] = q.x * wj; d[j, 1] = q.y * wj; d[j, 2] = q.z * wj; d[j, 3] = wj;
            }
            for (int r = 1; r <= p; r++)
                for (int j = p; j >= r; j--)
                {
                    int i = span - p + j;
                    double den = k[i + p - r + 1] - k[i];
                    double alpha = den == 0 ? 0 : (t - k[i]) / den;
                    for (int m = 0; m < 4; m++) d[j, m] = (1 - alpha) * d[j - 1, m] + alpha * d[j, m];
                }
            double ww = d[p, 3] == 0 ? 1 : d[p, 3];
            return new Point((float)(d[p, 0] / ww), (float)(d[p, 1] / ww), (float)(d[p, 2] / ww));
        }
    }
}
