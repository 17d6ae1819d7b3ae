// Stand-in for the HOOPS Visualize renderer (HPS): the portfolio, style, selection and Exchange import
// members that the graphics part's style manager and import models call. Like the rest of the stand-in,
// what is set is kept so that it reads back; nothing is drawn and no file is read.
using System;
using System.Collections.Generic;
using System.Linq;

namespace HPS
{
    public partial class ConditionalExpression
    {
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
    }

    public partial class LinePatternParallelKit
    {
        public LinePatternParallelKit SetBody(LinePatternElement in_body) => SetBody(new[] { in_body });
    }

    public partial class TextureOptionsKit
    {
        public TextureOptionsKit SetModulation(bool in_state) { Put("Modulation", in_state); return this; }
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
    }

    public partial class MaterialMappingControl
    {
        /// <summary>The texture of the faces in the channel; an empty name clears the channel.</summary>
        public MaterialMappingControl SetFaceTexture(string in_texture_name, Material.Texture.Channel in_channel) => Set("FaceTexture" + in_channel, in_texture_name);
    }

    public partial class StyleControl
    {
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

namespace HPS
{
    public static partial class Factory
    {
        /// <summary>Every canvas, layout, view and model made, so that a model can name the views it is attached to.</summary>
        internal static readonly List<WeakReference<Sprocket>> Sprockets = new List<WeakReference<Sprocket>>();
    }

    public partial class Model
    {
        /// <summary>The views the model is attached to, in the order they were made.</summary>
        public View[] GetOwningViews()
        {
            lock (Factory.Sprockets)
            {
                Factory.Sprockets.RemoveAll(reference => !reference.TryGetTarget(out var sprocket) || sprocket.Empty());
                return Factory.Sprockets.Select(reference => reference.TryGetTarget(out var sprocket) ? sprocket as View : null)
                    .Where(view => view != null && view.item.Attached is Model model && model.item == item).ToArray();
            }
        }
    }

