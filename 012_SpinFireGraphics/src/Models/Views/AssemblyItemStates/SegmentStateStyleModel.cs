using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using HPS;
using SpinFire.IO.Options.Visualization;
using StyleType = SpinFire.Graphics.Models.Views.AssemblyItemStates.SegmentStateStyle.StyleType;
using StyleLayer = SpinFire.Graphics.Models.Views.AssemblyItemStates.SegmentStateStyle.Layer;

namespace SpinFire.Graphics.Models.Views.AssemblyItemStates
{
    /// <summary>Makes one style change through the provider and the apply/remove steps it is handed.</summary>
    public delegate void SegmentStyleChange(SegmentStyleChangeProvider styleChangeProvider,
        Func<SegmentStateStyle, StyleLayer, SegmentStateStyleModel> styleApplyCondition,
        Action<SegmentStateStyle, StyleLayer> styleRemoveCondition);

    /// <summary>The colour channels a style change sets on a material.</summary>
    [Flags]
    public enum ColorMaterialProperties
    {
        None = 0,
        Diffuse = 1
    }

    public class ColorMaterialStyle
    {
        public ColorMaterialProperties LocalPropertiesSet { get; set; }

        public Color LocalColor { get; set; }
    }

    public class MaterialInfoStyle
    {
        public ColorMaterialStyle Diffuse { get; } = new ColorMaterialStyle();

        public ColorMaterialStyle Back { get; } = new ColorMaterialStyle();
    }

    public class MaterialStyle
    {
        public MaterialInfoStyle MaterialInfo { get; } = new MaterialInfoStyle();
    }

    public class AlphaStyle
    {
        public float? Alpha { get; set; }
    }

    public class VisibilityStyle
    {
        /// <summary>True hides the item, false shows it again, null leaves it as it is.</summary>
        public bool? LocalData { get; set; }
    }

    public class TransformStyle
    {
        private MatrixKit _matrix;

        /// <summary>A null matrix removes the transform.</summary>
        public MatrixKit Matrix { get => _matrix; set { _matrix = value; IsSet = true; } }

        public bool IsSet { get; private set; }
    }

    public class ReplacementEntityStyle
    {
        private Key _key;

        /// <summary>A null key draws the item itself again.</summary>
        public Key Key { get => _key; set { _key = value; IsSet = true; } }

        public bool IsSet { get; private set; }
    }

    /// <summary>
    /// The values one style change sets on a layer of an item's segment state style; what is left
    /// untouched stays as it is.
    /// </summary>
    public class SegmentStateStyleModel
    {
        // One model per style type, each holding only that value: a predicate over models names the
        // style types it accepts.
        private static readonly (StyleType StyleType, SegmentStateStyleModel Model)[] Probes =
        {
            (StyleType.FrontColor, new SegmentStateStyleModel { Material = { MaterialInfo = { Diffuse = { LocalPropertiesSet = ColorMaterialProperties.Diffuse } } } }),
            (StyleType.BackColor, new SegmentStateStyleModel { Material = { MaterialInfo = { Back = { LocalPropertiesSet = ColorMaterialProperties.Diffuse } } } }),
            (StyleType.Alpha, new SegmentStateStyleModel { Alpha = { Alpha = 1f } }),
            (StyleType.Invisible, new SegmentStateStyleModel { LocalVisibility = { LocalData = true } }),
            (StyleType.Transform, new SegmentStateStyleModel { TransformKey = { Matrix = null } }),
            (StyleType.Rendering, new SegmentStateStyleModel { RenderMode = SpinFire.IO.Options.Visualization.RenderMode.SmoothShaded }),
            (StyleType.ReplacementEntity, new SegmentStateStyleModel { ReplacementEntity = { Key = null } })
        };

        public MaterialStyle Material { get; } = new MaterialStyle();

        public AlphaStyle Alpha { get; } = new AlphaStyle();

        public VisibilityStyle LocalVisibility { get; } = new VisibilityStyle();

        public TransformStyle TransformKey { get; } = new TransformStyle();

        public ReplacementEntityStyle ReplacementEntity { get; } = new ReplacementEntityStyle();

        public RenderMode? RenderMode { get; set; }

        public IEnumerable<MaterialStyle> ShadingProperties => new[] { Material };

        public bool UseOpacity => Alpha.Alpha != null;

        /// <summary>Sets the value a job hands in by its type: a render mode, or a visibility.</summary>
        public void SetValue<T>(T value)
        {
            switch (value)
            {
                case SpinFire.IO.Options.Visualization.RenderMode renderMode:
                    RenderMode = renderMode;
                    break;
                case bool isInvisible:
                    LocalVisibility.LocalData = isInvisible;
                    break;
            }
        }

        /// <summary>The style types this model sets.</summary>
        public IEnumerable<StyleType> SetStyleTypes()
        {
            if (Material.MaterialInfo.Diffuse.LocalPropertiesSet.HasFlag(ColorMaterialProperties.Diffuse)) yield return StyleType.FrontColor;
            if (Material.MaterialInfo.Back.LocalPropertiesSet.HasFlag(ColorMaterialProperties.Diffuse)) yield return StyleType.BackColor;
            if (UseOpacity) yield return StyleType.Alpha;
            if (LocalVisibility.LocalData != null) yield return StyleType.Invisible;
            if (TransformKey.IsSet) yield return StyleType.Transform;
            if (RenderMode != null) yield return StyleType.Rendering;
            if (ReplacementEntity.IsSet) yield return StyleType.ReplacementEntity;
        }

