using System;
using System.Windows.Media;
using HPS;
using SpinFire.IO.Options.Visualization;
using Color = System.Windows.Media.Color;

namespace SpinFire.Graphics.Managers
{
    /// <summary>
    /// The style segments an item's state pushes (hidden, unselectable, a render mode, cut faces
    /// shown or hidden) and the conditions under which they apply. <see cref="StyleManager"/>
    /// (the model's portfolio) provides them.
    /// </summary>
    public abstract class SegmentStyleManager
    {
        public const string RenderingConditionName = "rendering";
        public const string LineConditionName = "lines";
        public const string FaceConditionName = "faces";
        public const string FaceLineLockConditionName = "face_line_lock";
        public const string ShowCutConditionName = "show_cut";
        public const string HideCutConditionName = "hide_cut";

        public static ConditionalExpression RenderingCondition { get; } = new ConditionalExpression(RenderingConditionName);
        public static ConditionalExpression LineCondition { get; } = new ConditionalExpression(LineConditionName);
        public static ConditionalExpression FaceCondition { get; } = new ConditionalExpression(FaceConditionName);
        public static ConditionalExpression FaceLineLockCondition { get; } = new ConditionalExpression(FaceLineLockConditionName);
        public static ConditionalExpression ShowCutCondition { get; } = new ConditionalExpression(ShowCutConditionName);
        public static ConditionalExpression HideCutCondition { get; } = new ConditionalExpression(HideCutConditionName);

        /// <summary>Hides everything below the segment that pushes it.</summary>
        public abstract SegmentKey SegmentInvisibility { get; }

        /// <summary>Makes everything below the segment that pushes it unselectable.</summary>
        public abstract SegmentKey UnselectableSegment { get; }

        /// <summary>Draws PMI annotations in the PMI highlight colour.</summary>
        public abstract SegmentKey PMIAnnotHighlight { get; }

        /// <summary>Draws lines and edges in the edge colour (render modes that show only lines).</summary>
        public abstract SegmentKey LineColorSegment { get; }

        /// <summary>Draws the edges of cut faces in the cut edge colour.</summary>
        public abstract SegmentKey CutEdgeColorSegment { get; }

        public abstract SegmentKey ShowCutMaterialSegment { get; }

        public abstract SegmentKey HideCutMaterialSegment { get; }

        /// <summary>The style segment that draws in the given render mode.</summary>
        public abstract SegmentKey GetRenderModeSegment(RenderMode renderMode);

        /// <summary>Makes a segment draw under the conditions that always hold for a model.</summary>
        public static void SetDrawingConditions(SegmentKey segmentKey)
        {
            segmentKey?.GetConditionControl().AddCondition(RenderingConditionName).AddCondition(LineConditionName)
                .AddCondition(FaceConditionName).AddCondition(FaceLineLockConditionName);
        }
    }

    /// <summary>
    /// The names the rest of the program uses for the portfolio's styles (defined in
    /// PortfolioManager.cs): colour changes go to the named styles, the segment-state styles are
    /// the portfolio's segments, and the few the portfolio has no segment for are made here.
    /// </summary>
    public partial class StyleManager
    {
        private SegmentKey _unselectableSegment;
        private SegmentKey _showCutMaterialSegment;
        private SegmentKey _hideCutMaterialSegment;
        private SegmentKey _styleSegmentKey;
        private SegmentKey _noVertexColorStyle;

        public override SegmentKey SegmentInvisibility => InvisibilitySegmentKey_;

        public override SegmentKey PMIAnnotHighlight => CommonPMIHighlightSegmentKey;

        public override SegmentKey LineColorSegment => EdgeColorSegmentKey;

        public override SegmentKey CutEdgeColorSegment => CutEdgeColorSegmentKey;

        public override SegmentKey UnselectableSegment =>
            _unselectableSegment ??= CreateSegment(s => s.GetSelectabilityControl().SetEverything(Selectability.Value.Off));

        public override SegmentKey ShowCutMaterialSegment =>
            _showCutMaterialSegment ??= CreateSegment(s => s.GetVisibilityControl().SetCuttingSections(true));

        public override SegmentKey HideCutMaterialSegment =>
            _hideCutMaterialSegment ??= CreateSegment(s => s.GetVisibilityControl().SetCuttingSections(false));

        public override SegmentKey GetRenderModeSegment(RenderMode renderMode) => GetVisibilitySegmentKey(renderMode);

        /// <summary>The segment that holds the scene's section settings (cut faces and edges).</summary>
        public SegmentKey SceneSegmentKey => SectionCutSegmentKey;

        /// <summary>The style every assembly item pushes.</summary>
        public SegmentKey StyleSegmentKey => _styleSegmentKey ??= Database.CreateRootSegment();

        /// <summary>The style that shows the model's vertices as selectable points.</summary>
        public SegmentKey VerticesStyleSegmentKey => SelectablePointSegmentKey;

        /// <summary>The style that draws faces and edges in their material colour, not interpolated from vertex colours.</summary>
        public SegmentKey NoVertexColorStyle =>
            _noVertexColorStyle ??= CreateSegment(s => s.GetColorInterpolationControl().SetFaceColor(false).SetEdgeColor(false));

        /// <summary>The segment of the common highlight style.</summary>
        public SegmentKey HighlightStyle => HighlightSegmentKey;

        public static string GetLinePatternDefinition(LinePatternDefinition linePatternDefinition) => GetLinePatternName(linePatternDefinition);

        /// <summary>The line pattern with an arrow of the colour at both ends (the distance line's).</summary>
        public string ParentSegment(Color arrowsColor) => GetDistanceLineStyle(arrowsColor);

        public void UpdateColor(Style style, Color color) => SetColor(style, color);

        public void SetColor(Style style, Color color, bool isStyleCommonHighlight) => ModifyNamedStyleColor(style, color, isStyleCommonHighlight);

        public void UpdateActors(Style style, Color color, bool isStyleCommonHighlight) => ModifyNamedStyleColor(style, color, isStyleCommonHighlight);

        public void UpdateEdgeColor(Style style, Color color) => ModifyNamedStyleColor(style, color);

        public void PushOption(Style style, Color color) => SetColor(style, color);

        public void UpdateSelectablePointColor(Color color)
        {
            SelectablePointSegmentKey.GetMaterialMappingControl().SetMarkerColor(new RGBAColor(color.ScR, color.ScG, color.ScB, color.ScA));
        }

        private static SegmentKey CreateSegment(Action<SegmentKey> setUp)
        {
            SegmentKey segmentKey = Database.CreateRootSegment();
            setUp(segmentKey);
            return segmentKey;
        }
    }

    /// <summary>The names under which styles, line patterns and textures are defined in the portfolio.</summary>
    public static class StyleManagerExtensions
    {
        public static string ToName(this StyleManager.Style style) => StyleManager.GetStyleName(style);

        public static string ToName(this StyleManager.LinePatternDefinition linePatternDefinition) => StyleManager.GetLinePatternName(linePatternDefinition);

        public static string ToName(this StyleManager.TextureDefinition textureDefinition) => StyleManager.GetTextureName(textureDefinition);
    }
}
