// Stand-in for the HOOPS Visualize renderer (HPS): further point spaces, effect/attribute kits and enums,
// component paths and the camera operators callers derive from. Plain holders; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace HPS
{
    /// <summary>Points in the coordinate spaces callers name; each converts to and from a plain Point.</summary>
    public partial struct ObjectPoint
    {
        public float x, y, z;
        public ObjectPoint(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public ObjectPoint(Point p) : this(p.x, p.y, p.z) { }
        public static implicit operator Point(ObjectPoint p) => new Point(p.x, p.y, p.z);
    }

    public partial struct WorldPoint
    {
        public float x, y, z;
        public WorldPoint(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public WorldPoint(Point p) : this(p.x, p.y, p.z) { }
        public static implicit operator Point(WorldPoint p) => new Point(p.x, p.y, p.z);
    }

    public partial struct PixelPoint
    {
        public float x, y, z;
        public PixelPoint(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public PixelPoint(float x, float y) : this(x, y, 0) { }
        public static implicit operator Point(PixelPoint p) => new Point(p.x, p.y, p.z);
    }

    public static partial class PostProcessEffects
    {
        public static partial class Bloom { public enum Shape { Star, Radial } }
        public static partial class AmbientOcclusion { public enum Quality { Fastest, Nicest } }
    }

    public static partial class Transparency
    {
        public enum Method { Off, Blended, ScreenDoor }
        public enum Algorithm { NoSorting, Painters, ZSortNicest, ZSortFastest, DepthPeeling }
        public enum AreaUnits { Percent, Pixels }
    }

    public static partial class Edge { public enum SizeUnits { ScaleFactor, ObjectSpace, SubscreenRelative, WindowRelative, WorldSpace, Points, Pixels } }

    public static partial class Style { public enum Type { Segment, Named } }

    public partial class PostProcessEffectsKit : Kit { }
    public partial class VisualEffectsKit : Kit { }
    public partial class TransparencyKit : Kit { }
    public partial class SubwindowKit : Kit
    {
        public SubwindowKit SetSubwindow(Rectangle in_window_position, Subwindow.Type in_type = Subwindow.Type.Standard) { Put("Subwindow", in_window_position); Put("Type", in_type); return this; }
        public SubwindowKit SetBackground(Subwindow.Background in_bg_type) { Put("Background", in_bg_type); return this; }
    }
    public partial class TessellationOptionsKit : Kit { }
    public partial class CullingKit : Kit { }
    public partial class CuttingSectionAttributeKit : Kit { }

    public partial class MarkerAttributeKit : Kit
    {
        public bool ShowSymbol(out string out_glyph_name) => Show("Symbol", out out_glyph_name);
        public bool ShowSize(out float out_size, out Marker.SizeUnits out_units) { Show("SizeUnits", out out_units); return Show("Size", out out_size); }
    }

    public partial class EdgeAttributeKit : Kit
    {
        public bool ShowWeight(out float out_weight, out Edge.SizeUnits out_units) { Show("WeightUnits", out out_units); return Show("Weight", out out_weight); }
    }

    /// <summary>The chain of components from a model down to one component.</summary>
    public partial class ComponentPath : Object
    {
        internal readonly List<Component> path = new List<Component>();
        public ComponentPath() : base(IntPtr.Zero, false) { }
        public ComponentPath Append(Component in_component) { path.Add(in_component); return this; }
        public override bool Empty() => path.Count == 0;
    }

    /// <summary>What injecting an event hands back; the stand-in handles the event at once.</summary>
    public partial class EventNotifier : Object
    {
        public EventNotifier() : base(IntPtr.Zero, false) { }
        public void Wait() { }
        public Event.Status Status() => Event.Status.Completed;
    }

    /// <summary>Camera operators that callers derive from: they keep their triggers; input is theirs to handle.</summary>
    public partial class OrbitOperator : Operator
    {
        public OrbitOperator(MouseButtons in_mouse_trigger) : base(in_mouse_trigger) { }
        public override string GetName() => "HPS_OrbitOperator";
    }

    public partial class PanOrbitZoomOperator : Operator
    {
        public PanOrbitZoomOperator() { }
        public override string GetName() => "HPS_PanOrbitZoomOperator";
    }
}
