// Stand-in for the HOOPS Visualize renderer (HPS): the portfolio, style, selection and Exchange import
// members that the graphics part's style manager and import models call. Like the rest of the stand-in,
// what is set is kept so that it reads back; nothing is drawn and no file is read.
using System;
using System.Linq;

namespace HPS
{
    public partial class ConditionalExpression
    {
        /// <summary>A copy of the expression (the same condition or the same operands).</summary>
        public ConditionalExpression(ConditionalExpression in_that)
        {
            Condition = in_that.Condition;
            type = in_that.type;
            operands = in_that.operands;
        }
    }

    public partial class GlyphLinePatternElement
    {
        internal bool mirror;
        public GlyphLinePatternElement() { }
        public GlyphLinePatternElement(GlyphLinePatternElement in_that)
        {
            source = in_that.source; weight = in_that.weight; weightUnits = in_that.weightUnits;
            inset = in_that.inset; mirror = in_that.mirror; size = in_that.size; units = in_that.units;
        }
        public GlyphLinePatternElement SetMirror(bool in_state) { mirror = in_state; return this; }
        public bool ShowMirror(out bool out_state) { out_state = mirror; return true; }
    }

    public partial class LinePatternParallelKit
    {
        public LinePatternParallelKit SetBody(LinePatternElement in_body) => SetBody(new[] { in_body });
    }

    public partial class TextureOptionsKit
    {
        public TextureOptionsKit SetModulation(bool in_state) { Put("Modulation", in_state); return this; }
        public bool ShowModulation(out bool out_state) => Show("Modulation", out out_state);
    }

    public partial class SelectabilityKit
    {
        public SelectabilityKit SetFaces(bool in_state) => SetFaces(in_state ? Selectability.Value.On : Selectability.Value.Off);
    }

    public partial class SelectabilityControl
    {
        /// <summary>Faces, lines, edges, markers, text and vertices at once (everything but windows).</summary>
        public SelectabilityControl SetGeometry(Selectability.Value in_val)
        {
            foreach (var n in SelectabilityKit.All.Where(n => n != "Windows")) Set(n, in_val);
            return this;
        }
    }

    public partial class SelectionOptionsKit
    {
        public SelectionOptionsKit(SelectionOptionsKit in_that) { CopyFrom(in_that); }
        public SelectionOptionsKit SetSelectability(SelectabilityKit in_selectability) { Put("Selectability", new SelectabilityKit(in_selectability)); return this; }
        public bool ShowSelectability(out SelectabilityKit out_selectability) => Show("Selectability", out out_selectability);
    }

    public partial class MaterialMappingControl
    {
        /// <summary>The texture of the faces in the channel; an empty name clears the channel.</summary>
        public MaterialMappingControl SetFaceTexture(string in_texture_name, Material.Texture.Channel in_channel) => Set("FaceTexture" + in_channel, in_texture_name);
        public bool ShowFaceTexture(Material.Texture.Channel in_channel, out string out_texture_name) => Get("FaceTexture" + in_channel, out out_texture_name);
    }

    public partial class StyleControl
    {
        /// <summary>Styles the segment by the source only while the condition holds for it.</summary>
        public StyleKey PushSegment(SegmentKey in_style_source, ConditionalExpression in_conditions)
        {
            var key = PushSegment(in_style_source);
            key.Live.Attrs["Condition"] = new ConditionalExpression(in_conditions);
            return key;
        }
    }

    public partial class MaterialPaletteDefinition : Definition
    {
        internal MaterialPaletteDefinition(Node n) : base(n) { }
        public MaterialPaletteDefinition() { }
        public void Show(out MaterialKit[] out_source) => out_source = node != null && node.Attrs.TryGetValue("Palette", out var p) ? ((MaterialKit[])p).Select(k => (MaterialKit)k.Copy()).ToArray() : new MaterialKit[0];
    }

    public partial class PortfolioKey
    {
        public MaterialPaletteDefinition DefineMaterialPalette(string in_name, MaterialKit[] in_source)
        {
            var n = Define(HPS.Type.MaterialPaletteDefinition, in_name, null);
            n.Attrs["Palette"] = in_source.Select(k => (MaterialKit)k.Copy()).ToArray();
            return new MaterialPaletteDefinition(n);
        }

        public bool ShowMaterialPaletteDefinition(string in_name, out MaterialPaletteDefinition out_found) { var n = Find(HPS.Type.MaterialPaletteDefinition, in_name); out_found = n == null ? new MaterialPaletteDefinition() : new MaterialPaletteDefinition(n); return n != null; }

        public PortfolioKey UndefineMaterialPalette(string in_name) { Find(HPS.Type.MaterialPaletteDefinition, in_name)?.Delete(); return this; }

        /// <summary>Takes a named style into this portfolio under its name (replacing one of that name), styled by the same source.</summary>
        public NamedStyleDefinition ImportNamedStyle(NamedStyleDefinition in_definition) => new NamedStyleDefinition(Define(HPS.Type.NamedStyleDefinition, in_definition.Name(), null, in_definition.node?.Target));
    }
}
