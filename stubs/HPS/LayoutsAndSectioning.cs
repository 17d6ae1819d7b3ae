// Stand-in for the HOOPS Visualize renderer (HPS): the members that the layouts, analysis, sectioning,
// views and widgets of SpinFire.Graphics call. Plain data that reads back; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace HPS
{
    public partial class Layout
    {
        // The window rectangle of each layer, kept with the layout's item.
        private static readonly ConditionalWeakTable<SprocketItem, List<Rectangle>> LayerPositions = new ConditionalWeakTable<SprocketItem, List<Rectangle>>();

        private List<Rectangle> Positions => LayerPositions.GetOrCreateValue(Live);

        /// <summary>Adds the view as the last layer, drawn in the given window rectangle.</summary>
        public void AppendLayer(View in_view, Rectangle in_position)
        {
            AttachViewBack(in_view);
            Positions.Add(in_position);
        }

        public void SetPosition(ulong in_layer, Rectangle in_position) { Positions[(int)in_layer] = in_position; }

    }

    public partial struct Vector2D
    {
        public float x, y;
        public Vector2D(float x, float y) { this.x = x; this.y = y; }
    }

    public partial struct WindowPoint
    {
        public WindowPoint(Point p) : this(p.x, p.y, p.z) { }
    }

    public partial struct Plane
    {
        public Plane(Plane in_that) : this(in_that.a, in_that.b, in_that.c, in_that.d) { }
    }

    public partial struct RGBAColor
    {
        public RGBAColor(RGBAColor c) : this(c.red, c.green, c.blue, c.alpha) { }
    }

    public partial struct SimpleCuboid
    {
        /// <summary>The flat box of a rectangle, at z = 0.</summary>
        public SimpleCuboid(Rectangle in_rectangle) : this(new Point(in_rectangle.left, in_rectangle.bottom, 0), new Point(in_rectangle.right, in_rectangle.top, 0)) { }
    }

    public partial class MatrixKit
    {
        /// <summary>The axis aligned box around the transformed corners of the box.</summary>
        public SimpleCuboid Transform(SimpleCuboid in_cuboid)
        {
            var corners = new[] { in_cuboid.min.x, in_cuboid.max.x }
                .SelectMany(x => new[] { in_cuboid.min.y, in_cuboid.max.y }.SelectMany(y => new[] { in_cuboid.min.z, in_cuboid.max.z }.Select(z => Transform(new Point(x, y, z)))))
                .ToArray();
            var box = new SimpleCuboid(corners[0], corners[0]);
            foreach (var corner in corners)
                box = box.Merge(corner);
            return box;
        }
    }

    public static partial class Database
    {
        public static OffScreenWindowKey CreateOffScreenWindow(uint in_width, uint in_height, Window.Driver in_driver) => CreateOffScreenWindow(in_width, in_height, new OffScreenWindowOptionsKit().SetDriver(in_driver));
    }

    public partial class WindowOptionsControl
    {
        /// <summary>Nothing is drawn, so the window's image is its window colour (white when none is set) over its whole size.</summary>
        public bool ShowImage(Image.Format in_format, out ImageKit out_image)
        {
            var (width, height) = seg.Attr<(uint, uint)?>("Size") ?? (0u, 0u);
            if (!new MaterialMappingControl(seg).Get("WindowColor", out RGBAColor color))
                color = new RGBAColor(1f);
            var pixel = new[] { color.red, color.green, color.blue, color.alpha }.Select(c => (byte)Math.Round(c * 255)).Take(in_format == Image.Format.RGB ? 3 : 4).ToArray();
            var data = new byte[width * height * pixel.Length];
            for (var i = 0; i < data.Length; i++)
                data[i] = pixel[i % pixel.Length];
            out_image = new ImageKit().SetSize(width, height).SetFormat(in_format).SetData(data);
            return width * height != 0;
        }
    }

    public partial class SubwindowControl
    {
        /// <summary>Sets the two segments that a model compare shows side by side in this subwindow.</summary>
        public SubwindowControl SetModelCompareMode(SegmentKey in_source1, SegmentKey in_source2) { Set("ModelCompareSource1", in_source1); return Set("ModelCompareSource2", in_source2); }

        public SubwindowControl UnsetModelCompareMode() { Unset("ModelCompareSource1"); return Unset("ModelCompareSource2"); }

        /// <summary>Nothing is drawn in pixels here, so the pixel rectangle is empty.</summary>
        public bool ShowSubwindow(out Rectangle out_subwindow_position, out IntRectangle out_subwindow_pixel_position, out Subwindow.Type out_subwindow_type)
        {
            out_subwindow_pixel_position = new IntRectangle();
            return ShowSubwindow(out out_subwindow_position, out out_subwindow_type);
        }
    }

    public partial class ShellKey
    {
        /// <summary>Removes in_count faces from face in_offset on.</summary>
        public ShellKey EditFacelistByDeletion(ulong in_offset, ulong in_count)
        {
            var faces = Tessellation.Faces(Kit<ShellKit>().Get<int[]>("Facelist"));
            var at = Math.Min((int)in_offset, faces.Count);
            faces.RemoveRange(at, Math.Min((int)in_count, faces.Count - at));
            return SetFacelist(faces.SelectMany(face => new[] { face.Length }.Concat(face)).ToArray());
        }

        /// <summary>The shell's own material, over that of its segment.</summary>
        public ShellKey SetMaterialMapping(MaterialMappingKit in_kit) { Live.Attrs["MaterialMapping"] = in_kit.Copy(); return this; }
    }

    public partial class MaterialMappingKit
    {
        public MaterialMappingKit SetFaceAlpha(float in_alpha) { Put("FaceAlpha", in_alpha); return this; }
    }

    public partial class CuttingSectionKey
    {
        public CuttingSectionKey EditPlanesByDeletion(ulong in_offset, ulong in_count)
        {
            var planes = (Kit<CuttingSectionKit>().Get<Plane[]>("Planes") ?? new Plane[0]).ToList();
            var at = Math.Min((int)in_offset, planes.Count);
            planes.RemoveRange(at, Math.Min((int)in_count, planes.Count - at));
            return SetPlanes(planes.ToArray());
        }
    }

    public partial class CuttingSectionAttributeKit
    {
        public CuttingSectionAttributeKit SetCappingLevel(CuttingSection.CappingLevel in_level) { Put("CappingLevel", in_level); return this; }
        public CuttingSectionAttributeKit SetCuttingLevel(CuttingSection.CuttingLevel in_level) { Put("CuttingLevel", in_level); return this; }
    }

    public partial class CutGeometryGatheringOptionsKit : Kit
    {
        public CutGeometryGatheringOptionsKit SetLevel(CuttingSection.GatheringLevel in_level) { Put("Level", in_level); return this; }
    }

    public partial class KeyPath
    {
        /// <summary>The renderer cuts drawn geometry; the stand-in draws none, so no cut geometry is gathered.</summary>
        public ulong GatherCutGeometry(SegmentKey in_destination, CutGeometryGatheringOptionsKit in_options) => 0;
    }

    public partial class VisualEffectsKit
    {
        public VisualEffectsKit SetSimpleShadowLightDirection(Vector in_direction) { Put("SimpleShadowLightDirection", in_direction); return this; }
    }

    public partial class SearchOptionsKit
    {
        public SearchOptionsKit SetBehavior(Search.Behavior in_behavior) { Put("Behavior", in_behavior); return this; }
    }

    public partial class TessellationOptionsKit
    {
        public TessellationOptionsKit SetAccuracy(Enum in_accuracy, bool in_accurate_normals, bool in_accurate_surface_curvatures, double in_accurate_grid_maximum_stitch_length)
        {
            Put("Accuracy", in_accuracy); Put("AccurateNormals", in_accurate_normals); Put("AccurateSurfaceCurvatures", in_accurate_surface_curvatures); Put("AccurateGridMaximumStitchLength", in_accurate_grid_maximum_stitch_length);
            return this;
        }
    }

    public static partial class Exchange
    {
        public partial class Component
        {
            /// <summary>The stand-in holds no exact geometry to tessellate again, so the component keeps its present keys.</summary>
            public void Tessellate(TessellationOptionsKit in_options) { }
        }
    }

    public partial class ConditionalExpression
    {
        public ConditionalExpression OR(ConditionalExpression in_operand) => OR(this, in_operand);
    }

    public partial class StyleControl
    {
        // The condition each segment was pushed with, in push order.
        private List<KeyValuePair<SegmentKey, ConditionalExpression>> Conditions => seg.Live.Attrs.TryGetValue("StyleConditions", out var v)
            ? (List<KeyValuePair<SegmentKey, ConditionalExpression>>)v
            : (List<KeyValuePair<SegmentKey, ConditionalExpression>>)(seg.Live.Attrs["StyleConditions"] = new List<KeyValuePair<SegmentKey, ConditionalExpression>>());

        /// <summary>Styles the segment with the source only where the condition holds.</summary>
        public StyleKey PushSegment(SegmentKey in_style_source, ConditionalExpression in_condition)
        {
            Conditions.Add(new KeyValuePair<SegmentKey, ConditionalExpression>(in_style_source, in_condition));
            return PushSegment(in_style_source);
        }

        /// <summary>Removes the source pushed with this condition; pushes under other conditions stay.</summary>
        public bool Flush(SegmentKey in_style_source, ConditionalExpression in_condition)
        {
            var at = Conditions.FindIndex(p => p.Key == in_style_source && ReferenceEquals(p.Value, in_condition));
            if (at < 0)
                return false;
            Conditions.RemoveAt(at);
            var others = Conditions.Where(p => p.Key == in_style_source).ToList();
            Flush(in_style_source);
            foreach (var other in others)
                PushSegment(other.Key);
            return true;
        }
    }

    public partial class DrawingAttributeControl
    {
        /// <summary>Moves faces back (positive) or forward (negative) in depth by the given number of buckets.</summary>
        public DrawingAttributeControl SetFaceDisplacement(int in_buckets) { Set("FaceDisplacementBuckets", in_buckets); return Set("FaceDisplacement", in_buckets != 0); }
    }
}
