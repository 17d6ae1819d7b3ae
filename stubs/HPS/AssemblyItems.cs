// Stand-in for the HPS renderer (see the other files here): the members that the assembly item
// models, their styles and filters call. What is set on keys, kits and controls is kept and read
// back; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace HPS
{
    public static partial class Shell
    {
        public enum Component { Faces, Edges, Vertices }
    }

    public partial class StyleControl
    {
        /// <summary>Replaces the styles with the given segment and named styles.</summary>
        public StyleControl Set(Style.Type[] in_types, SegmentKey[] in_segment_sources, string[] in_style_names, ConditionalExpression[] in_conditions)
        {
            UnsetEverything();
            for (int i = 0; i < in_types.Length; i++)
            {
                if (in_types[i] == Style.Type.Segment)
                    PushSegment(in_segment_sources[i], in_conditions?[i]);
                else
                    PushNamed(in_style_names[i]);
            }
            return this;
        }

        public bool ShowAllSegment(out StyleKey[] out_style_keys)
        {
            out_style_keys = StyleNodes().Select(n => new StyleKey(n)).ToArray();
            return out_style_keys.Length > 0;
        }

        public bool ShowAllSegment(out SegmentKey[] out_segments, out ConditionalExpression[] out_conditions)
        {
            ShowAllSegment(out out_segments);
            var nodes = StyleNodes().ToList();
            out_conditions = out_segments.Select(s => nodes.FirstOrDefault(n => n.Target == s.node) is Node n &&
                n.Attrs.TryGetValue("Condition", out var c) ? (ConditionalExpression)c : null).ToArray();
            return out_segments.Length > 0;
        }

        /// <summary>Named styles are pushed without conditions, so none is shown for them.</summary>
        public bool ShowAllNamed(out string[] out_names, out ConditionalExpression[] out_conditions)
        {
            var ok = ShowAllNamed(out out_names);
            out_conditions = new ConditionalExpression[out_names.Length];
            return ok;
        }

        private IEnumerable<Node> StyleNodes() =>
            seg.node == null ? Enumerable.Empty<Node>() : seg.node.Children.Where(c => c.Kind == HPS.Type.StyleKey && !c.Deleted);
    }

    public partial class StyleKey
    {
        public bool ShowSource(out Style.Type out_type, out SegmentKey out_segment_source, out string out_style_name)
        {
            out_type = Style.Type.Segment;
            out_segment_source = ShowSource();
            out_style_name = null;
            return !out_segment_source.Empty();
        }

        public bool ShowConditionalExpression(out ConditionalExpression out_condition)
        {
            out_condition = node?.Attrs.TryGetValue("Condition", out var c) == true ? c as ConditionalExpression : null;
            return out_condition != null;
        }
    }

    public partial class ReferenceKey
    {
        public bool ShowTargets(out Key[] out_targets)
        {
            out_targets = node?.Target == null ? new Key[0] : new[] { new Key(node.Target) };
            return out_targets.Length > 0;
        }

        public bool ShowConditionalExpression(out ConditionalExpression out_condition)
        {
            out_condition = node?.Attrs.TryGetValue("Condition", out var c) == true ? c as ConditionalExpression : null;
            return out_condition != null;
        }
    }

    public partial class ConditionalExpression
    {
        /// <summary>An expression with no condition.</summary>
        public ConditionalExpression() : this(string.Empty) { }

        public ConditionalExpression(ConditionalExpression in_that) : this(in_that.type, in_that.operands)
        {
            Condition = in_that.Condition;
        }
    }

    public partial class KeyPath
    {
        public KeyPath Append(KeyPath in_path) => PushBack(in_path);

        /// <summary>The conditions set on the segments from the leaf up to the root.</summary>
        public bool ShowNetConditions(out string[] out_conditions)
        {
            var conditions = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var k in keys)
            {
                for (var n = k.node?.Kind == HPS.Type.SegmentKey ? k.node : k.node?.Parent; n != null; n = n.Parent)
                {
                    if (n.Attrs.TryGetValue("Condition", out var c) && c is HashSet<string> set)
                        conditions.UnionWith(set);
                }
            }
            out_conditions = conditions.ToArray();
            return out_conditions.Length > 0;
        }
    }

    public partial class ComponentPath
    {
        public ComponentPath PushBack(Component in_component) => Append(in_component);
    }

    public partial class Key
    {
        /// <summary>The same value for keys to the same item.</summary>
        public ulong GetHash() => (ulong)(node?.Id ?? 0);
    }

    public partial struct RGBColor
    {
        public RGBColor(RGBAColor in_color) : this(in_color.red, in_color.green, in_color.blue) { }
    }

    public partial struct SimpleCuboid
    {
        /// <summary>Whether the ray from the start along the direction meets the box.</summary>
        public bool Intersecting(Point in_start, Vector in_direction)
        {
            float near = float.MinValue, far = float.MaxValue;
            float[] start = { in_start.x, in_start.y, in_start.z }, direction = { in_direction.x, in_direction.y, in_direction.z };
            float[] low = { min.x, min.y, min.z }, high = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (direction[i] == 0)
                {
                    if (start[i] < low[i] || start[i] > high[i])
                        return false;
                    continue;
                }
                float t1 = (low[i] - start[i]) / direction[i], t2 = (high[i] - start[i]) / direction[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far && far >= 0;
        }
    }

    public partial class CameraKit
    {
        public CameraKit(CameraKit in_kit) : this() { CopyFrom(in_kit); }
    }

    public partial class SelectionItem
    {
        public SelectionItem(SelectionItem in_that) : this() { key = in_that?.key; }
    }

    public partial class MatrixKit
    {
        public Vector[] Transform(Vector[] in_vectors) => in_vectors.Select(Transform).ToArray();
    }

    public partial class ShellKey
    {
        private static string VertexColorsName(Shell.Component in_apply_to) =>
            in_apply_to == Shell.Component.Faces ? "VertexColors" : "VertexColors." + in_apply_to;

        public bool ShowVertexColorsByRange(ulong in_start, ulong in_count, Shell.Component in_apply_to, out Material.Type[] out_types,
            out RGBColor[] out_rgb_colors, out RGBAColor[] out_rgba_colors, out float[] out_indices)
        {
            Kit<ShellKit>().Show(VertexColorsName(in_apply_to), out RGBColor[] colors);
            out_rgb_colors = (colors ?? new RGBColor[0]).Skip((int)in_start).Take((int)in_count).ToArray();
            out_types = out_rgb_colors.Select(_ => Material.Type.RGBColor).ToArray();
            out_rgba_colors = out_rgb_colors.Select(c => new RGBAColor(c)).ToArray();
            out_indices = new float[out_rgb_colors.Length];
            return out_rgb_colors.Length > 0;
        }

        public ShellKey SetVertexRGBColorsByRange(ulong in_start, RGBColor[] in_rgb_colors, Shell.Component in_apply_to) =>
            in_apply_to == Shell.Component.Faces
                ? SetVertexRGBColorsByRange(in_start, in_rgb_colors)
                : Change<ShellKey, ShellKit>(k => k.Put(VertexColorsName(in_apply_to), (RGBColor[])in_rgb_colors.Clone()));

        /// <summary>The normals set on the listed vertices; a vertex without one is marked invalid.</summary>
        public bool ShowVertexNormalsByList(ulong[] in_vertices, out bool[] out_validities, out Vector[] out_normals)
        {
            Kit<ShellKit>().Show("VertexNormals", out Vector[] normals);
            normals = normals ?? new Vector[0];
            out_validities = in_vertices.Select(v => v < (ulong)normals.Length).ToArray();
            out_normals = in_vertices.Select(v => v < (ulong)normals.Length ? normals[v] : new Vector()).ToArray();
            return out_validities.Any(valid => valid);
        }
    }

    public partial class MaterialMappingKit
    {
        public bool ShowFrontFaceChannel(Material.Channel in_channel, out Material.Type out_type, out RGBAColor out_color, out string out_texture_name, out MatrixKit out_texture_matrix) =>
            ShowSideChannel("FrontFaceColor", in_channel, out out_type, out out_color, out out_texture_name, out out_texture_matrix);

        public bool ShowBackFaceChannel(Material.Channel in_channel, out Material.Type out_type, out RGBAColor out_color, out string out_texture_name, out MatrixKit out_texture_matrix) =>
            ShowSideChannel("BackFaceColor", in_channel, out out_type, out out_color, out out_texture_name, out out_texture_matrix);

        /// <summary>A side's own colour, else the colour of both faces.</summary>
        private bool ShowSideChannel(string side, Material.Channel in_channel, out Material.Type out_type, out RGBAColor out_color, out string out_texture_name, out MatrixKit out_texture_matrix)
        {
            if (in_channel == Material.Channel.DiffuseColor && ShowColor(side, out out_type, out out_color, out _))
            {
                out_texture_name = string.Empty;
                out_texture_matrix = new MatrixKit();
                return true;
            }
            return ShowFaceChannel(in_channel, out out_type, out out_color, out out_texture_name, out out_texture_matrix);
        }

        public RGBAColor FrontFaceRGBA { get { ShowFrontFaceChannel(Material.Channel.DiffuseColor, out _, out var color, out _, out _); return color; } }

        public RGBAColor BackFaceRGBA { get { ShowBackFaceChannel(Material.Channel.DiffuseColor, out _, out var color, out _, out _); return color; } }

        /// <summary>The material of faces cut by a cutting section.</summary>
        public bool ShowCutFaceMaterial(out Material.Type out_type, out MaterialKit out_material, out float out_value)
        {
            out_value = 0;
            var ok = ShowColor("CutFaceColor", out out_type, out var color, out _);
            out_material = ok ? new MaterialKit().SetDiffuseColor(color) : new MaterialKit();
            return ok;
        }
    }

    public partial class MaterialMappingControl
    {
        public bool ShowFrontFaceMaterial(out Material.Type out_type, out MaterialKit out_material, out float out_value) =>
            ShowSideMaterial("FrontFaceColor", out out_type, out out_material, out out_value);

        public bool ShowBackFaceMaterial(out Material.Type out_type, out MaterialKit out_material, out float out_value) =>
            ShowSideMaterial("BackFaceColor", out out_type, out out_material, out out_value);

        /// <summary>A side's own colour, else the face colour, else the face material.</summary>
        private bool ShowSideMaterial(string side, out Material.Type out_type, out MaterialKit out_material, out float out_value)
        {
            out_value = 0;
            if (Get(side, out RGBAColor color) || Get("FaceColor", out color))
            {
                out_type = Material.Type.RGBAColor;
                out_material = new MaterialKit().SetDiffuseColor(color);
                return true;
            }
            out_type = Get("FaceMaterial", out out_material) ? Material.Type.MaterialKit : Material.Type.None;
            out_material = out_material ?? new MaterialKit();
            return out_type != Material.Type.None;
        }
    }

    public partial class Component
    {
        public Component(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }

        public enum DeleteMode { Standard, Full, StandardAndExchange }

        /// <summary>Takes the component from under its owners and deletes its keys; with Exchange, its entity too.</summary>
        public void Delete(DeleteMode in_mode)
        {
            foreach (var owner in owners.ToArray())
                owner.children.Remove(this);
            owners.Clear();
            foreach (var key in keys)
                key.Delete();
            keys.Clear();
            if (in_mode != DeleteMode.Standard && entity != IntPtr.Zero)
                Exchange.Entity.Delete(entity);
        }

        /// <summary>A copy of the component put under the new owner.</summary>
        public Component CopyTo(Component in_new_owner)
        {
            var copy = new Component { type = type, metadata = new Dictionary<string, Metadata>(metadata) };
            copy.children.AddRange(children);
            copy.keys.AddRange(keys);
            copy.owners.Add(in_new_owner);
            in_new_owner.children.Add(copy);
            return copy;
        }

        public void AddKey(Key in_key)
        {
            keys.Add(in_key);
            var shared = entity == IntPtr.Zero ? null : Exchange.Entity.Get(entity);
            if (shared != null && shared != this && !shared.keys.Contains(in_key))
                shared.keys.Add(in_key);
        }
    }

    /// <summary>A saved view of a CAD model; activating it shows the model in a new view.</summary>
    public partial class Capture : Component
    {
        public Capture(Component in_that) : base(in_that) { }

        public View Activate() => Factory.CreateView(Exchange.Entity.GetName(entity, out var name) ? name : string.Empty);
    }

    public partial class CADModel
    {
        /// <summary>The model shown in a new view (the stand-in keeps no captured camera).</summary>
        public View ActivateDefaultCapture()
        {
            var view = Factory.CreateView();
            if (item != null)
                view.AttachModel(GetModel());
            return view;
        }

        /// <summary>The filters among the model's components.</summary>
        public Filter[] GetAllFilters()
        {
            var root = this is Exchange.CADModel exchangeModel ? Exchange.Entity.Get(exchangeModel.GetExchangeEntity()) : null;
            var filters = new List<Filter>();
            var stack = new Stack<Component>();
            if (root != null)
                stack.Push(root);
            while (stack.Count > 0)
            {
                var component = stack.Pop();
                if (component is Filter filter)
                    filters.Add(filter);
                foreach (var child in component.children)
                    stack.Push(child);
            }
            return filters.ToArray();
        }
    }

    public static partial class Exchange
    {
        public partial class CADModel
        {
            /// <summary>The stand-in's CAD models are views onto entities made elsewhere: they own none.</summary>
            public bool GetEntityOwnership() => false;
        }

        public static partial class Factory
        {
            /// <summary>The component for the entity, put under the owner.</summary>
            public static Component CreateComponent(HPS.Component in_owner, HPS.Component.ComponentType in_type, IntPtr in_entity)
            {
                var component = Entity.Get(in_entity);
                if (component == null)
                {
                    component = new HPS.Component { type = in_type };
                    in_entity = Entity.Of(component);
                }
                if (in_owner != null)
                    Entity.Link(Entity.Of(in_owner), in_entity);
                return new Component(component);
            }
        }
    }
}