    public static partial class Exchange
    {
        public partial class ImportOptionsKit
        {
            public ImportOptionsKit SetCatiaV4LogicalNameSearching(bool in_state) { Put("CatiaV4LogicalNameSearching", in_state); return this; }
            public ImportOptionsKit SetIFCMetadata(bool in_state) { Put("IFCMetadata", in_state); return this; }
            public ImportOptionsKit SetProEDimensionTolerance(bool in_state) { Put("ProEDimensionTolerance", in_state); return this; }
            /// <summary>Units, family-table sources, session colours and name preferences given in a caller's own enum are taken by their number, which follows the renderer's order.</summary>
            public ImportOptionsKit SetPMIDefaultUnits(Enum in_units) { Put("PMIDefaultUnits", (Units)Convert.ToInt32(in_units)); return this; }
            public ImportOptionsKit SetPMISubstitutionFont(string in_font_name, bool in_always_substitute) { Put("PMISubstitutionFont", in_font_name); Put("PMISubstitutionFont1", in_always_substitute); return this; }
            public ImportOptionsKit SetProEFamilyTableSource(Enum in_source) { Put("ProEFamilyTableSource", (ProE.FamilyTable)Convert.ToInt32(in_source)); return this; }
            public ImportOptionsKit SetProESessionColor(Enum in_type) { Put("ProESessionColor", (ProE.SessionColor)Convert.ToInt32(in_type)); return this; }
            public ImportOptionsKit SetSTEPNamePreference(Enum in_field) { Put("STEPNamePreference", (STEP.Field)Convert.ToInt32(in_field)); return this; }
            public ImportOptionsKit SetProEExplodedViews(bool in_state) { Put("ProEExplodedViews", in_state); return this; }
            public ImportOptionsKit SetProEHomeView(bool in_state) { Put("ProEHomeView", in_state); return this; }
            public ImportOptionsKit SetProEMissingBoolean(bool in_state) { Put("ProEMissingBoolean", in_state); return this; }
            public ImportOptionsKit SetProEMissingFlexibleComponent(bool in_state) { Put("ProEMissingFlexibleComponent", in_state); return this; }
            public ImportOptionsKit SetProESkeletons(bool in_state) { Put("ProESkeletons", in_state); return this; }
            public ImportOptionsKit SetProESubpartPMI(bool in_state) { Put("ProESubpartPMI", in_state); return this; }
            public ImportOptionsKit SetSTEPValidationProperties(bool in_state) { Put("STEPValidationProperties", in_state); return this; }
            public ImportOptionsKit SetUnigraphicsFittedCamera(bool in_state) { Put("UnigraphicsFittedCamera", in_state); return this; }
            public ImportOptionsKit SetUnigraphicsPreferredReferenceSets(string[] in_reference_sets, bool in_apply_to_all_levels) { Put("UnigraphicsPreferredReferenceSets", (string[])in_reference_sets.Clone()); Put("UnigraphicsPreferredReferenceSets1", in_apply_to_all_levels); return this; }
            public ImportOptionsKit SetSTEPShellBasedSurfaceModelSplitting(bool in_state) { Put("STEPShellBasedSurfaceModelSplitting", in_state); return this; }
            /// <summary>A B-rep mode given in a caller's own enum is taken by its number, which follows the renderer's order.</summary>
            public ImportOptionsKit SetBRepMode(Enum in_mode) => SetBRepMode((BRepMode)Convert.ToInt32(in_mode));
            /// <summary>A preset level given in a caller's own enum is taken by its number, which follows the renderer's order.</summary>
            public ImportOptionsKit SetTessellationLevel(Enum in_level) => SetTessellationLevel((Tessellation.Level)Convert.ToInt32(in_level));
            /// <summary>A custom tessellation: the chord limit (named as the renderer names it), its value and the angle tolerance in degrees.</summary>
            public ImportOptionsKit SetTessellationLevel(Enum in_limit_type, double in_limit, double in_angle_tolerance)
            {
                Put("TessellationLevel", Tessellation.Type.Custom);
                Put("TessellationLevel2", (Tessellation.Chord.Limit)Enum.Parse(typeof(Tessellation.Chord.Limit), in_limit_type.ToString()));
                Put("TessellationLevel3", in_limit);
                Put("TessellationLevel4", in_angle_tolerance);
                return this;
            }
            public ImportOptionsKit SetTessellationAccuracy(Tessellation.Accuracy in_type, bool importUVs, bool curvature, double stitchLength)
            {
                SetTessellationAccuracy(in_type);
                Put("TessellationPreservesUVPoints", importUVs);
                Put("TessellationAccuracy2", curvature);
                Put("TessellationAccuracy3", stitchLength);
                return this;
            }
        }

        public partial class CADModel
        {
            /// <summary>The unit the model was drawn in, in millimetres per model unit (1, the Exchange base unit, when it states none).</summary>
            public double GetImportedLengthUnits() =>
                Entity.GetAttribute(GetExchangeEntity(), "Unit", out var unit) && double.TryParse(unit, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var value) && value > 0 ? value : 1.0;
        }
    }
}

namespace HPS
{
    public static partial class Exchange
    {
        /// <summary>The import options a reading of several layouts of one file keeps from layout to layout.</summary>
        public partial class ImportOptions
        {
            public ImportOptions(ImportOptionsKit in_kit) { Kit = in_kit; }
            public ImportOptionsKit Kit { get; }
        }
    }
}

namespace HPS
{
    public partial class InformationEvent
    {
        public InformationEvent(string in_message) : this(in_message, 0) { }
    }

    public static partial class Exchange
    {
    }
}

namespace HPS
{
    public partial class CADModel
    {
        internal static IEnumerable<Component> Descendants(Component component) =>
            new[] { component }.Concat(component.GetSubcomponents().SelectMany(Descendants));
    }

    public static partial class Exchange
    {
        public partial class CADModel
        {
            public HPS.Component.ComponentType GetComponentType() => Entity.GetComponentType(GetExchangeEntity());
        }

        public partial class Component
        {
        }
    }

    public partial class Component
    {
    }
}

namespace HPS
{
    public partial class TessellationOptionsKit
    {
    }
}

namespace HPS
{
    public partial class Component
    {
    }

    public static partial class Exchange
    {
        public static partial class Factory
        {
        }
    }
}