        /// <summary>The style types whose one-value model the predicate accepts (none for no predicate).</summary>
        public static IEnumerable<StyleType> StyleTypesOf(Func<SegmentStateStyleModel, bool> isStyleSet)
        {
            return isStyleSet == null ? Enumerable.Empty<StyleType>() : Probes.Where(p => isStyleSet(p.Model)).Select(p => p.StyleType);
        }

        /// <summary>Writes the values set on this model into the style's layer.</summary>
        public void ApplyTo(SegmentStateStyle style, StyleLayer layer)
        {
            if (Material.MaterialInfo.Diffuse.LocalPropertiesSet.HasFlag(ColorMaterialProperties.Diffuse)) style.SetFrontColor(Material.MaterialInfo.Diffuse.LocalColor, layer);
            if (Material.MaterialInfo.Back.LocalPropertiesSet.HasFlag(ColorMaterialProperties.Diffuse)) style.SetBackColor(Material.MaterialInfo.Back.LocalColor, layer);
            if (Alpha.Alpha != null) style.SetAlpha(Alpha.Alpha.Value, layer);
            if (LocalVisibility.LocalData == true) style.SetInvisible(layer);
            else if (LocalVisibility.LocalData == false) style.UnsetInvisible(layer);
            if (TransformKey.IsSet)
            {
                if (TransformKey.Matrix != null) style.SetTransform(TransformKey.Matrix, layer);
                else style.UnsetTransform(layer: layer);
            }
            if (RenderMode != null) style.SetRenderMode(RenderMode.Value, layer);
            if (ReplacementEntity.IsSet)
            {
                if (ReplacementEntity.Key != null) style.SetReplacementEntity(ReplacementEntity.Key);
                else style.UnsetReplacementEntity();
            }
        }

        /// <summary>Removes the given style types from the style's layer.</summary>
        public static void Unset(SegmentStateStyle style, StyleLayer layer, IEnumerable<StyleType> styleTypes)
        {
            foreach (var styleType in styleTypes)
            {
                switch (styleType)
                {
                    case StyleType.FrontColor: style.UnsetFrontColor(layer: layer); break;
                    case StyleType.BackColor: style.UnsetBackColor(layer: layer); break;
                    case StyleType.Alpha: style.UnsetAlpha(layer: layer); break;
                    case StyleType.Invisible: style.UnsetInvisible(layer); break;
                    case StyleType.Transform: style.UnsetTransform(layer: layer); break;
                    case StyleType.Rendering: style.UnsetRendering(layer); break;
                    case StyleType.ReplacementEntity: style.UnsetReplacementEntity(); break;
                }
            }
        }
    }

    /// <summary>A style model made by the program itself (not by the user), e.g. a render mode set while clearing conflicts.</summary>
    public class ProgrammaticSegmentStateStyleModel : SegmentStateStyleModel
    {
        public static SegmentStateStyleModel StyleProvider => new ProgrammaticSegmentStateStyleModel();
    }

    /// <summary>A segment state style together with the layer a style change is made on.</summary>
    public readonly struct LayeredSegmentStateStyle
    {
        public LayeredSegmentStateStyle(SegmentStateStyle style, StyleLayer layer)
        {
            Style = style;
            Layer = layer;
        }

        public SegmentStateStyle Style { get; }

        public StyleLayer Layer { get; }

        public static implicit operator SegmentStateStyle(LayeredSegmentStateStyle layeredStyle) => layeredStyle.Style;
    }

    /// <summary>
    /// Collects the models and removals of one style change between BeginStyleChange and
    /// EndStyleChange, which writes them into the styles. A recording provider writes nothing.
    /// </summary>
    public class SegmentStyleChangeProvider
    {
        private readonly List<(SegmentStateStyle Style, StyleLayer Layer, SegmentStateStyleModel Model)> _models = new List<(SegmentStateStyle, StyleLayer, SegmentStateStyleModel)>();
        private readonly List<(SegmentStateStyle Style, StyleLayer Layer, StyleType[] StyleTypes)> _removals = new List<(SegmentStateStyle, StyleLayer, StyleType[])>();
        private readonly bool _recordOnly;

        public SegmentStyleChangeProvider(SegmentStateStyle style, bool recordOnly = false)
        {
            SegmentStateStyle = new LayeredSegmentStateStyle(style, StyleLayer.Default);
            _recordOnly = recordOnly;
        }

        public LayeredSegmentStateStyle SegmentStateStyle { get; }

        /// <summary>The style types the models of the last change set.</summary>
        public IEnumerable<StyleType> AppliedStyleTypes => _models.SelectMany(m => m.Model.SetStyleTypes());

        public void BeginStyleChange()
        {
            _models.Clear();
            _removals.Clear();
        }

        /// <summary>Takes the model whose values are written into the style's layer at the end of the change.</summary>
        public SegmentStateStyleModel Apply(SegmentStateStyle style, StyleLayer layer, SegmentStateStyleModel model)
        {
            _models.Add((style, layer, model));
            return model;
        }

        /// <summary>Takes style types that are removed from the style's layer at the end of the change.</summary>
        public void Remove(SegmentStateStyle style, StyleLayer layer, IEnumerable<StyleType> styleTypes)
        {
            _removals.Add((style, layer, styleTypes.ToArray()));
        }

        public void EndStyleChange()
        {
            if (_recordOnly) return;

            foreach (var removal in _removals)
                SegmentStateStyleModel.Unset(removal.Style, removal.Layer, removal.StyleTypes);

            foreach (var change in _models)
                change.Model.ApplyTo(change.Style, change.Layer);
        }
    }
}
