using System;
using System.Collections.Generic;
using System.Windows.Media;
using HPS;
using SpinFire.IO.Options.Visualization;
using Color = System.Windows.Media.Color;

namespace SpinFire.Graphics.Managers
{
    /// <summary>
    /// The style segments an item's state pushes (hidden, unselectable, a render mode, cut faces
    /// shown or hidden), and the conditions under which they apply. The conditions the model
    /// always draws under are set on its model segment.
    /// </summary>
    public class SegmentStyleManager
    {
        public enum Style
        {
            Common,
            CommonHighlight,
            Common2DHighlight,
            CommonPMIHighlight,
            CursorCrossHighlight,
            HighlightedEdge,
            SelectedEdge,
            SectionCutGeometry,
            MeasurementLine,
            EdgeColor,
            CutEdgeColor,
        }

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

        protected readonly SegmentKey _styleRoot;
        private readonly Dictionary<RenderMode, SegmentKey> _renderModeSegments = new Dictionary<RenderMode, SegmentKey>();

        protected SegmentStyleManager()
        {
            _styleRoot = Database.CreateRootSegment();
            SegmentInvisibility = CreateStyleSegment(s => s.GetVisibilityControl().SetEverything(false));
            UnselectableSegment = CreateStyleSegment(s => s.GetSelectabilityControl().SetEverything(Selectability.Value.Off));
            PMIAnnotHighlight = CreateStyleSegment(s => SetColors(s, Colors.Orange, true));
            LineColorSegment = CreateStyleSegment(s => s.GetMaterialMappingControl()
                .SetLineColor(new RGBAColor(0f, 0f, 0f)).SetEdgeColor(new RGBAColor(0f, 0f, 0f)));
            CutEdgeColorSegment = CreateStyleSegment(s => s.GetMaterialMappingControl().SetEdgeColor(new RGBAColor(0f, 0f, 0f)));
            ShowCutMaterialSegment = CreateStyleSegment(s => s.GetVisibilityControl().SetCuttingSections(true));
            HideCutMaterialSegment = CreateStyleSegment(s => s.GetVisibilityControl().SetCuttingSections(false));
        }

        /// <summary>Hides everything below the segment that pushes it.</summary>
        public SegmentKey SegmentInvisibility { get; }

        /// <summary>Makes everything below the segment that pushes it unselectable.</summary>
        public SegmentKey UnselectableSegment { get; }

        /// <summary>Draws PMI annotations in the highlight colour.</summary>
        public SegmentKey PMIAnnotHighlight { get; }

        /// <summary>Draws lines and edges in one colour (render modes that show only lines).</summary>
        public SegmentKey LineColorSegment { get; }

        /// <summary>Draws the edges of cut faces in the cut edge colour.</summary>
        public SegmentKey CutEdgeColorSegment { get; }

        public SegmentKey ShowCutMaterialSegment { get; }

        public SegmentKey HideCutMaterialSegment { get; }

        private SegmentKey CreateStyleSegment(Action<SegmentKey> setUp)
        {
            SegmentKey segmentKey = _styleRoot.Subsegment();
            setUp(segmentKey);
            return segmentKey;
        }

        /// <summary>The style segment that draws in the given render mode, made on first use.</summary>
        public SegmentKey GetRenderModeSegment(RenderMode renderMode)
        {
            if (!_renderModeSegments.TryGetValue(renderMode, out SegmentKey segmentKey))
            {
                segmentKey = _styleRoot.Subsegment(renderMode.ToString());
                VisibilityControl visibility = segmentKey.GetVisibilityControl();
                switch (renderMode)
                {
                    case RenderMode.Wireframe:
                    case RenderMode.HiddenLines:
                        visibility.SetFaces(false).SetEdges(true).SetLines(true);
                        break;
                    case RenderMode.TriangleMesh:
                    case RenderMode.SmoothWithEdges:
                        visibility.SetFaces(true).SetEdges(true);
                        break;
                    default:
                        visibility.SetFaces(true).SetEdges(false);
                        break;
                }
                _renderModeSegments.Add(renderMode, segmentKey);
            }
            return segmentKey;
        }

        /// <summary>Makes a segment draw under the conditions that always hold for a model.</summary>
        public static void SetDrawingConditions(SegmentKey segmentKey)
        {
            segmentKey?.GetConditionControl().AddCondition(RenderingConditionName).AddCondition(LineConditionName)
                .AddCondition(FaceConditionName).AddCondition(FaceLineLockConditionName);
        }

        protected static void SetColors(SegmentKey segmentKey, Color color, bool includeFaces)
        {
            RGBAColor rgba = ToRGBA(color);
            MaterialMappingControl material = segmentKey.GetMaterialMappingControl()
                .SetLineColor(rgba).SetEdgeColor(rgba).SetMarkerColor(rgba).SetTextColor(rgba);
            if (includeFaces)
                material.SetFaceColor(rgba);
        }

