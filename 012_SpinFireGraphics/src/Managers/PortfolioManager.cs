/*
 * Builds and owns one HOOPS portfolio holding textures, material palettes, glyphs, line patterns
 * and named styles, plus root segments with the rendering, highlight, visibility and edge
 * attributes. The static methods start and stop the native libraries. InitializeExchangeLibrary
 * also builds the shared conditional expressions, and DefineSegments reads them, so that call has
 * to succeed before a StyleManager is constructed. The constructor runs InitializePortfolio
 * (textures, then materials, then segments and styles) and then copies one base selection kit into
 * several variants. Later calls recolor segments and named styles in place, map render modes to
 * segments, and define leader, distance and cap line patterns on demand, caching the generated
 * names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media;

using ZetaLongPaths;
using HPS;
using MathNet.Numerics.LinearAlgebra.Double;

using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Markups.Shapes;
using SpinFire.IO.Options.Visualization;
using SpinFire.Visualize.Core;
using SpinFire.IO.Data;
using SpinFire.Common.Properties;
using SpinFire.Graphics.Models.Options;
using Glyph = SpinFire.Graphics.Utilities.GlyphUtilities.Glyph;
using LinePattern = SpinFire.IO.Data.Markups.Shapes.LinePattern;

namespace SpinFire.Graphics.Managers
{
    using Exchange = SpinFire.Exchange.Exchange;
    using Drawing = HPS.Drawing;

    /// <summary>
    /// Used to manage and interact with the HOOPS Portfolio and the segments and styles defined in it
    /// </summary>
    public partial class StyleManager : SegmentStyleManager
    {
        /// <summary>
        /// True for any segment that does not carry the Invisible condition. It is built by
        /// DefineConditionalExpressions and gates the common highlight and cursor cross styles
        /// pushed in DefineSegments.
        /// </summary>
        public static ConditionalExpression visibilityConditionEx { get; private set; }

        /// <summary>
        /// Holds NOT(Highlight OR SmoothWithEdges OR Invisible OR HiddenLine). It is therefore
        /// false beneath lineRenderingSegmentKey and hiddenLineSegmentKey, which add the
        /// SmoothWithEdges and HiddenLine conditions.
        /// </summary>
        public static ConditionalExpression alphaConditionEx { get; private set; }

        /// <summary>
        /// Holds NOT(Highlight), so it is true wherever the Highlight condition is absent.
        /// </summary>
        public static ConditionalExpression unHighlightedConditionEx { get; private set; }

        public static ConditionalExpression highlightConditionEx { get; private set; }

        /// <summary>
        /// Holds NOT(Invisible OR Highlight): true only for visible geometry that is not under a
        /// Highlight-tagged segment.
        /// </summary>
        public static ConditionalExpression boldHighlightConditionEx { get; private set; }

        /// <summary>
        /// Holds NOT(Invisible OR Highlight OR HiddenLine). It differs from
        /// boldHighlightConditionEx only in also turning false beneath the hidden line segment.
        /// </summary>
        public static ConditionalExpression holdHighlightConditionEx { get; private set; }

        /// <summary>
        /// Holds NOT(Invisible OR Unhighlight), so it is true for visible segments that are not
        /// marked Unhighlight.
        /// </summary>
        public static ConditionalExpression generalConditionalExpression { get; private set; }

        /// <summary>
        /// Holds NOT(Invisible OR FrontColor OR Highlight), where FrontColor is the condition named
        /// by edgeColorExpr_.
        /// </summary>
        public static ConditionalExpression overClipNoHighlightConditionEx { get; private set; }

        /// <summary>
        /// Holds SectionEnabled AND NOT Section. It is true only when the SectionEnabled condition
        /// is present and Section is not, so with neither condition set it is false.
        /// </summary>
        public static ConditionalExpression notInSection { get; private set; }

        /// <summary>
        /// True for segments carrying the Section condition; notInSection is built from its
        /// negation.
        /// </summary>
        public static ConditionalExpression inSection { get; private set; }

        public SegmentKey TransparentMeshSegmentKey
        {
            get { return transparentMeshSegmentKey; }

            private set { transparentMeshSegmentKey = value; }
        }

        /// <summary>
        /// Segment returned for RenderMode.HiddenLines: faces filled with the constructor's edge
        /// colour, lights off, tagged with the HiddenLine condition.
        /// </summary>
        public SegmentKey RenderHiddenLinesSegmentKey
        {
            get { return hiddenLineSegmentKey; }

            private set { hiddenLineSegmentKey = value; }
        }

        /// <summary>
        /// Segment returned for RenderMode.TriangleMesh: it shows edges only, yet keeps faces
        /// selectable through ForcedOn.
        /// </summary>
        public SegmentKey EdgeSegmentKey
        {
            get { return edgeSegmentKey; }

            private set { edgeSegmentKey = value; }
        }

        /// <summary>
        /// Segment returned for RenderMode.Wireframe, with lines plus perimeter and interior
        /// silhouette edges and no faces.
        /// </summary>
        public SegmentKey RenderingSegmentKey
        {
            get { return renderingSegmentKey; }

            private set { renderingSegmentKey = value; }
        }

        /// <summary>
        /// Shows Gouraud-shaded faces with lines and edges off. GetVisibilitySegmentKey returns it
        /// for SmoothShaded and for any render mode it does not list.
        /// </summary>
        public SegmentKey SmoothWithEdgesSegmentKey
        {
            get { return smoothWithEdgesRenderingSegmentKey; }

            private set { smoothWithEdgesRenderingSegmentKey = value; }
        }

        /// <summary>
        /// Flat-shaded faces only; returned for RenderMode.FlatShaded.
        /// </summary>
        public SegmentKey VertexRenderingSegmentKey
        {
            get { return vertexRenderingSegmentKey; }

            private set { vertexRenderingSegmentKey = value; }
        }

        /// <summary>
        /// Gouraud faces plus lines, tagged SmoothWithEdges; returned for
        /// RenderMode.SmoothWithEdges.
        /// </summary>
        public SegmentKey LineRenderingSegmentKey
        {
            get { return lineRenderingSegmentKey; }

            private set { lineRenderingSegmentKey = value; }
        }

        /// <summary>
        /// Faces only, with MetallicTexture on the environment channel; InitializePortfolio defines
        /// that texture before DefineSegments builds this segment.
        /// </summary>
        public SegmentKey MetallicImageSegmentKey
        {
            get { return metallicImageSegmentKey; }

            private set { metallicImageSegmentKey = value; }
        }

        public SegmentKey ReflectiveImageSegmentKey
        {
            get { return reflectiveImageSegmentKey; }

            private set { reflectiveImageSegmentKey = value; }
        }

        public SegmentKey SurfaceAnalysisImageSegmentKey
        {
            get { return surfaceAnalysisImageSegmentKey; }

            private set { surfaceAnalysisImageSegmentKey = value; }
        }

        /// <summary>
        /// Sets and locks line and edge colour from the EdgeColor setting; SetColor with
        /// Style.EdgeColor rewrites both.
        /// </summary>
        public SegmentKey EdgeColorSegmentKey
        {
            get { return edgeColorSegmentKey; }

            private set { edgeColorSegmentKey = value; }
        }

        /// <summary>
        /// Sets the cut edge colour from ProfileEdgeColor; SetColor with Style.CutEdgeColor
        /// rewrites it.
        /// </summary>
        public SegmentKey CutEdgeColorSegmentKey
        {
            get { return cutEdgeColorSegmentKey; }

            private set { cutEdgeColorSegmentKey = value; }
        }

        public SegmentKey CursorCrossHighlightSegmentKey
        {
            get { return cursorCrossHighlightSegmentKey_; }

            private set { cursorCrossHighlightSegmentKey_ = value; }
        }

        public SegmentKey CommonPMIHighlightSegmentKey
        {
            get { return commonPMIHighlightSegmentKey; }

            private set { commonPMIHighlightSegmentKey = value; }
        }

        /// <summary>
        /// Highlight attributes at alpha 0.8, tagged with the Highlight condition. The
        /// CommonHighlightStyle named style pushes it only while visibilityConditionEx holds.
        /// </summary>
        public SegmentKey HighlightSegmentKey
        {
            get { return highlightSegmentKey; }

            private set { highlightSegmentKey = value; }
        }

        /// <summary>
        /// Colours faces, edges, lines and text with the related colour in depth range 0 to 0.1,
        /// and carries the Highlight condition.
        /// </summary>
        public SegmentKey RelatedHighlightSegmentKey
        {
            get { return relatedHighlightSegmentKey; }

            private set { relatedHighlightSegmentKey = value; }
        }

        /// <summary>
        /// Hides everything, turns selection off, locks cutting-section visibility and adds the
        /// Invisible condition, which makes every expression that tests Invisible false beneath it.
        /// </summary>
        public SegmentKey InvisibleStyleSegmentKey
        {
            get { return invisibleStyleSegmentKey; }

            private set { invisibleStyleSegmentKey = value; }
        }

        /// <summary>
        /// DefineSegments configures this segment the same way as InvisibleStyleSegmentKey.
        /// </summary>
        public SegmentKey InvisibilitySegmentKey_
        {
            get { return invisibilitySegmentKey_; }

            private set { invisibilitySegmentKey_ = value; }
        }

        public SegmentKey SelectablePointSegmentKey
        {
            get { return selectablePointSegmentKey_; }

            private set { selectablePointSegmentKey_ = value; }
        }

        public SegmentKey CutAwayVisibilitySegmentKey
        {
            get { return cutAwayVisibilitySegmentKey_; }

            private set { cutAwayVisibilitySegmentKey_ = value; }
        }

        /// <summary>
        /// Hides all geometry except cutting sections. Cut edges and faces follow
        /// ProfileEdgesAndFacesOnSectionCutEnabled as read when the segment is built.
        /// </summary>
        public SegmentKey SectionCutSegmentKey
        {
            get { return sectionCutVisibilitySegmentKey_; }

            private set { sectionCutVisibilitySegmentKey_ = value; }
        }

        public SegmentKey SelectedEdgeSegmentKey
        {
            get { return selectedEdgeSegmentKey_; }

            private set { selectedEdgeSegmentKey_ = value; }
        }

        public SegmentKey HighlightedEdgeSegmentKey
        {
            get { return highlightedEdgeSegmentKey_; }

            private set { highlightedEdgeSegmentKey_ = value; }
        }

        /// <summary>
        /// Created in InitializePortfolio. Every texture, palette, line pattern, glyph and named
        /// style of this class is defined in it, and Destroy disposes it.
        /// </summary>
        public PortfolioKey PortfolioKey
        {
            get { return portfolioKey; }

            private set { portfolioKey = value; }
        }

        /// <summary>
        /// Analytic algorithm on the shared base kit. The visible-only kit below differs only in
        /// using the visual algorithm.
        /// </summary>
        public SelectionOptionsKit GeneralSelectionOptionsIncludeInvisible
        {
            get { return generalSelectionOptionsIncludeInvisible_; }
        }

        public SelectionOptionsKit GeneralSelectionOptionsVisibleOnly
        {
            get { return generalSelectionOptionsVisibleOnly_; }
        }

        /// <summary>
        /// Configured like GeneralSelectionOptionsVisibleOnly: the visual algorithm on the shared
        /// base kit.
        /// </summary>
        public SelectionOptionsKit SmallObjectSelectionOptions
        {
            get { return smallObjectSelectionOptions_; }
        }

        public SelectionOptionsKit ModelEntitiesSelectionOptions
        {
            // Analytic, and it reports hits at segment level instead of the base kit's entity
            // level.
            get { return modelEntitiesSelectionOptions_; }
        }

        public SelectionOptionsKit PerspFindingVertexSelectionOptions
        {
            // Analytic at subentity level with proximity 0.
            get { return perspFindingVertexSelectionOptions_; }
        }

        public SelectionOptionsKit LineSelectionOptions
        {
            get { return lineSelectionOptions_; }
        }

        public SelectionOptionsKit EdgesSelectionOptions
        {
            get { return edgesSelectionOptions_; }
        }

        public SelectionOptionsKit GeneralSelectionOptionsSnapVertex
        {
            // Analytic, sorted by closest hit instead of nearby-in-depth, with proximity 0.05.
            get { return generalSelectionOptionsSnapVertex; }
        }

        /// <summary>
        /// Returns drawingSelectionOptions_, the visual-algorithm kit.
        /// </summary>
        public SelectionOptionsKit PmiSelectionOptions
        {
            get { return drawingSelectionOptions_; }
        }

        public SelectionOptionsKit SnapGeometrySelectionOptions
        {
            // Analytic at subentity level, with selectability taken from
            // GraphicsView.DisabledSelectability with faces switched on.
            get { return snapGeometrySelectionOptions; }
        }

        /// <summary>
        /// Key for cachedCapLinePatterns. The struct defines no Equals of its own, so two values
        /// compare equal when all four fields match, and the same glyphs, pattern and width map to
        /// the same cache entry.
        /// </summary>
        private struct MarkerDefinition
        {
            private Glyph? StartAppendix;

            private Glyph? EndAppendix;

            private LinePattern lineStyle;

            private float width;

            public MarkerDefinition(Glyph? startAppendix, Glyph? endAppendix, LinePattern lineStyle, float width)
            {
                this.StartAppendix = startAppendix;
                this.EndAppendix = endAppendix;
                this.lineStyle = lineStyle;
                this.width = width;
            }
        }

        /// <summary>
        /// string signifying a invisible condition.
        /// </summary>
        public const string visibilityConditionExpr = @"Invisible";

        /// <summary>
        /// string signifying a highlight condition.
        /// </summary>
        public const string highlightConditionExpr = @"Highlight";

        /// <summary>
        /// Condition names read by DefineConditionalExpressions to build inSection and
        /// notInSection.
        /// </summary>
        public const string sectionConditionExpr = "Section";
        public const string sectionEnabledConditionExpr = "SectionEnabled";

        /// <summary>
        /// Condition name behind overClipNoHighlightConditionEx.
        /// </summary>
        public const string edgeColorExpr_ = @"FrontColor";

        /// <summary>
        /// string signifying a unhighlight condition.
        /// </summary>
        public const string unHighlightConditionExpr = @"Unhighlight";

        /// <summary>
        /// Condition added to lineRenderingSegmentKey and tested by alphaConditionEx.
        /// </summary>
        public const string loadWithEdges_ = "SmoothWithEdges";
        /// <summary>
        /// Condition added to hiddenLineSegmentKey and tested by alphaConditionEx and
        /// holdHighlightConditionEx.
        /// </summary>
        public const string hiddenLine_ = "HiddenLine";

        /// <summary>
        /// GetStyleName turns each member into a portfolio style name, e.g. CommonHighlight gives
        /// CommonHighlightStyle. SetColor switches on the same values to pick a segment.
        /// </summary>
        public enum Style
        {
            HiddenLines,
            CommonHighlight,
            CommonPMIHighlight,
            Common2DHighlight,
            CursorCrossHighlight,
            Invisible,
            EdgeColor,
            CutEdgeColor,
            SelectedEdge,
            HighlightedEdge,
            Pointset,
            SectionCutGeometry,
            GridLineColor,
            MeasurementLine,
            Common
        }

        /// <summary>
        /// Through GetLinePatternName, Dashed becomes DashedLine and Leader becomes LeaderLine.
        /// Caps serves only as the prefix of generated cap pattern names.
        /// </summary>
        public enum LinePatternDefinition
        {
            Dashed,
            Leader,
            Distance,
            Caps
        }

        /// <summary>
        /// Each member's name plus Texture is the texture name, e.g. Metallic gives
        /// MetallicTexture; InitializePortfolio defines all four.
        /// </summary>
        public enum TextureDefinition
        {
            Metallic,
            Reflective,
            SurfaceAnalysis,
            Triad
        }

        private const string StyleSuffix = @"Style";

        /// <summary>
        /// Multiplier that GetSize applies to SolidTriangleLeft and SolidTriangleRight caps.
        /// </summary>
        private const float glyphSizeSolidTriangle = 3;

        /// <summary>
        /// Multiplier that GetSize applies to every other cap glyph.
        /// </summary>
        private const float glyphSizeArrowHead = 2;

        /// <summary>
        /// Base size passed to GetSize for the scale-factor caps on the blank second parallel of a
        /// cap pattern.
        /// </summary>
        private const float glyphSizeDistance = 3;

        private const float glyphSizeCap = 1;

        /// <summary>
        /// Arrow head size, in scale-factor units, for the leader and distance patterns.
        /// </summary>
        private const float glyphSizeLeader = 25;

        private const float glyphWeightLeader = 3;

        private const float glyphOpacityLeader = 0.8f;

        private const string LinePatternSuffix = "Line";

        /// <summary>
        /// Maps an arrow colour to the leader pattern name that GetLeaderLineStyle defined for it.
        /// </summary>
        private readonly Dictionary<Color, string> cachedLeaderLinePatterns = new Dictionary<Color, string>();

        /// <summary>
        /// Maps an arrow colour to the distance pattern name that GetDistanceLineStyle defined for
        /// it.
        /// </summary>
        private readonly Dictionary<Color, string> cachedDistanceLinePatterns = new Dictionary<Color, string>();

        /// <summary>
        /// Looked up by GetExistingOrDefineNewCapLinePattern before it defines a new pattern.
        /// </summary>
        private readonly Dictionary<MarkerDefinition, string> cachedCapLinePatterns = new Dictionary<MarkerDefinition, string>();

        private SegmentKey invisibleStyleSegmentKey;

        private SegmentKey invisibilitySegmentKey_;

        private SegmentKey transparentMeshSegmentKey;

        private SegmentKey hiddenLineSegmentKey;

        private SegmentKey edgeSegmentKey;

        private SegmentKey renderingSegmentKey;

        private SegmentKey smoothWithEdgesRenderingSegmentKey;

        private SegmentKey vertexRenderingSegmentKey;

        private SegmentKey lineRenderingSegmentKey;

        private SegmentKey metallicImageSegmentKey;

        private SegmentKey reflectiveImageSegmentKey;

        private SegmentKey surfaceAnalysisImageSegmentKey;

        private SegmentKey edgeColorSegmentKey;

        private SegmentKey cutEdgeColorSegmentKey;

        private SegmentKey cursorCrossHighlightSegmentKey_;

        private SegmentKey commonPMIHighlightSegmentKey;

        private SegmentKey highlightSegmentKey;

        private SegmentKey relatedHighlightSegmentKey;

        private SegmentKey selectablePointSegmentKey_;

        private SegmentKey cutAwayVisibilitySegmentKey_;

        private SegmentKey sectionCutVisibilitySegmentKey_;

        private SegmentKey selectedEdgeSegmentKey_;

        private SegmentKey highlightedEdgeSegmentKey_;

        private PortfolioKey portfolioKey;

        /// <summary>
        /// Only the constructor assigns these readonly kits, each as a copy of the base kit with
        /// its own algorithm, level or sorting.
        /// </summary>
        private readonly SelectionOptionsKit generalSelectionOptionsIncludeInvisible_;

        private readonly SelectionOptionsKit generalSelectionOptionsVisibleOnly_;
        private readonly SelectionOptionsKit smallObjectSelectionOptions_;
        private readonly SelectionOptionsKit edgesSelectionOptions_;
        private readonly SelectionOptionsKit perspFindingVertexSelectionOptions_;
        private readonly SelectionOptionsKit snapGeometrySelectionOptions;

        /// <summary>
        /// Default selection options used by pmi.
        /// </summary>
        private readonly SelectionOptionsKit drawingSelectionOptions_;
        private readonly SelectionOptionsKit generalSelectionOptionsSnapVertex;
        private readonly SelectionOptionsKit lineSelectionOptions_;
        private readonly SelectionOptionsKit modelEntitiesSelectionOptions_;

        /// <summary>
        /// Creates a glyph line pattern element for a cap
        /// </summary>
        private static GlyphLinePatternElement GetGlyphPattern(Glyph GlyphType, float Size, HPS.LinePattern.SizeUnits Units)
        {
            GlyphLinePatternElement GlyphElement = new GlyphLinePatternElement();
            // The glyph is referenced by the name GlyphUtilities.GetName gives it, not by a glyph
            // object.
            GlyphElement.SetSource(GlyphUtilities.GetName(GlyphType));
            GlyphElement.SetSize(Size, Units);
            GlyphElement.SetWeight(0, HPS.LinePattern.SizeUnits.ScaleFactor);
            // Solid triangles trim the line body so it stops at the glyph; every other glyph
            // overlaps the line end instead.
            GlyphElement.SetInsetBehavior(((GlyphType == Glyph.SolidTriangleLeft) || (GlyphType == Glyph.SolidTriangleRight)) ? HPS.LinePattern.InsetBehavior.Trim : HPS.LinePattern.InsetBehavior.Overlap);
            return GlyphElement;
        }

        /// <summary>
        /// Scales a cap size by 3 for solid triangles and by 2 for every other glyph; e.g. size 2
        /// gives 6 for a solid triangle and 4 for an arrow head.
        /// </summary>
        private static float GetSize(Glyph GlyphType, float Size)
        {
            return Size * (((GlyphType == Glyph.SolidTriangleLeft) || (GlyphType == Glyph.SolidTriangleRight)) ? glyphSizeSolidTriangle : glyphSizeArrowHead);
        }

        /// <summary>
        /// Maps the markup line pattern to an HPS default pattern kit. CenterLine becomes
        /// LongDashShortDash, and any value not listed falls back to Solid, the same as SolidLine.
        /// </summary>
        private static LinePatternKit GetLinePatternKit(LinePattern LineStyle)
        {
            switch (LineStyle)
            {
                case LinePattern.SolidLine:
                    return LinePatternKit.GetDefault(HPS.LinePattern.Default.Solid);
                case LinePattern.DashLine:
                    return LinePatternKit.GetDefault(HPS.LinePattern.Default.Dashed);
                case LinePattern.CenterLine:
                    return LinePatternKit.GetDefault(HPS.LinePattern.Default.LongDashShortDash);
                case LinePattern.DottedLine:
                    return LinePatternKit.GetDefault(HPS.LinePattern.Default.Dotted);
                case LinePattern.DashDotLine:
                    return LinePatternKit.GetDefault(HPS.LinePattern.Default.DashDot);
                case LinePattern.DashDoubleDotLine:
                    return LinePatternKit.GetDefault(HPS.LinePattern.Default.Dash2Dot);
                default:
                    return LinePatternKit.GetDefault(HPS.LinePattern.Default.Solid);
            }
        }

        /// <summary>
        /// Builds the conditional expressions shared by all portfolios
        /// </summary>
        private static void DefineConditionalExpressions()
        {
            // Leaf conditions, each true where a condition of that name is set.
            ConditionalExpression InvisibleCondition = new ConditionalExpression(visibilityConditionExpr);
            ConditionalExpression HighlightCondition = new ConditionalExpression(highlightConditionExpr);
            ConditionalExpression HiddenLineCondition = new ConditionalExpression(hiddenLine_);
            ConditionalExpression SmoothWithEdgesCondition = new ConditionalExpression(loadWithEdges_);
            ConditionalExpression EdgeColorCondition = new ConditionalExpression(edgeColorExpr_);

            // Every expression below except the two section ones is a NOT of an OR, so it holds
            // only when none of the listed conditions apply. E.g. geometry under
            // hiddenLineSegmentKey has HiddenLine, so it fails alphaConditionEx and
            // holdHighlightConditionEx but still passes visibilityConditionEx.
            visibilityConditionEx = ConditionalExpression.NOT(new ConditionalExpression(InvisibleCondition));
            unHighlightedConditionEx = ConditionalExpression.NOT(new ConditionalExpression(HighlightCondition));
            boldHighlightConditionEx = ConditionalExpression.NOT(ConditionalExpression.OR(InvisibleCondition, HighlightCondition));
            overClipNoHighlightConditionEx = ConditionalExpression.NOT(ConditionalExpression.OR(InvisibleCondition, ConditionalExpression.OR(EdgeColorCondition, HighlightCondition)));
            alphaConditionEx = ConditionalExpression.NOT(ConditionalExpression.OR(HighlightCondition, ConditionalExpression.OR(SmoothWithEdgesCondition, ConditionalExpression.OR(InvisibleCondition, HiddenLineCondition))));
            holdHighlightConditionEx = ConditionalExpression.NOT(ConditionalExpression.OR(ConditionalExpression.OR(InvisibleCondition, HighlightCondition), HiddenLineCondition));
            generalConditionalExpression = ConditionalExpression.NOT(ConditionalExpression.OR(InvisibleCondition, new ConditionalExpression(unHighlightConditionExpr)));
            // inSection and notInSection are the only expressions that test section conditions,
            // and notInSection is the only AND.
            inSection = new ConditionalExpression(sectionConditionExpr);
            notInSection = ConditionalExpression.AND(new ConditionalExpression(sectionEnabledConditionExpr), ConditionalExpression.NOT(inSection));
        }

        /// <summary>
        /// Defines an image and its texture from one of the preset images
        /// </summary>
        private void DefineTextureWithPreset(string TextureName, bool Modulate)
        {
            // Loads the preset image for TextureName and registers it in the portfolio under that
            // same name.
            ImageKit PresetImage = TexturePresets.GetImageKit(TextureName);
            ImageDefinition Image = portfolioKey.DefineImage(TextureName, PresetImage);
            // Decal texture with physical reflection parameterization, reflect tiling, anisotropic
            // decimation and bilinear interpolation. Only the modulation flag varies between
            // callers.
            TextureOptionsKit TextureOptions = new TextureOptionsKit()
                .SetDecal(true)
                .SetModulation(Modulate)
                .SetParameterizationSource(HPS.Material.Texture.Parameterization.PhysicalReflection)
                .SetTiling(HPS.Material.Texture.Tiling.Reflect)
                .SetDecimationFilter(HPS.Material.Texture.Decimation.Anisotropic)
                .SetInterpolationFilter(HPS.Material.Texture.Interpolation.Bilinear);
            // The texture name is TextureName plus Texture. InitializePortfolio passes the enum
            // member's text, so this matches GetTextureName and DefineSegments can refer to the
            // texture by that name.
            portfolioKey.DefineTexture(TextureName + "Texture", Image, TextureOptions);
        }

        /// <summary>
        /// Defines a one-parallel pattern: a solid body whose start cap is an arrow head of size
        /// glyphSizeLeader that trims the line. With a colour, GlyphUtilities supplies a coloured
        /// arrow glyph; without one, the plain SimpleArrowHead glyph is used.
        /// </summary>
        private void DefineLeaderLinePattern(string Name, Color? ArrowColor = null)
        {
            GlyphLinePatternElement ArrowHead = new GlyphLinePatternElement();
            ArrowHead.SetSource(ArrowColor.HasValue ? GlyphUtilities.GetSimpleColoredArrowHead(portfolioKey, ArrowColor.Value) : GlyphUtilities.GetName(Glyph.SimpleArrowHead));
            ArrowHead.SetWeight(1, HPS.LinePattern.SizeUnits.ScaleFactor);
            ArrowHead.SetSize(glyphSizeLeader, HPS.LinePattern.SizeUnits.ScaleFactor);
            ArrowHead.SetInsetBehavior(HPS.LinePattern.InsetBehavior.Trim);

            LinePatternParallelKit LeaderParallel = new LinePatternParallelKit();
            LeaderParallel.SetBody(new LinePatternElement[] { new SolidLinePatternElement() });
            LeaderParallel.SetStartCap(ArrowHead);

            LinePatternKit LeaderKit = new LinePatternKit();
            LeaderKit.SetParallels(new LinePatternParallelKit[] { LeaderParallel });
            portfolioKey.DefineLinePattern(Name, LeaderKit);
        }

        /// <summary>
        /// Same body and arrow as the leader pattern, but with an arrow head at both ends.
        /// </summary>
        private void DefineDistanceLinePattern(string Name, Color? ArrowColor = null)
        {
            LinePatternParallelKit DistanceParallel = new LinePatternParallelKit();
            DistanceParallel.SetBody(new LinePatternElement[] { new SolidLinePatternElement() });

            GlyphLinePatternElement StartArrowHead = new GlyphLinePatternElement();
            StartArrowHead.SetSource(ArrowColor.HasValue ? GlyphUtilities.GetSimpleColoredArrowHead(portfolioKey, ArrowColor.Value) : GlyphUtilities.GetName(Glyph.SimpleArrowHead));
            StartArrowHead.SetInsetBehavior(HPS.LinePattern.InsetBehavior.Trim);
            StartArrowHead.SetWeight(1, HPS.LinePattern.SizeUnits.ScaleFactor);
            StartArrowHead.SetSize(glyphSizeLeader, HPS.LinePattern.SizeUnits.ScaleFactor);
            DistanceParallel.SetStartCap(StartArrowHead);

            // The end cap starts as a copy of the start cap, keeping its source, size, weight and
            // inset, and is then mirrored so it points the other way.
            GlyphLinePatternElement EndArrowHead = new GlyphLinePatternElement(StartArrowHead);
            EndArrowHead.SetMirror(true);
            DistanceParallel.SetEndCap(EndArrowHead);

            LinePatternKit DistanceKit = new LinePatternKit();
            DistanceKit.SetParallels(new LinePatternParallelKit[] { DistanceParallel });
            portfolioKey.DefineLinePattern(Name, DistanceKit);
        }

        /// <summary>
        /// Defines the material palettes used by the triad and the navigation cube
        /// </summary>
        private void DefineMaterials()
        {
            // Diffuse-only materials from fixed ColorUtilities colours.
            MaterialKit NavCubeGray = new MaterialKit().SetDiffuse(ColorUtilities.RGBA.NavCubeGray);
            MaterialKit NavCubeBlack = new MaterialKit().SetDiffuse(ColorUtilities.RGBA.NavCubeBlack);
            MaterialKit NavCubeHighlight = new MaterialKit().SetDiffuse(ColorUtilities.RGBA.NavCubeHighlightBlue);
            MaterialKit TriadRed = new MaterialKit().SetDiffuse(ColorUtilities.RGBA.AxisTriadRed);
            MaterialKit TriadGreen = new MaterialKit().SetDiffuse(ColorUtilities.RGBA.AxisTriadGreen);
            MaterialKit TriadBlue = new MaterialKit().SetDiffuse(ColorUtilities.RGBA.AxisTriadBlue);

            // Palette entries are addressed by index, so TriadMaterial maps indices 0, 1 and 2 to
            // red, green and blue.
            MaterialKit[] TriadMaterials = new MaterialKit[] { TriadRed, TriadGreen, TriadBlue };
            portfolioKey.DefineMaterialPalette("TriadMaterial", TriadMaterials);

            // NavigationCubeMaterial has nine entries: indices 0 to 5 are gray, 6 is the highlight
            // blue, and 7 and 8 are black.
            MaterialKit[] NavigationCubeMaterials = new MaterialKit[] { NavCubeGray, NavCubeGray, NavCubeGray, NavCubeGray, NavCubeGray, NavCubeGray, NavCubeHighlight, NavCubeBlack, NavCubeBlack };
            portfolioKey.DefineMaterialPalette("NavigationCubeMaterial", NavigationCubeMaterials);
        }

        /// <summary>
        /// Creates the rendering, highlight and visibility segments and defines the named styles
        /// </summary>
        private void DefineSegments(System.Windows.Media.Color edgeColor)
        {
            // Wireframe segment: faces and interior edges off; lines, perimeter edges and interior
            // silhouette edges on. Line weight is PolylineThickness in pixels.
            renderingSegmentKey = Database.CreateRootSegment();
            renderingSegmentKey.GetMaterialMappingControl().UnsetFaceMaterial();
            renderingSegmentKey.GetVisibilityControl().SetFaces(false).SetLines(true).SetEdges(false).SetPerimeterEdges(true).SetInteriorSilhouetteEdges(true);
            renderingSegmentKey.GetLineAttributeControl().SetWeight(Viewer3DSettings.Default.PolylineThickness, Line.SizeUnits.Pixels);
            renderingSegmentKey.GetSelectabilityControl().SetGeometry(Selectability.Value.On);
            renderingSegmentKey.GetColorInterpolationControl().SetEdgeColor(false);

            // Hidden line segment: faces drawn in the edgeColor argument with lights off. Locking
            // face material and light visibility keeps segments beneath from overriding them.
            hiddenLineSegmentKey = Database.CreateRootSegment();
            hiddenLineSegmentKey.GetMaterialMappingControl().UnsetFaceMaterial();
            hiddenLineSegmentKey.GetVisibilityControl().SetFaces(true).SetLines(true).SetEdges(false).SetInteriorSilhouetteEdges(true);
            hiddenLineSegmentKey.GetMaterialMappingControl().SetFaceColor(ColorUtilities.RGBAColorFromColor(edgeColor));
            hiddenLineSegmentKey.GetVisibilityControl().SetLights(false);
            hiddenLineSegmentKey.GetAttributeLockControl().SetLock(AttributeLock.Type.MaterialFace).SetLock(AttributeLock.Type.VisibilityLights);
            // Adding HiddenLine makes alphaConditionEx and holdHighlightConditionEx false for
            // geometry under this segment.
            hiddenLineSegmentKey.GetConditionControl().AddCondition(hiddenLine_);

            edgeSegmentKey = Database.CreateRootSegment();
            edgeSegmentKey.GetMaterialMappingControl().UnsetFaceMaterial();
            edgeSegmentKey.GetVisibilityControl().SetFaces(false).SetLines(false).SetEdges(true).SetPerimeterEdges(false).SetInteriorSilhouetteEdges(false);
            // ForcedOn keeps faces selectable even though this segment hides them.
            edgeSegmentKey.GetSelectabilityControl().SetFaces(Selectability.Value.ForcedOn);
            edgeSegmentKey.GetColorInterpolationControl().SetEdgeColor(true);

            vertexRenderingSegmentKey = Database.CreateRootSegment();
            vertexRenderingSegmentKey.GetMaterialMappingControl().UnsetFaceMaterial();
            vertexRenderingSegmentKey.GetMaterialMappingControl().SetFaceTexture(string.Empty, HPS.Material.Texture.Channel.Environment);
            vertexRenderingSegmentKey.GetVisibilityControl().SetFaces(true).SetLines(false).SetEdges(false).SetPerimeterEdges(false).SetInteriorSilhouetteEdges(false);
            // The flat, smooth and line segments share the same face setup and differ in
            // interpolation and line visibility.
            vertexRenderingSegmentKey.GetLightingAttributeControl().SetInterpolationAlgorithm(Lighting.InterpolationAlgorithm.Flat);

            smoothWithEdgesRenderingSegmentKey = Database.CreateRootSegment();
            smoothWithEdgesRenderingSegmentKey.GetMaterialMappingControl().UnsetFaceMaterial();
            smoothWithEdgesRenderingSegmentKey.GetMaterialMappingControl().SetFaceTexture(string.Empty, HPS.Material.Texture.Channel.Environment);
            smoothWithEdgesRenderingSegmentKey.GetVisibilityControl().SetFaces(true).SetLines(false).SetEdges(false).SetPerimeterEdges(false).SetInteriorSilhouetteEdges(false);
            smoothWithEdgesRenderingSegmentKey.GetLightingAttributeControl().SetInterpolationAlgorithm(Lighting.InterpolationAlgorithm.Gouraud);

            lineRenderingSegmentKey = Database.CreateRootSegment();
            lineRenderingSegmentKey.GetMaterialMappingControl().UnsetFaceMaterial();
            lineRenderingSegmentKey.GetMaterialMappingControl().SetFaceTexture(string.Empty, HPS.Material.Texture.Channel.Environment);
            lineRenderingSegmentKey.GetVisibilityControl().SetFaces(true).SetLines(true).SetEdges(false).SetPerimeterEdges(false).SetInteriorSilhouetteEdges(false);
            lineRenderingSegmentKey.GetLightingAttributeControl().SetInterpolationAlgorithm(Lighting.InterpolationAlgorithm.Gouraud);
            // Adding SmoothWithEdges makes alphaConditionEx false for geometry under this segment.
            lineRenderingSegmentKey.GetConditionControl().AddCondition(loadWithEdges_);

            metallicImageSegmentKey = Database.CreateRootSegment();
            metallicImageSegmentKey.GetMaterialMappingControl().UnsetFaceMaterial();
            metallicImageSegmentKey.GetVisibilityControl().SetFaces(true).SetLines(false).SetEdges(false).SetPerimeterEdges(false).SetInteriorSilhouetteEdges(false);
            // The three image segments differ only in the texture they name, and each name comes
            // from GetTextureName.
            metallicImageSegmentKey.GetMaterialMappingControl().SetFaceTexture(GetTextureName(TextureDefinition.Metallic), HPS.Material.Texture.Channel.Environment);

            reflectiveImageSegmentKey = Database.CreateRootSegment();
            reflectiveImageSegmentKey.GetMaterialMappingControl().UnsetFaceMaterial();
            reflectiveImageSegmentKey.GetVisibilityControl().SetFaces(true).SetLines(false).SetEdges(false).SetPerimeterEdges(false).SetInteriorSilhouetteEdges(false);
            reflectiveImageSegmentKey.GetMaterialMappingControl().SetFaceTexture(GetTextureName(TextureDefinition.Reflective), HPS.Material.Texture.Channel.Environment);

            surfaceAnalysisImageSegmentKey = Database.CreateRootSegment();
            surfaceAnalysisImageSegmentKey.GetMaterialMappingControl().UnsetFaceMaterial();
            surfaceAnalysisImageSegmentKey.GetVisibilityControl().SetFaces(true).SetLines(false).SetEdges(false).SetPerimeterEdges(false).SetInteriorSilhouetteEdges(false);
            surfaceAnalysisImageSegmentKey.GetMaterialMappingControl().SetFaceTexture(GetTextureName(TextureDefinition.SurfaceAnalysis), HPS.Material.Texture.Channel.Environment);

            // Reads the edge colour from settings, whereas hiddenLineSegmentKey uses the
            // constructor argument.
            RGBAColor DefaultEdgeColor = ColorUtilities.RGBAColorFromColor(Viewer3DSettings.Default.EdgeColor);
            edgeColorSegmentKey = Database.CreateRootSegment();
            edgeColorSegmentKey.GetMaterialMappingControl().SetLineColor(DefaultEdgeColor).SetEdgeColor(DefaultEdgeColor);
            // The locks keep model segments from overriding line and edge colour beneath this
            // segment.
            edgeColorSegmentKey.GetAttributeLockControl().SetLock(AttributeLock.Type.MaterialLine).SetLock(AttributeLock.Type.MaterialEdge);

            RGBAColor ProfileEdgeColor = ColorUtilities.RGBAColorFromColor(Viewer3DSettings.Default.ProfileEdgeColor);
            cutEdgeColorSegmentKey = Database.CreateRootSegment();
            cutEdgeColorSegmentKey.GetMaterialMappingControl().SetCutEdgeColor(ProfileEdgeColor);

            transparentMeshSegmentKey = Database.CreateRootSegment();
            // Turns selection off for everything under this segment.
            transparentMeshSegmentKey.GetSelectabilityControl().SetEverything(Selectability.Value.Off);

            // Highlight colour at alpha 0.8; SetColor applies 0.8 again when it changes this
            // colour.
            RGBAColor HighlightColor = ColorUtilities.RGBAColorFromColor(Viewer3DSettings.Default.HighlightColorOption, 0.8f);
            highlightSegmentKey = Database.CreateRootSegment();
            highlightSegmentKey.GetMaterialMappingControl().SetFaceTexture(string.Empty, HPS.Material.Texture.Channel.Environment);
            highlightSegmentKey.GetMaterialMappingControl().SetFaceColor(HighlightColor).SetEdgeColor(HighlightColor).SetLineColor(HighlightColor).SetTextColor(HighlightColor).SetVertexColor(HighlightColor);
            highlightSegmentKey.GetVisibilityControl().SetPerimeterEdges(false).SetInteriorSilhouetteEdges(false);
            highlightSegmentKey.GetHiddenLineAttributeControl().SetRenderFaces(true);
            highlightSegmentKey.GetLightingAttributeControl().SetInterpolationAlgorithm(Lighting.InterpolationAlgorithm.Gouraud);
            // Locking all material keeps model colours from showing through beneath a highlight.
            highlightSegmentKey.GetAttributeLockControl().SetLock(AttributeLock.Type.Material);
            highlightSegmentKey.GetDrawingAttributeControl().SetOverlay(Drawing.Overlay.Default);
            // The Highlight condition makes every NOT expression that tests Highlight false
            // beneath this segment.
            highlightSegmentKey.SetCondition(highlightConditionExpr);

            SegmentKey CommonHighlightStyle = Database.CreateRootSegment();
            // The style pushes the highlight segment only while visibilityConditionEx holds, so
            // geometry under the Invisible condition gets no highlight.
            CommonHighlightStyle.GetStyleControl().PushSegment(highlightSegmentKey, visibilityConditionEx);
            portfolioKey.DefineNamedStyle(GetStyleName(Style.CommonHighlight), CommonHighlightStyle);

            // Same as the common highlight except that edges are off and lines are explicitly on.
            commonPMIHighlightSegmentKey = Database.CreateRootSegment();
            commonPMIHighlightSegmentKey.GetMaterialMappingControl().SetFaceTexture(string.Empty, HPS.Material.Texture.Channel.Environment);
            commonPMIHighlightSegmentKey.GetMaterialMappingControl().SetFaceColor(HighlightColor).SetEdgeColor(HighlightColor).SetLineColor(HighlightColor).SetTextColor(HighlightColor).SetVertexColor(HighlightColor);
            commonPMIHighlightSegmentKey.GetVisibilityControl().SetEdges(false).SetLines(true).SetPerimeterEdges(false).SetInteriorSilhouetteEdges(false);
            commonPMIHighlightSegmentKey.GetHiddenLineAttributeControl().SetRenderFaces(true);
            commonPMIHighlightSegmentKey.GetLightingAttributeControl().SetInterpolationAlgorithm(Lighting.InterpolationAlgorithm.Gouraud);
            commonPMIHighlightSegmentKey.GetAttributeLockControl().SetLock(AttributeLock.Type.Material);
            commonPMIHighlightSegmentKey.GetDrawingAttributeControl().SetOverlay(Drawing.Overlay.Default);
            commonPMIHighlightSegmentKey.SetCondition(highlightConditionExpr);

            // Created here with no attributes; its named style pushes it under the same visibility
            // condition as the common highlight.
            cursorCrossHighlightSegmentKey_ = Database.CreateRootSegment();
            SegmentKey CursorCrossHighlightStyle = Database.CreateRootSegment();
            CursorCrossHighlightStyle.GetStyleControl().PushSegment(cursorCrossHighlightSegmentKey_, visibilityConditionEx);
            portfolioKey.DefineNamedStyle(GetStyleName(Style.CursorCrossHighlight), CursorCrossHighlightStyle);

            SegmentKey CommonPMIHighlightStyle = Database.CreateRootSegment();
            // Pushed with no condition, unlike the common and cursor cross highlight styles.
            CommonPMIHighlightStyle.GetStyleControl().PushSegment(commonPMIHighlightSegmentKey);
            portfolioKey.DefineNamedStyle(GetStyleName(Style.CommonPMIHighlight), CommonPMIHighlightStyle);

            // The 2D highlight colour comes from Viewer2DSettings at alpha 0.8; vertex colour is
            // not set, unlike the 3D highlights.
            RGBAColor Highlight2DColor = ColorUtilities.RGBAColorFromColor(Viewer2DSettings.Default.HighlightColorOption, 0.8f);
            SegmentKey Common2DHighlightStyle = Database.CreateRootSegment();
            Common2DHighlightStyle.GetMaterialMappingControl().SetFaceTexture(string.Empty, HPS.Material.Texture.Channel.Environment);
            Common2DHighlightStyle.GetMaterialMappingControl().SetFaceColor(Highlight2DColor).SetEdgeColor(Highlight2DColor).SetLineColor(Highlight2DColor).SetTextColor(Highlight2DColor);
            // Depth range 0.1 to 0.2 places this behind the related highlight, which uses 0 to
            // 0.1.
            Common2DHighlightStyle.GetDrawingAttributeControl().SetDepthRange(0.1f, 0.2f);
            Common2DHighlightStyle.GetHiddenLineAttributeControl().SetRenderFaces(true);
            Common2DHighlightStyle.GetLightingAttributeControl().SetInterpolationAlgorithm(Lighting.InterpolationAlgorithm.Gouraud);
            portfolioKey.DefineNamedStyle(GetStyleName(Style.Common2DHighlight), Common2DHighlightStyle);

            // DashedLine is defined here so the cutaway segment below can name it.
            LinePatternKit DashedKit = LinePatternKit.GetDefault(HPS.LinePattern.Default.Dashed);
            portfolioKey.DefineLinePattern(GetLinePatternName(LinePatternDefinition.Dashed), DashedKit);

            // Red 1, green 0.5, blue 0, alpha 1. The cutaway lines and the related highlight share
            // this colour.
            RGBAColor RelatedColor = new RGBAColor(1, 0.5f, 0, 1);
            cutAwayVisibilitySegmentKey_ = Database.CreateRootSegment();
            cutAwayVisibilitySegmentKey_.GetLineAttributeControl().SetPattern(GetLinePatternName(LinePatternDefinition.Dashed)).SetWeight(1);
            cutAwayVisibilitySegmentKey_.GetVisibilityControl().SetLines(true);
            cutAwayVisibilitySegmentKey_.GetMaterialMappingControl().SetLineColor(RelatedColor);
            cutAwayVisibilitySegmentKey_.GetSelectabilityControl().SetEverything(Selectability.Value.On);
            // Locking line material makes this dashed-line colour win over colours set beneath.
            cutAwayVisibilitySegmentKey_.GetAttributeLockControl().SetLock(AttributeLock.Type.MaterialLine);

            relatedHighlightSegmentKey = Database.CreateRootSegment();
            relatedHighlightSegmentKey.GetMaterialMappingControl().SetFaceColor(RelatedColor).SetEdgeColor(RelatedColor).SetLineColor(RelatedColor).SetTextColor(RelatedColor);
            // Depth range 0 to 0.1 is the nearest slice used in this method.
            relatedHighlightSegmentKey.GetDrawingAttributeControl().SetDepthRange(0, 0.1f);
            relatedHighlightSegmentKey.GetAttributeLockControl().SetLock(AttributeLock.Type.Material);
            relatedHighlightSegmentKey.GetConditionControl().SetCondition(highlightConditionExpr);

            highlightedEdgeSegmentKey_ = Database.CreateRootSegment();
            highlightedEdgeSegmentKey_.GetLineAttributeControl().SetWeight(2);

            // The Invisible named style only turns visibility off. Unlike
            // invisibleStyleSegmentKey, it leaves selection, locks and conditions untouched.
            SegmentKey InvisibleStyle = Database.CreateRootSegment();
            InvisibleStyle.GetVisibilityControl().SetEverything(false);
            portfolioKey.DefineNamedStyle(GetStyleName(Style.Invisible), InvisibleStyle);

            invisibleStyleSegmentKey = Database.CreateRootSegment();
            invisibleStyleSegmentKey.GetVisibilityControl().SetEverything(false);
            invisibleStyleSegmentKey.GetAttributeLockControl().SetLock(AttributeLock.Type.VisibilityCuttingSections);
            invisibleStyleSegmentKey.GetSelectabilityControl().SetEverything(Selectability.Value.Off);
            invisibleStyleSegmentKey.GetConditionControl().AddCondition(visibilityConditionExpr);

            invisibilitySegmentKey_ = Database.CreateRootSegment();
            invisibilitySegmentKey_.GetVisibilityControl().SetEverything(false);
            invisibilitySegmentKey_.GetAttributeLockControl().SetLock(AttributeLock.Type.VisibilityCuttingSections);
            invisibilitySegmentKey_.GetSelectabilityControl().SetEverything(Selectability.Value.Off);
            invisibilitySegmentKey_.GetConditionControl().AddCondition(visibilityConditionExpr);

            sectionCutVisibilitySegmentKey_ = Database.CreateRootSegment();
            // Shows only cutting sections; the one setting that controls cut edges and faces is
            // read once, at construction.
            sectionCutVisibilitySegmentKey_.GetVisibilityControl().SetEverything(false).SetCuttingSections(true)
                .SetCutEdges(Viewer3DSettings.Default.ProfileEdgesAndFacesOnSectionCutEnabled)
                .SetCutFaces(Viewer3DSettings.Default.ProfileEdgesAndFacesOnSectionCutEnabled);
            sectionCutVisibilitySegmentKey_.GetSelectabilityControl().SetEverything(Selectability.Value.Off);
            // Also adds Invisible, so expressions testing it are false beneath this segment.
            sectionCutVisibilitySegmentKey_.GetConditionControl().AddCondition(visibilityConditionExpr);

            SegmentKey HighlightedEdgeStyle = Database.CreateRootSegment();
            RGBAColor HighlightedEdgeColor = ColorUtilities.RGBAColorFromColor(Viewer3DSettings.Default.HighlightedEdgeColor);
            HighlightedEdgeStyle.GetMaterialMappingControl().SetEdgeColor(HighlightedEdgeColor).SetLineColor(HighlightedEdgeColor);
            HighlightedEdgeStyle.GetLineAttributeControl().SetWeight(2);
            // Near and far both at 2e-05 squeeze the highlighted edges into one thin depth slice.
            HighlightedEdgeStyle.GetDrawingAttributeControl().SetDepthRange(2e-05f, 2e-05f);
            portfolioKey.DefineNamedStyle(GetStyleName(Style.HighlightedEdge), HighlightedEdgeStyle);

            SegmentKey SelectedEdgeStyle = Database.CreateRootSegment();
            RGBAColor SelectedEdgeColor = ColorUtilities.RGBAColorFromColor(Viewer3DSettings.Default.SelectedEdgeColor);
            SelectedEdgeStyle.GetMaterialMappingControl().SetEdgeColor(SelectedEdgeColor).SetLineColor(SelectedEdgeColor);
            SelectedEdgeStyle.GetLineAttributeControl().SetWeight(2);
            // Unlike the highlighted edge style, this also sets edge weight, not only line weight.
            SelectedEdgeStyle.GetEdgeAttributeControl().SetWeight(2);
            SelectedEdgeStyle.GetDrawingAttributeControl().SetDepthRange(2e-05f, 2e-05f);
            portfolioKey.DefineNamedStyle(GetStyleName(Style.SelectedEdge), SelectedEdgeStyle);

            // Segment counterpart of the selected edge style: it sets only line colour and locks
            // it so model colours cannot override it.
            selectedEdgeSegmentKey_ = Database.CreateRootSegment();
            selectedEdgeSegmentKey_.GetMaterialMappingControl().SetLineColor(SelectedEdgeColor);
            selectedEdgeSegmentKey_.GetDrawingAttributeControl().SetDepthRange(2e-05f, 2e-05f);
            selectedEdgeSegmentKey_.GetAttributeLockControl().SetLock(AttributeLock.Type.MaterialLine);

            // Custom glyphs go into the portfolio before the leader and distance patterns, which
            // name arrow head glyphs.
            GlyphUtilities.DefineCustomGlyphs(portfolioKey);
            DefineLeaderLinePattern(GetLinePatternName(LinePatternDefinition.Leader));
            DefineDistanceLinePattern(GetLinePatternName(LinePatternDefinition.Distance));

            SegmentKey PointsetStyle = Database.CreateRootSegment();
            // Enum.Parse throws ArgumentException when the PointGlyph setting matches no member
            // name or number.
            PointGlyphOptionModel.Glyph PointGlyph = (PointGlyphOptionModel.Glyph)Enum.Parse(typeof(PointGlyphOptionModel.Glyph), Viewer3DSettings.Default.PointGlyph);
            // Marker symbol and pixel size come from settings; ModifyNamedStyleSize later changes
            // only this style's vertex colour.
            PointsetStyle.GetMarkerAttributeControl().SetSymbol(GlyphUtilities.GetPointGlyphName(PointGlyph)).SetSize(Viewer3DSettings.Default.PointSize, Marker.SizeUnits.Pixels);
            PointsetStyle.GetMaterialMappingControl().SetVertexColor(ColorUtilities.RGBAColorFromColor(Viewer3DSettings.Default.PointColor));
            PointsetStyle.GetVisibilityControl().SetVertices(true);
            portfolioKey.DefineNamedStyle(GetStyleName(Style.Pointset), PointsetStyle);

            selectablePointSegmentKey_ = Database.CreateRootSegment();
            RGBAColor SelectablePointColor = ColorUtilities.RGBAColorFromColor(Viewer3DSettings.Default.SelectablePointColor);
            selectablePointSegmentKey_.GetMaterialMappingControl().SetMarkerColor(SelectablePointColor).SetVertexColor(SelectablePointColor);
            // Marker and vertex colour are locked; SetPointsetColor rewrites both on this segment.
            selectablePointSegmentKey_.GetAttributeLockControl().SetLock(AttributeLock.Type.MaterialMarker).SetLock(AttributeLock.Type.MaterialVertex);

            SegmentKey SectionCutGeometryStyle = Database.CreateRootSegment();
            SectionCutGeometryStyle.GetVisibilityControl().SetFaces(false).SetLines(true).SetCuttingSections(false);
            SectionCutGeometryStyle.GetMaterialMappingControl().SetEdgeColor(ProfileEdgeColor).SetLineColor(ProfileEdgeColor).SetVertexColor(ColorUtilities.RGBAColorFromColor(Viewer3DSettings.Default.SelectablePointColor));
            // Uses the same glyph as the Pointset style but at a fixed 3 pixel size.
            SectionCutGeometryStyle.GetMarkerAttributeControl().SetSymbol(GlyphUtilities.GetPointGlyphName(PointGlyph)).SetSize(3, Marker.SizeUnits.Pixels);
            portfolioKey.DefineNamedStyle(GetStyleName(Style.SectionCutGeometry), SectionCutGeometryStyle);
        }

        /// <summary>
        /// Initialize the HOOPS Portfolio with union set of attributes and default settings
        /// </summary>
        private void InitializePortfolio(System.Windows.Media.Color edgeColor)
        {
            // The portfolio is created first because every Define call below writes into it.
            portfolioKey = Database.CreatePortfolio();
            DefineTextureWithPreset(TextureDefinition.Metallic.ToString(), true);
            DefineTextureWithPreset(TextureDefinition.Reflective.ToString(), true);
            DefineTextureWithPreset(TextureDefinition.SurfaceAnalysis.ToString(), true);
            // Triad is defined without modulation; the three render-mode textures modulate.
            DefineTextureWithPreset(TextureDefinition.Triad.ToString(), false);
            DefineMaterials();
            // Segments come last because they name the textures defined above and read
            // visibilityConditionEx.
            DefineSegments(edgeColor);
        }

        public static string GetStyleName(Style style)
        {
            // Uses the enum's text plus Style, e.g. Style.Pointset gives PointsetStyle.
            return style + StyleSuffix;
        }

        public static string GetLinePatternName(LinePatternDefinition linePatternDefinition)
        {
            // Uses the enum's text plus Line, e.g. LinePatternDefinition.Distance gives
            // DistanceLine.
            return linePatternDefinition + LinePatternSuffix;
        }

        public static string GetTextureName(TextureDefinition value)
        {
            return value + "Texture";
        }

        /// <summary>
        /// Initialize the Portfolio
        /// </summary>
        /// <param name="errorMessageKey"></param>
        /// <returns></returns>
        public static bool InitializePortfolioLibrary(out string errorMessageKey)
        {
            // The Datakit folder sits under the application base directory and is created if it is
            // missing.
            string Path = AppDomain.CurrentDomain.BaseDirectory + "Datakit/";
            if (!ZlpIOHelper.DirectoryExists(Path))
            {
                ZlpIOHelper.CreateDirectory(Path);
            }

            // Initalize the Datakit
            Datakit.Result DatakitResult = SpinFire.Visualize.Core.Datakit.Initialize(Path);
            // ALREADY_INITIALIZED counts as success, so a second call also returns true with an
            // empty key. Any other result returns the Datakit error message key.
            if (((DatakitResult == Datakit.Result.SUCCESS) || (DatakitResult == Datakit.Result.ALREADY_INITIALIZED)))
            {
                errorMessageKey = string.Empty;
                return true;
            }

            errorMessageKey = @"InitializeDatakitLibraryErrorMessage";
            return false;
        }

        /// <summary>
        /// Only destroys the stream cache; an instance's portfolio is released by Destroy.
        /// </summary>
        public static void DestoryPortfolio()
        {
            StreamCache.Destroy();
        }

        /// <summary>
        /// Initialize the exchange library.
        /// </summary>
        /// <param name="errorMessageKey"></param>
        /// <param name="isInDRTRExportMode"></param>
        /// <param name="overrideExchangeDirectory"></param>
        /// <returns></returns>
        public static bool InitializeExchangeLibrary(out string errorMessageKey, bool isInDRTRExportMode = false, string overrideExchangeDirectory = null)
        {
            // Terminate the library.
            Exchange.Terminate();

            // In DRTR export mode the library stays terminated and the conditional expressions are
            // not built, yet the method still reports success with an empty key.
            if (isInDRTRExportMode)
            {
                errorMessageKey = string.Empty;
                return true;
            }
            
            // Set the exchange library directory.
            string ExchangeDirectory = overrideExchangeDirectory ?? ZlpPathHelper.Combine(AppDomain.CurrentDomain.BaseDirectory, @"ExchangePublish\");
            // Unless an override is given, the library folder is ExchangePublish under the base
            // directory, and the resource folder is resource inside whichever folder was chosen.
            Exchange.SetExchangeLibraryDirectory(ExchangeDirectory);

            // Set the resource resource directory.
            string ResourceDirectory = ZlpPathHelper.Combine(ExchangeDirectory, @"resource");
            Exchange.SetPublishResourceDirectory(ResourceDirectory);

            // Set the default windows directory for FONT glyphs
            string WindowsFonts = Environment.GetFolderPath(Environment.SpecialFolder.Fonts);
            // The bundled font folder is always resolved under the base directory, even when an
            // override directory is given. It is listed after the system fonts folder.
            string DefaultFontGlyphDirectory = ZlpPathHelper.Combine(AppDomain.CurrentDomain.BaseDirectory, @"ExchangePublish\resource\Font\");
            Exchange.SetFontDirectories(new string[] { WindowsFonts, DefaultFontGlyphDirectory });

            // Initialize the library.
            Exchange.Result ExchangeResult = Exchange.Initialize(ExchangeDirectory);
            // Each successful call, including ALREADY_INITIALIZED, rebuilds the static conditional
            // expressions. A failure leaves them as they were and returns the Exchange error
            // message key.
            if (((ExchangeResult == Exchange.Result.SUCCESS) || (ExchangeResult == Exchange.Result.ALREADY_INITIALIZED)))
            {
                DefineConditionalExpressions();
                errorMessageKey = string.Empty;
                return true;
            }

            errorMessageKey = @"LoadExchangeLibraryErrorMessage";
            return false;
        }

        public static void TerminateLibraries()
        {
            // Shuts down Exchange, then Datakit, then the section geometry and mesh compute
            // modules.
            Exchange.Terminate();
            Datakit.Terminate();
            ComputeSectionGeometry.Terminate();
            ComputeMesh.Terminate();
        }

        /// <summary>
        /// Retrieves an existing line style or generates a new one based on the input
        /// glyphs and custom width
        /// </summary>
        /// <param name="StartAppendix"></param>
        /// <param name="EndAppendix"></param>
        /// <param name="Width"></param>
        /// <param name="Name">string to return that will look up the defined Line Pattern</param>
        /// <returns>
        /// True if the intput glyphs and width do not represent the default line pattern
        /// </returns>
        public bool GetExistingOrDefineNewCapLinePattern(Glyph? StartAppendix, Glyph? EndAppendix, float Width, LinePattern LineStyle, out string Name)
        {
            // A solid line without caps needs no custom pattern, so Name is null and the caller
            // gets false.
            if ((!StartAppendix.HasValue) && (!EndAppendix.HasValue) && (LineStyle == LinePattern.SolidLine))
            {
                Name = null;
                return false;
            }

            MarkerDefinition MarkerDef = new MarkerDefinition(StartAppendix, EndAppendix, LineStyle, Width);
            // When an equal MarkerDefinition is found, the stored name is returned and nothing is
            // defined.
            if (cachedCapLinePatterns.TryGetValue(MarkerDef, out Name))
            {
                return true;
            }

            LinePatternKit LineKit = GetLinePatternKit(LineStyle);

            // Draw line and caps
            LinePatternParallelKit[] Parallels;
            // The default kit's first parallel carries the body pattern. Caps sized from Width, in
            // window-relative units, are added to it.
            LineKit.ShowParallels(out Parallels);
            LinePatternParallelKit LineBodyAndCaps = Parallels[0];
            LinePatternParallelKit BodyOverride = new LinePatternParallelKit();
            // The second parallel draws no body, only caps sized in scale-factor units from
            // glyphSizeDistance, e.g. 9 for a solid triangle and 6 for an arrow head.
            BodyOverride.SetBody(new BlankLinePatternElement());

            if (StartAppendix.HasValue)
            {
                LineBodyAndCaps.SetStartCap(GetGlyphPattern(StartAppendix.Value, GetSize(StartAppendix.Value, Width), HPS.LinePattern.SizeUnits.WindowRelative));
                BodyOverride.SetStartCap(GetGlyphPattern(StartAppendix.Value, GetSize(StartAppendix.Value, glyphSizeDistance), HPS.LinePattern.SizeUnits.ScaleFactor));
            }

            if (EndAppendix.HasValue)
            {
                LineBodyAndCaps.SetEndCap(GetGlyphPattern(EndAppendix.Value, GetSize(EndAppendix.Value, Width), HPS.LinePattern.SizeUnits.WindowRelative));
                BodyOverride.SetEndCap(GetGlyphPattern(EndAppendix.Value, GetSize(EndAppendix.Value, glyphSizeDistance), HPS.LinePattern.SizeUnits.ScaleFactor));
            }

            // The final pattern has two parallels: the patterned line with window-relative caps,
            // and the blank body with scale-factor caps.
            LineKit.SetParallels(new LinePatternParallelKit[] { LineBodyAndCaps, BodyOverride });

            // A null appendix adds nothing after its "Start" or "End" marker. For example, an
            // arrow head at the end only, a dashed line and width 2 gives "CapsLine" + "Start" +
            // "End" + "SimpleArrowHead" + "Dashed" + "2".
            Name = LinePatternDefinition.Caps.ToString() + LinePatternSuffix + "Start" + StartAppendix + "End" + EndAppendix + LineStyle + Width;
            // Width is formatted with float.ToString, so the name's text follows the current
            // culture.
            portfolioKey.DefineLinePattern(Name, LineKit);

            return true;
        }

        public string GetLeaderLineStyle(Color LeaderColor)
        {
            // The pattern is defined once per colour; later calls with the same Color return the
            // stored name.
            if (cachedLeaderLinePatterns.ContainsKey(LeaderColor))
            {
                return cachedLeaderLinePatterns[LeaderColor];
            }

            // A WPF Color prints as #AARRGGBB, so Colors.Red gives LeaderLine#FFFF0000.
            string Name = LinePatternDefinition.Leader.ToString() + LinePatternSuffix + LeaderColor;
            DefineLeaderLinePattern(Name, LeaderColor);
            cachedLeaderLinePatterns.Add(LeaderColor, Name);
            return Name;
        }

        public string GetDistanceLineStyle(Color DistanceColor)
        {
            // Same caching as GetLeaderLineStyle, but in its own dictionary, so the same colour
            // yields different leader and distance patterns.
            if (cachedDistanceLinePatterns.ContainsKey(DistanceColor))
            {
                return cachedDistanceLinePatterns[DistanceColor];
            }

            // e.g. Colors.Red gives DistanceLine#FFFF0000.
            string Name = LinePatternDefinition.Distance.ToString() + LinePatternSuffix + DistanceColor;
            DefineDistanceLinePattern(Name, DistanceColor);
            cachedDistanceLinePatterns.Add(DistanceColor, Name);
            return Name;
        }

        public void SetColor(Style StyleName, Color PropColor)
        {
            // Alpha starts at 1, and only the two highlight cases lower it to 0.8. Style values
            // without a case change nothing.
            RGBAColor BaseColor = ColorUtilities.RGBAColorFromColor(PropColor, 1.0f);
            switch (StyleName)
            {
                case Style.CommonHighlight:
                    BaseColor.alpha = 0.8f;
                    highlightSegmentKey.GetMaterialMappingControl()
                        .SetFaceColor(BaseColor)
                        .SetEdgeColor(BaseColor)
                        .SetLineColor(BaseColor)
                        .SetTextColor(BaseColor);
                    break;
                case Style.CommonPMIHighlight:
                    BaseColor.alpha = 0.8f;
                    commonPMIHighlightSegmentKey.GetMaterialMappingControl()
                        .SetFaceColor(BaseColor)
                        .SetEdgeColor(BaseColor)
                        .SetLineColor(BaseColor)
                        .SetTextColor(BaseColor);
                    break;
                // Replaces the hidden line face colour that the constructor's edgeColor argument
                // set.
                case Style.HiddenLines:
                    hiddenLineSegmentKey.GetMaterialMappingControl().SetFaceColor(BaseColor);
                    break;
                case Style.EdgeColor:
                    edgeColorSegmentKey.GetMaterialMappingControl().SetEdgeColor(BaseColor).SetLineColor(BaseColor);
                    break;
                // Only the cut edge colour changes; the SectionCutGeometry style keeps its own
                // colours.
                case Style.CutEdgeColor:
                    cutEdgeColorSegmentKey.GetMaterialMappingControl().SetCutEdgeColor(BaseColor);
                    break;
            }
        }

        public void SetPointsetColor(Color PropColor)
        {
            // Updates selectablePointSegmentKey_, not the Pointset named style.
            RGBAColor BaseColor = ColorUtilities.RGBAColorFromColor(PropColor);
            selectablePointSegmentKey_.GetMaterialMappingControl().SetMarkerColor(BaseColor).SetVertexColor(BaseColor);
        }

        /// <summary>
        /// Modifies an existing styles colors
        /// </summary>
        /// <param name="StyleName"></param>
        /// <param name="PropColor"></param>
        /// <param name="IsStyleCommonHighlight"></param>
        public void ModifyNamedStyleColor(Style StyleName, Color PropColor, bool IsStyleCommonHighlight = false)
        {
            // Built directly from the Color's ScR, ScG and ScB channels, with alpha 0.8 for a
            // common highlight and 1 otherwise.
            RGBAColor BaseColor;
            if (IsStyleCommonHighlight)
            {
                BaseColor = new RGBAColor(PropColor.ScR, PropColor.ScG, PropColor.ScB, 0.8f);
            }
            else
            {
                BaseColor = new RGBAColor(PropColor.ScR, PropColor.ScG, PropColor.ScB, 1.0f);
            }

            NamedStyleDefinition NamedDefinition;
            // Copies the named style's definition out, edits its source segment, then imports it
            // back so the portfolio holds the edited style.
            portfolioKey.ShowNamedStyleDefinition(GetStyleName(StyleName), out NamedDefinition);
            // Common2DHighlight gets face, edge, line and text colour; every other style gets only
            // edge and line colour.
            if (StyleName == Style.Common2DHighlight)
            {
                NamedDefinition.GetSource()
                    .GetMaterialMappingControl()
                    .SetFaceColor(BaseColor)
                    .SetEdgeColor(BaseColor)
                    .SetLineColor(BaseColor)
                    .SetTextColor(BaseColor);
            }
            else
            {
                NamedDefinition.GetSource().GetMaterialMappingControl().SetEdgeColor(BaseColor).SetLineColor(BaseColor);
            }

            portfolioKey.ImportNamedStyle(NamedDefinition);
        }

        /// <summary>
        /// Gives a named style's faces the colour as both diffuse and emitted colour, so faces drawn
        /// with it keep the colour under any lighting.
        /// </summary>
        public void ModifyNamedStyleEmission(Style StyleName, Color PropColor)
        {
            RGBAColor BaseColor = ColorUtilities.RGBAColorFromColor(PropColor);
            NamedStyleDefinition NamedDefinition;
            portfolioKey.ShowNamedStyleDefinition(GetStyleName(StyleName), out NamedDefinition);
            // Replaces the whole face material with one whose diffuse and emission are both
            // BaseColor.
            NamedDefinition.GetSource().GetMaterialMappingControl().SetFaceMaterial(new MaterialKit().SetDiffuseColor(BaseColor).SetEmission(BaseColor));
            portfolioKey.ImportNamedStyle(NamedDefinition);
        }

        /// <summary>
        /// Sets the named style's vertex colour to PropColor, using the same show, edit and import
        /// steps as ModifyNamedStyleColor.
        /// </summary>
        public void ModifyNamedStyleSize(Style StyleName, Color PropColor)
        {
            NamedStyleDefinition NamedDefinition;
            portfolioKey.ShowNamedStyleDefinition(GetStyleName(StyleName), out NamedDefinition);
            NamedDefinition.GetSource().GetMaterialMappingControl().SetVertexColor(ColorUtilities.RGBAColorFromColor(PropColor));
            portfolioKey.ImportNamedStyle(NamedDefinition);
        }

        public SegmentKey GetVisibilitySegmentKey(RenderMode renderMode)
        {
            // smoothWithEdgesRenderingSegmentKey is the fallback for any render mode not listed
            // below.
            SegmentKey RenderModeSegmentKey = smoothWithEdgesRenderingSegmentKey;
            switch (renderMode)
            {
                case RenderMode.Wireframe:
                    RenderModeSegmentKey = renderingSegmentKey;
                    break;
                case RenderMode.HiddenLines:
                    RenderModeSegmentKey = hiddenLineSegmentKey;
                    break;
                case RenderMode.TriangleMesh:
                    RenderModeSegmentKey = edgeSegmentKey;
                    break;
                case RenderMode.FlatShaded:
                    RenderModeSegmentKey = vertexRenderingSegmentKey;
                    break;
                case RenderMode.SmoothShaded:
                    RenderModeSegmentKey = smoothWithEdgesRenderingSegmentKey;
                    break;
                // SmoothWithEdges returns lineRenderingSegmentKey, the segment with faces plus
                // lines, while SmoothShaded returns the faces-only segment.
                case RenderMode.SmoothWithEdges:
                    RenderModeSegmentKey = lineRenderingSegmentKey;
                    break;
                case RenderMode.SurfaceAnalysis:
                    RenderModeSegmentKey = surfaceAnalysisImageSegmentKey;
                    break;
                case RenderMode.Metallic:
                    RenderModeSegmentKey = metallicImageSegmentKey;
                    break;
                case RenderMode.Reflective:
                    RenderModeSegmentKey = reflectiveImageSegmentKey;
                    break;
            }

            return RenderModeSegmentKey;
        }

        public void UndefineCustomPalette(string definitionName)
        {
            // Removes the palette by name from this manager's portfolio.
            portfolioKey.UndefineMaterialPalette(definitionName);
        }

        public void Destroy()
        {
            // Glyph resources tied to the portfolio are released before the portfolio key itself
            // is disposed.
            GlyphUtilities.DisposePortfolioResources(portfolioKey);
            portfolioKey.Dispose();
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="edgeColor"></param>
        public StyleManager(System.Windows.Media.Color edgeColor)
        {
            // InitializePortfolio reads visibilityConditionEx, so InitializeExchangeLibrary needs
            // to have succeeded before this runs.
            InitializePortfolio(edgeColor);

            // set the general selection options to return many related selection levels.
            SelectionOptionsKit SelectOptions = new SelectionOptionsKit();
            // Base kit: related and internal limits at int.MaxValue, nearby-in-depth sorting and
            // entity-level results. Every kit below starts as a copy of it.
            SelectOptions.SetRelatedLimit(2147483647 /*int.MaxValue*/).SetInternalLimit(2147483647).SetSorting(Selection.Sorting.NearbyInDepth).SetLevel(Selection.Level.Entity);

            // The include-invisible kit uses the analytic algorithm and the visible-only kit the
            // visual one; otherwise both equal the base kit.
            generalSelectionOptionsIncludeInvisible_ = new SelectionOptionsKit(SelectOptions);
            generalSelectionOptionsIncludeInvisible_.SetAlgorithm(Selection.Algorithm.Analytic);

            generalSelectionOptionsVisibleOnly_ = new SelectionOptionsKit(SelectOptions);
            generalSelectionOptionsVisibleOnly_.SetAlgorithm(Selection.Algorithm.Visual);

            smallObjectSelectionOptions_ = new SelectionOptionsKit(SelectOptions);
            smallObjectSelectionOptions_.SetAlgorithm(Selection.Algorithm.Visual);

            edgesSelectionOptions_ = new SelectionOptionsKit(SelectOptions);
            edgesSelectionOptions_.SetAlgorithm(Selection.Algorithm.Analytic);

            modelEntitiesSelectionOptions_ = new SelectionOptionsKit(SelectOptions);
            // Segment level makes hits report the containing segment instead of the entity.
            modelEntitiesSelectionOptions_.SetAlgorithm(Selection.Algorithm.Analytic).SetLevel(Selection.Level.Segment);

            perspFindingVertexSelectionOptions_ = new SelectionOptionsKit(SelectOptions);
            // Subentity level with proximity 0, for finding vertices.
            perspFindingVertexSelectionOptions_.SetAlgorithm(Selection.Algorithm.Analytic).SetLevel(Selection.Level.Subentity).SetProximity(0);

            lineSelectionOptions_ = new SelectionOptionsKit(SelectOptions);
            lineSelectionOptions_.SetAlgorithm(Selection.Algorithm.Analytic);

            drawingSelectionOptions_ = new SelectionOptionsKit(SelectOptions);
            drawingSelectionOptions_.SetAlgorithm(Selection.Algorithm.Visual);

            generalSelectionOptionsSnapVertex = new SelectionOptionsKit(SelectOptions);
            // Closest sorting replaces the base kit's nearby-in-depth sorting.
            generalSelectionOptionsSnapVertex.SetAlgorithm(Selection.Algorithm.Analytic)
                .SetSorting(Selection.Sorting.Closest);
            generalSelectionOptionsSnapVertex.SetProximity(0.05f);

            snapGeometrySelectionOptions = new SelectionOptionsKit(SelectOptions);
            // Subentity level, with selectability from GraphicsView.DisabledSelectability and
            // faces switched on.
            snapGeometrySelectionOptions.SetAlgorithm(Selection.Algorithm.Analytic).SetLevel(Selection.Level.Subentity).SetSelectability(GraphicsView.DisabledSelectability.SetFaces(true));
        }
    }
}