        protected static RGBAColor ToRGBA(Color color) => new RGBAColor(color.ScR, color.ScG, color.ScB, color.ScA);
    }

    /// <summary>
    /// The styles a graphics model draws with. Each <see cref="SegmentStyleManager.Style"/> is a
    /// style segment defined under its name in the model's portfolio, so that any segment below
    /// the views can push it by name; colour changes go to that one segment.
    /// </summary>
    public class StyleManager : SegmentStyleManager
    {
        public enum LinePatternDefinition
        {
            Leader,
            Dashed,
        }

        public enum TextureDefinition
        {
            Triad,
        }

        public static string GetStyleName(Style style) => style.ToString();

        public static string GetLinePatternDefinition(LinePatternDefinition linePatternDefinition) => linePatternDefinition.ToString();

        #region Model styles

        private readonly GraphicsModel _graphicsModel;
        private readonly PortfolioKey _portfolio;
        private readonly Dictionary<Style, SegmentKey> _styleSegments = new Dictionary<Style, SegmentKey>();

        public StyleManager(GraphicsModel graphicsModel)
        {
            _graphicsModel = graphicsModel;
            _portfolio = Database.CreatePortfolio();
            foreach (Style style in Enum.GetValues(typeof(Style)))
            {
                SegmentKey styleSegment = _styleRoot.Subsegment(GetStyleName(style));
                _styleSegments.Add(style, styleSegment);
                _portfolio.DefineNamedStyle(GetStyleName(style), styleSegment);
            }
            StyleSegmentKey = _styleRoot.Subsegment("items");
            VerticesStyleSegmentKey = _styleRoot.Subsegment("vertices");
            VerticesStyleSegmentKey.GetVisibilityControl().SetMarkers(true).SetVertices(true);

            foreach (GraphicsView graphicsView in graphicsModel.GraphicsViews ?? Array.Empty<GraphicsView>())
                graphicsView?.SegmentKey?.GetPortfolioControl().Push(_portfolio);
            graphicsModel.ModelSegmentKey?.GetPortfolioControl().Push(_portfolio);
            SetDrawingConditions(graphicsModel.ModelSegmentKey);

            SetColors(_styleSegments[Style.CommonHighlight], graphicsModel.HighlightColor, true);
        }

        /// <summary>The segment that holds the settings of the whole scene (its cut faces and edges).</summary>
        public SegmentKey SceneSegmentKey => _graphicsModel.ModelSegmentKey;

        /// <summary>The style every assembly item pushes.</summary>
        public SegmentKey StyleSegmentKey { get; }

        /// <summary>The style that shows the model's vertices as selectable points.</summary>
        public SegmentKey VerticesStyleSegmentKey { get; }

        /// <summary>The segment of the common highlight style.</summary>
        public SegmentKey HighlightStyle => _styleSegments[Style.CommonHighlight];

        public SegmentKey GetStyleSegment(Style style) => _styleSegments[style];

        /// <summary>Draws everything the style covers (faces, lines, edges, markers, text) in the colour.</summary>
        public void UpdateColor(Style style, Color color)
        {
            SetColors(_styleSegments[style], color, true);
        }

        /// <summary>As <see cref="UpdateColor"/>, and updates the canvas when asked.</summary>
        public void SetColor(Style style, Color color, bool updateCanvas)
        {
            UpdateColor(style, color);
            if (updateCanvas)
                _graphicsModel.UpdateCanvas();
        }

        /// <summary>Colours the lines and edges of the style, and its faces too when asked.</summary>
        public void UpdateActors(Style style, Color color, bool includeFaces)
        {
            SetColors(_styleSegments[style], color, includeFaces);
        }

        public void UpdateEdgeColor(Style style, Color color)
        {
            _styleSegments[style].GetMaterialMappingControl().SetEdgeColor(ToRGBA(color));
        }

        public void UpdateSelectablePointColor(Color color)
        {
            VerticesStyleSegmentKey.GetMaterialMappingControl().SetMarkerColor(ToRGBA(color));
        }

        /// <summary>Sets the scene-wide option the style stands for (the colour of cut edges).</summary>
        public void PushOption(Style style, Color color)
        {
            UpdateEdgeColor(style, color);
            if (style == Style.CutEdgeColor)
                CutEdgeColorSegment.GetMaterialMappingControl().SetEdgeColor(ToRGBA(color));
        }

        #endregion
    }

    /// <summary>The names under which styles, line patterns and textures are defined.</summary>
    public static class StyleManagerExtensions
    {
        public static string ToName(this StyleManager.Style style) => StyleManager.GetStyleName(style);

        public static string ToName(this StyleManager.LinePatternDefinition linePatternDefinition) => StyleManager.GetLinePatternDefinition(linePatternDefinition);

        public static string ToName(this StyleManager.TextureDefinition textureDefinition) => textureDefinition.ToString();
    }
}
