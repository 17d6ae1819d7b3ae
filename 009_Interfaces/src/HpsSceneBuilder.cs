/*
 * Builds an HPS scene graph out of 2D drawing calls. A caller first selects or creates a target
 * segment with EmitGeometry, then inserts primitives into it: lines, shells, ellipses, arcs,
 * circles, NURBS curves, text and textured quads. EmitGeometry names each segment with a key built
 * from shape kind, pattern, color, scale and view, reuses a segment only when both key and
 * modelling matrix match, and gives each new segment a lower depth range. The setter methods
 * define line patterns and glyph lines with the owning service once per name, leaving PatternName
 * and PatternDirty to be read when the next segment's line attributes are applied. Curved outlines
 * are turned into polylines through a throwaway subsegment, and fonts are checked against
 * installed families, with misses collected in UnresolvedFonts.
 */
using HPS;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.LinearAlgebra.Utilities;
using SpinFire.Visualize.Utilities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

internal partial class HpsSceneBuilder : IDrawingSurface
{
    #region Constants
    /// <summary>
    /// m_AnnoDepth starts at DepthStep and becomes the near end of each newly created keyed
    /// segment's depth range, then drops by DepthAnnoStep with DepthAnnoLimit as its floor. New
    /// segments get about 0.9, 0.882, 0.864 and so on; the 17th gets 0.612 and every later one gets
    /// 0.6.
    /// </summary>
    private const float DepthStep = 0.9f;
    private const float DepthAnnoLimit = 0.6f;
    private const float DepthAnnoStep = 0.018f;
    /// <summary>
    /// m_NoAnnoDepth starts at 0.582 and drops by DepthModelProjectionShift only for new segments
    /// in Layered mode, with that same shift as its floor. The values run 0.582, 0.564 and on to
    /// 0.024 for the 32nd such segment, then stay at 0.018. Layered annotation segments take the
    /// current value minus one more shift.
    /// </summary>
    private const float DepthModelProjectionNormalizedMaxDepth = 0.582f;
    private const float DepthModelProjectionShift = 0.018f;
    /// <summary>
    /// These prefixes start a segment key in EmitGeometry. Which prefix goes with which ShapeKind
    /// is decided only by the switch there.
    /// </summary>
    private const string ObjectPrefixPolygon = "Polygon-";
    private const string ObjectPrefixPolygonWithEdges = "PolygonWithEdges-";
    private const string ObjectPrefixShell = "Shell-";
    private const string ObjectPrefixShell3D = "Shell3D-";
    private const string ObjectPrefixShellWithEdges = "ShellWithEdges-";
    private const string ObjectPrefixText = "Text-";
    /// <summary>
    /// Used as the constructor's default font and returned by ResolveFont whenever a requested
    /// style is blank or not found.
    /// </summary>
    protected const string DefaultFont = "Arial";
    #endregion

    #region Public Constants

    public const float DefaultWeight = 0.625f;
    #endregion

    #region Resource Names

    /// <summary>
    /// AddTextureResource appends this to a new GUID and lowercases the result, which gives the
    /// texture name that DrawLabel applies.
    /// </summary>
    public const string TextureSuffix = "Texture";
    public const string SolidPattern = "Solid";
    public const string GeometrySignatureName = "GeometrySignature";

    #endregion

    #region Static Fields & Properties

    /// <summary>
    /// A mapping of <see cref="CharacterSet"/> to marker pattern names.
    /// </summary>
    private static readonly Dictionary<CharacterSet, string> ms_MarkerToPattern = new Dictionary<CharacterSet, string>()
    {
        { CharacterSet.Latin, "solidcircle" },
        { CharacterSet.Ascii, "opencircle" },
        { CharacterSet.Symbols, "opensquare" },
        { CharacterSet.Digits, "solidsquare" },
        { CharacterSet.Punctuation, "slash" },
        { CharacterSet.Space, "crosscircle" },
        { CharacterSet.Upper, "openreversetriangle" },
        { CharacterSet.Lower, "solidreversetriangle" },
        { CharacterSet.Numeric, "plus" },
        { CharacterSet.Extended, "times" },
        { CharacterSet.Control, "circlecenter" }
    };

    /// <summary>
    /// A static flag shared by every instance in the process. SetReady sets it to true, and the
    /// code here never sets it back to false.
    /// </summary>
    private static bool ms_InfiniteLine = false;

    /// <summary>
    /// EmitGeometry compares Signature against these arrays with ==, which compares array
    /// references. Any non-null array other than the GeometrySignatureBytes instance gets the
    /// "anno-" key part. Only the exact AnnotationSignatureBytes instance triggers the black-color
    /// and annotation-depth rules, so a byte-for-byte copy is keyed as "anno-" but colored and
    /// layered like geometry.
    /// </summary>
    public static readonly byte[] GeometrySignatureBytes = System.Text.Encoding.ASCII.GetBytes("GeometrySignature");
    public static readonly byte[] AnnotationSignatureBytes = System.Text.Encoding.ASCII.GetBytes("AnnotationSignature");

    /// <summary>
    /// Filled once, at type initialization, with the names of the installed font families plus one
    /// extra family name. The comparer ignores case, so ResolveFont accepts a family name in any
    /// letter case.
    /// </summary>
    private static readonly HashSet<string> ms_KnownResources = new HashSet<string>(
        new System.Drawing.Text.InstalledFontCollection().Families.Select(family => family.Name),
        StringComparer.OrdinalIgnoreCase)
    {
        "Myriad CAD"
    };

    public static void SetReady()
    {
        ms_InfiniteLine = true;
    }

    public static bool IsReady()
    {
        return ms_InfiniteLine;
    }
    #endregion

    /// <summary>Cast to <see cref="LayerNode"/></summary>
    /// <param name="viz">The <em>this</em></param>
    /// <exception cref="InvalidCastException"></exception>
    private static LayerNode GetVisualizationService(IPathBuilder viz)
    {
        // Role decides how the LayerNode is reached. For Center the builder is itself the node;
        // for Right it is a TargetWrapper whose Parent is the node; any other role gives null.
        // Callers that use ?. then skip the service call. Either cast throws InvalidCastException
        // if the object's real type does not match its Role.
        switch (viz.Role)
        {
            case TextAlignment.Center:
                return (LayerNode)viz;
            case TextAlignment.Right:
                return ((TargetWrapper)viz).Parent;
            default:
                return null;
        }
    }

    /// <summary>
    /// Registers the image under a fresh GUID key and returns that key plus TextureSuffix in lower
    /// case, such as "&lt;guid&gt;texture". The name is returned even when no service is found, and
    /// in that case no texture is registered under it.
    /// </summary>
    private static string AddTextureResource(IPathBuilder viz, ImageData content, PointOrder signature, CapStyle smoothing)
    {
        var localKey = Guid.NewGuid().ToString();
        var ret = (localKey + TextureSuffix).ToLowerInvariant();
        var serviceProxy = GetVisualizationService(viz);
        serviceProxy?.Owner.AddTexture(content, localKey, ret, signature, smoothing);
        return ret;
    }

    #region Instance Fields & Properties
    /// <summary>
    /// Every keyed segment created by EmitGeometry is a child of this segment, as is the lazily
    /// created "Shell3Ds" parent.
    /// </summary>
    private readonly SegmentKey m_ModelSegment;
    /// <summary>
    /// Reused by every EmitGeometry call and cleared at its start, so one builder serves all key
    /// construction.
    /// </summary>
    private readonly StringBuilder m_SignatureBuilder;
    /// <summary>
    /// Holds the pattern names that have already been defined with the service. It ignores case, so
    /// "Dashed" and "dashed" count as one entry. Each setter checks it before defining anything.
    /// </summary>
    private readonly HashSet<string> m_CreatedMarkedMarkers;

    /// <summary>
    /// m_DrawInBlack comes from options.Visible and forces black or gray colors. m_PdfAlike comes
    /// from options.Enabled and is the only switch that lets ApplyLineAttributes set a line weight.
    /// </summary>
    private readonly bool m_DrawInBlack;
    private readonly bool m_PdfAlike;
    /// <summary>
    /// These are HPS's own default caps and join, read in the constructor. ApplyLineAttributes
    /// builds a caps-and-join kit only when the current *Set properties differ from them.
    /// </summary>
    private readonly HPS.LinePattern.Cap m_DefaultStartCap;
    private readonly HPS.LinePattern.Cap m_DefaultEndCap;
    private readonly HPS.LinePattern.Join m_DefaultJoin;

    /// <summary>
    /// Maps each key of a non-Polygon segment created by EmitGeometry to that segment and the
    /// matrix it was created with. Nothing here removes entries, so a segment stays reusable for
    /// the life of the instance.
    /// </summary>
    private readonly Dictionary<string, SegmentEntry> m_UsedPrimitives;
    /// <summary>
    /// Fonts already confirmed, stored with the default case-sensitive comparer. A different casing
    /// of a confirmed family misses here but is still found in the case-insensitive static set.
    /// </summary>
    private readonly HashSet<string> m_LoadedResources;
    private readonly string m_DefaultTextFont;

    /// <summary>
    /// Parent segment for Polygon-kind segments. It is null until the first such EmitGeometry call
    /// creates it.
    /// </summary>
    private SegmentKey m_Geometry;

    /// <summary> Gets Segment-key in use </summary>
    private SegmentKey m_CurrentSegment;

    /// <summary>
    /// Increases on every Circle-kind EmitGeometry call, so each of those keys is unique and image
    /// segments are never shared.
    /// </summary>
    private int m_ImageCounter;

    /// <summary>
    /// Same role as m_ImageCounter for Text-kind keys: every such call gets its own segment.
    /// </summary>
    private int m_HatchCounter;

    private float m_AnnoDepth;

    private float m_NoAnnoDepth;

    private readonly StyleOptions m_Options;
    private readonly IPathBuilder m_Builder;

    public StyleOptions ClipBounds
    {
        get { return m_Options; }
    }

    #region Settings
    /// <summary>
    /// The constructor sets each plain property and its *Set twin to the same value.
    /// ApplyLineAttributes and the EmitGeometry key read only StrokeStyleSet, StrokeWidthModeSet
    /// and DashArraySet.
    /// </summary>
    public HPS.LinePattern.Cap StrokeStyle { get; protected set; }

    public HPS.LinePattern.Cap StrokeStyleSet { get; set; }

    public HPS.LinePattern.Join StrokeWidthMode { get; protected set; }

    /// <summary>Gets or sets the line join</summary>
    public HPS.LinePattern.Join StrokeWidthModeSet { get; set; }

    public HPS.LinePattern.Default DashArray { get; protected set; }

    public HPS.LinePattern.Default DashArraySet { get; set; }

    public IPathBuilder Builder
    {
        get { return m_Builder; }
    }

    public Point2F Origin { get; set; }

    /// <summary>Gets or sets the line weight</summary>
    public float Scale { get; set; }

    /// <summary>Gets the fill style</summary>
    public Direction Mode { get; protected set; }

    /// <summary>Gets a value indicating whether the line visibility enable/disable</summary>
    public bool IsFilled { get; protected set; }

    /// <summary>Gets or sets a value indicating whether the line pattern has to be applied</summary>
    public bool PatternDirty { get; set; }

    /// <summary>Gets or sets the line pattern name</summary>
    public string PatternName { get; set; }

    /// <summary>Gets or sets the attribute signature</summary>
    public byte[] Signature { get; set; }

    /// <summary>
    /// DrawImage hands this matrix to EmitGeometry as the image segment's modelling matrix. It
    /// starts as identity.
    /// </summary>
    public Matrix3x3F Transform { get; set; }

    public Matrix3x3F InverseTransform { get; set; }

    /// <summary>
    /// Collects every name that ResolveFont or IsFontAvailable could not find. The set is backed by
    /// m_BEZierCurveMarkers and only grows.
    /// </summary>
    public HashSet<string> UnresolvedFonts
    {
        get { return m_BEZierCurveMarkers; }
    }
    #endregion

    private readonly HashSet<string> m_BEZierCurveMarkers;
    #endregion


    /// <summary>
    /// Initializes a new instance of the <see cref="HpsSceneBuilder"/> class.
    /// </summary>
    /// <param name="host">The render host.</param>
    /// <param name="options">The style options.</param>
    /// <param name="fontName">default font name</param>
    public HpsSceneBuilder(RenderHost host, StyleOptions options, string fontName = DefaultFont)
    {
        // The host serves two roles: it is Builder, used to reach the LayerNode service, and it
        // supplies the model segment that all keyed segments are created under.
        m_Builder = host;
        m_Options = options;

        m_DrawInBlack = options.Visible;
        m_PdfAlike = options.Enabled;
        m_ModelSegment = host.Segment;
        m_UsedPrimitives = new Dictionary<string, SegmentEntry>();
        m_LoadedResources = new HashSet<string>();
        m_DefaultTextFont = fontName;
        m_BEZierCurveMarkers = new HashSet<string>();
        // Both depth counters start at the top of their ranges and only move down as EmitGeometry
        // creates segments.
        m_AnnoDepth = DepthStep;
        m_NoAnnoDepth = DepthModelProjectionNormalizedMaxDepth;
        m_CreatedMarkedMarkers = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        m_SignatureBuilder = new StringBuilder(20);
        Scale = 1f;
        IsFilled = true;
        Mode = Direction.Vertical;
        StrokeStyle = HPS.LinePattern.Cap.Round;
        StrokeStyleSet = StrokeStyle;
        StrokeWidthMode = HPS.LinePattern.Join.Round;
        StrokeWidthModeSet = StrokeWidthMode;
        DashArray = HPS.LinePattern.Default.Solid;
        DashArraySet = DashArray;
        PatternName = "Solid";
        Signature = null;
        Transform = Matrix3x3F.Identity;
        InverseTransform = Matrix3x3F.Identity;
        // A new LinePatternOptionsKit holds HPS's default start cap, end cap and join. Only the
        // last out value of each Show call is kept; the modifier and name outputs are discarded.
        HPS.LinePatternOptionsKit defaultLinePatternOption = new HPS.LinePatternOptionsKit();
        HPS.LinePattern.Modifier junk1;
        String junk2;
        HPS.LinePattern.Cap startCap;
        defaultLinePatternOption.ShowStartCap(out junk1, out junk2, out startCap);
        HPS.LinePattern.Cap endCap;
        defaultLinePatternOption.ShowEndCap(out junk1, out junk2, out endCap);
        HPS.LinePattern.Join lineJoin;
        defaultLinePatternOption.ShowJoin(out junk1, out junk2, out lineJoin);
        m_DefaultStartCap = startCap;
        m_DefaultEndCap = endCap;
        m_DefaultJoin = lineJoin;
        float junk;
        // When element 10 of the model segment's modelling matrix can be read and equals 1,
        // lighting is switched off on the whole model segment. Polygon-kind segments later switch
        // it back on in their own "Shell3Ds" parent.
        if (m_ModelSegment.GetModellingMatrixControl().ShowElement(10, out junk) && EqualityUtilities.AreEqual(junk, 1f))
            m_ModelSegment.GetVisibilityControl().SetLights(false);
    }

    #region Interface Implementations
    /// <summary>
    /// Each explicit IDrawingSurface member passes its arguments unchanged to a public method of
    /// this class, so behavior and preconditions are those of the target method.
    /// </summary>
    void IDrawingSurface.DrawShape(ShapeKind type,
        in Matrix3x3F matrix, Color c, DepthMode depthMode = DepthMode.Standard)
        => EmitGeometry(type, in matrix, c, depthMode);

    void IDrawingSurface.FillTriangle(in Point2F ptOrigin, in Point2F ptMinorAxis, in Point2F ptMajorAxis)
        => InsertEllipseOutline(in ptOrigin, in ptMinorAxis, in ptMajorAxis);

    void IDrawingSurface.DrawTriangle(in Point2F ptOrigin, in Point2F ptMinorAxis, in Point2F ptMajorAxis)
        => InsertEllipse(in ptOrigin, in ptMinorAxis, in ptMajorAxis);

    void IDrawingSurface.StrokeTriangle(in Point2F ptOrigin, in Point2F ptMinorAxis, in Point2F ptMajorAxis, LineStyle polygonDisplay,
        float fHatchingAngle, float fHatchingSpacing)
        => InsertEllipseOutlineStyled(in ptOrigin, in ptMinorAxis, in ptMajorAxis, polygonDisplay, fHatchingAngle,
            fHatchingSpacing);

    void IDrawingSurface.DrawGradientTriangle(in Point2F ptOrigin, in Point2F ptMinorAxis, in Point2F ptMajorAxis, float startAngle,
        float sweepAngle)
        => InsertEllipticalArcOutline(in ptOrigin, in ptMinorAxis, in ptMajorAxis, startAngle, sweepAngle);

    void IDrawingSurface.TessellateTriangle(in Point2F ptOrigin, in Point2F ptMinorAxis, in Point2F ptMajorAxis,
        float startAngle, float sweepAngle, IList<Point2F> listRegion)
        => InsertEllipticalArcPolygon(in ptOrigin, in ptMinorAxis, in ptMajorAxis, startAngle, sweepAngle, listRegion);

    void IDrawingSurface.TessellateStrokedTriangle(in Point2F ptOrigin, in Point2F ptMinorAxis, in Point2F ptMajorAxis,
        float startAngle, float sweepAngle, IList<Point2F> listRegion, LineStyle polygonDisplay, float fHatchingAngle,
        float fHatchingSpacing)
        => ContainerKind(in ptOrigin, in ptMinorAxis, in ptMajorAxis, startAngle, sweepAngle, listRegion,
            polygonDisplay, fHatchingAngle, fHatchingSpacing);

    void IDrawingSurface.AppendTriangle(in Point2F ptOrigin, in Point2F ptMinorAxis, in Point2F ptMajorAxis,
        List<Point2F> listOfPoints)
        => InsertArcPolyline(in ptOrigin, in ptMinorAxis, in ptMajorAxis, listOfPoints);

    void IDrawingSurface.AppendTriangleOutline(in Point2F ptOrigin, in Point2F ptMinorAxis, in Point2F ptMajorAxis,
        List<Point2F> listOfPoints)
        => InsertArcPolygon(in ptOrigin, in ptMinorAxis, in ptMajorAxis, listOfPoints);

    void IDrawingSurface.AppendStrokedTriangle(in Point2F ptOrigin, in Point2F ptMinorAxis, in Point2F ptMajorAxis,
        List<Point2F> listOfPoints, LineStyle polygonDisplay, float fHatchingAngle, float fHatchingSpacing)
        => InsertArcOutlineStyled(in ptOrigin, in ptMinorAxis, in ptMajorAxis, listOfPoints, polygonDisplay, fHatchingAngle,
            fHatchingSpacing);

    void IDrawingSurface.DrawText(string value, string style, in Point2F position, Color textColor, HPS.Text.Alignment alignment,
        float firstCharHeight, HPS.Text.SizeUnits firstCharUnit, bool isBold,
        bool isItalic, bool isOverline, bool isStrikethrough, bool isUnderline,
        float slant, float spacing, float rotation, float extraSpace, float lineSpacing,
        Point2F[] regionOfInterests, HPS.Text.RegionAlignment regionFittingStyle)
        => InsertText(value, style, in position, textColor, alignment, firstCharHeight, firstCharUnit, isBold,
            isItalic, isOverline, isStrikethrough, isUnderline, slant, spacing, rotation, extraSpace, lineSpacing,
            regionOfInterests, regionFittingStyle);

    void IDrawingSurface.DrawMarker(in Point2F ptOrigin, float fRadius)
        => InsertCircle(in ptOrigin, fRadius);

    void IDrawingSurface.DrawCircle(in Point2F ptOrigin, float fRadius)
        => InsertCircleOutline(in ptOrigin, fRadius);

    void IDrawingSurface.DrawArc(in Point2F ptOrigin, float fRadius, LineStyle polygonDisplay, float fHatchingAngle,
        float fHatchingSpacing)
        => InsertCircleOutlineStyled(in ptOrigin, fRadius, polygonDisplay, fHatchingAngle, fHatchingSpacing);
    #endregion

    #region Names
    /// <summary>
    /// Any enum value without a case falls back to "Solid", which is also the constructor's
    /// starting PatternName.
    /// </summary>
    public static string GetPatternName(HPS.LinePattern.Default pattern)
    {
        switch (pattern)
        {
            case HPS.LinePattern.Default.Solid:
                return "Solid";
            case HPS.LinePattern.Default.DashDot:
                return "DashDot";
            case HPS.LinePattern.Default.Dashed:
                return "Dashed";
            case HPS.LinePattern.Default.Dotted:
                return "Dotted";
            case HPS.LinePattern.Default.Dash2Dot:
                return "Dash2Dot";
            case HPS.LinePattern.Default.Dash3Dot:
                return "Dash3Dot";
            case HPS.LinePattern.Default.LongDash:
                return "LongDash";
            case HPS.LinePattern.Default.LongDashShortDash:
                return "LongDashShortDash";
            case HPS.LinePattern.Default.LongDash2ShortDash:
                return "LongDash2ShortDash";
            case HPS.LinePattern.Default.FineDot:
                return "FineDot";
            default:
                return "Solid";
        }
    }

    /// <summary>
    /// Looks up the marker pattern and appends the size in invariant culture with at most two
    /// decimals. For example, (Latin, 2.5f) gives "solidcircle2.5", a size of 3 gives "...3", and
    /// 2.456 gives "...2.46". A CharacterSet missing from the map uses "Solid" as the stem.
    /// </summary>
    public static string GetMarkerName(CharacterSet type, float size)
    {
        return (ms_MarkerToPattern.ContainsKey(type) ? ms_MarkerToPattern[type] : "Solid")
            + size.ToString("0.##", CultureInfo.InvariantCulture);
    }
    #endregion

    #region Segments
    /// <summary>
    /// Makes the segment for a shape current, so it must run before the insert methods, which all
    /// write to m_CurrentSegment. It builds a key, then either reuses a segment whose key and
    /// matrix match or creates one, colors it, sets its matrix and assigns a depth range.
    /// </summary>
    public void EmitGeometry(ShapeKind type, in Matrix3x3F matrix, Color color, DepthMode depthMode = DepthMode.Standard)
    {
        HPS.MatrixKit matrixKit = MatrixConversions.ToMatrixKit(matrix);
        m_SignatureBuilder.Clear();
        // The prefix depends on the kind. Point keys also carry the pattern name, join and cap, so
        // differently styled lines never share a segment. Circle and Text keys carry a counter
        // that increases on every call. A ShapeKind without a case adds no prefix.
        switch (type)
        {
            case ShapeKind.Point:
                m_SignatureBuilder.AppendFormat("Line-{0}-{1}-{2}-", PatternName, (int)StrokeWidthModeSet, (int)StrokeStyleSet);
                break;
            case ShapeKind.Line:
                m_SignatureBuilder.Append(ObjectPrefixPolygon);
                break;
            case ShapeKind.Polyline:
                m_SignatureBuilder.Append(ObjectPrefixShell);
                break;
            case ShapeKind.Polygon:
                m_SignatureBuilder.Append(ObjectPrefixShell3D);
                break;
            case ShapeKind.Image:
                m_SignatureBuilder.Append(ObjectPrefixPolygonWithEdges);
                break;
            case ShapeKind.Group:
                m_SignatureBuilder.Append(ObjectPrefixShellWithEdges);
                break;
            case ShapeKind.Circle:
                m_SignatureBuilder.AppendFormat("RasterImage-{0}-", m_ImageCounter);
                m_ImageCounter++;
                break;
            case ShapeKind.Arc:
                m_SignatureBuilder.Append(ObjectPrefixText);
                break;
            case ShapeKind.Text:
                m_SignatureBuilder.AppendFormat("Hatch-{0}-{1}-", PatternName, m_HatchCounter);
                m_HatchCounter++;
                break;
        }

        // Only a non-null Signature adds "geom-" or "anno-". Without one, geometry and annotation
        // of the same look share a key.
        if (Signature != null)
            m_SignatureBuilder.Append(Signature == GeometrySignatureBytes ? "geom-" : "anno-");

        // In black mode, Line and Image kinds become gray with their alpha kept, unless they carry
        // the annotation instance, which turns them black. Every other kind becomes black.
        // Color.Black is opaque, so the caller's alpha is lost in the black cases.
        if (m_DrawInBlack)
        {
            if (type == ShapeKind.Line || type == ShapeKind.Image)
            {
                if (Signature != null && Signature == AnnotationSignatureBytes)
                {
                    color = Color.Black;
                }
                else
                {
                    int gray = ImageUtilities.ToGrayscaleByte(color.R, color.G, color.B);
                    color = Color.FromArgb(color.A, gray, gray, gray);
                }
            }
            else
            {
                color = Color.Black;
            }
        }

        // Color bytes are followed by Scale in invariant N2 format, for example 1 gives "1.00" and
        // 1234.5 gives "1,234.50". Circle-kind keys leave out the scale.
        m_SignatureBuilder.AppendFormat("{0}-{1}-{2}-{3}", color.R, color.G, color.B, color.A);
        if (type != ShapeKind.Circle)
            m_SignatureBuilder.AppendFormat(CultureInfo.InvariantCulture, "-{0:N2}", Scale);
        // Every kind except Arc adds the service's view identifier and revision. For example, a
        // red opaque Line with no signature, Scale 1 and view 7 revision 2 gives
        // "Polygon-255-0-0-255-1.00-View(7)(2)", and the loop adds "-0".
        if (type != ShapeKind.Arc)
        {
            LayerNode service = GetVisualizationService(Builder);
            m_SignatureBuilder.AppendFormat("-{0}{1}{2}{3}{4}", "View(", service.ViewIdentifier, ")(", service.ViewRevision, ")");
        }

        // Tries key-0, key-1 and so on. A key already in use whose stored matrix differs moves on
        // to the next index. The loop stops when a new segment is created (return) or when a
        // stored matrix equals matrixKit, which leaves that existing segment current.
        int index = 0;
        string baseKey = m_SignatureBuilder.ToString();
        HPS.MatrixKit existingMatrix;
        do
        {
            string key = baseKey;
            // Circle keys are already unique through m_ImageCounter, so they get no index suffix.
            if (type != ShapeKind.Circle)
                key = string.Concat(key, "-", index.ToString());

            if (type != ShapeKind.Polygon)
            {
                if (!m_UsedPrimitives.ContainsKey(key))
                {
                    m_CurrentSegment = m_ModelSegment.Subsegment(key);
                    m_UsedPrimitives.Add(key, new SegmentEntry(m_CurrentSegment, matrixKit));
                    // The signature bytes are stored as user data at index 0 on the new segment.
                    if (Signature != null)
                        m_CurrentSegment.SetUserData(new IntPtr(0), Signature);
                    ApplyColor(type, ColorConversions.ToRgbaColor(color));
                    m_CurrentSegment.SetModellingMatrix(matrixKit);

                    // Standard places every new segment at the current m_AnnoDepth. Layered puts
                    // exact-annotation segments one shift below m_NoAnnoDepth, Point and Line
                    // kinds at m_NoAnnoDepth, and all others at m_AnnoDepth. Any other DepthMode
                    // sets no range.
                    if (depthMode == DepthMode.Standard)
                    {
                        m_CurrentSegment.GetDrawingAttributeControl().SetDepthRange(m_AnnoDepth, 1f);
                    }
                    else if (depthMode == DepthMode.Layered)
                    {
                        bool isAnnotation = Signature == AnnotationSignatureBytes;
                        bool isLine = type == ShapeKind.Point || type == ShapeKind.Line;
                        if (isAnnotation)
                            m_CurrentSegment.GetDrawingAttributeControl().SetDepthRange(m_NoAnnoDepth - DepthModelProjectionShift, 1f);
                        else if (isLine)
                            m_CurrentSegment.GetDrawingAttributeControl().SetDepthRange(m_NoAnnoDepth, 1f);
                        else
                            m_CurrentSegment.GetDrawingAttributeControl().SetDepthRange(m_AnnoDepth, 1f);
                    }

                    // m_AnnoDepth drops after every new segment whatever the mode, while
                    // m_NoAnnoDepth drops only in Layered mode, as the early return below shows.
                    m_AnnoDepth -= DepthAnnoStep;
                    if (m_AnnoDepth <= DepthAnnoLimit)
                        m_AnnoDepth = DepthAnnoLimit;

                    if (depthMode != DepthMode.Layered)
                        return;

                    m_NoAnnoDepth -= DepthModelProjectionShift;
                    if (m_NoAnnoDepth <= DepthModelProjectionShift)
                        m_NoAnnoDepth = DepthModelProjectionShift;
                    return;
                }

                // When the key is taken, that segment becomes current and its stored matrix is
                // compared. For example, the same red line drawn under a second transform ends up
                // at key "...-1".
                SegmentEntry entry = m_UsedPrimitives[key];
                m_CurrentSegment = entry.Segment;
                existingMatrix = entry.Matrix;
                index++;
            }
            else
            {
                // Polygon kinds live under one shared "Shell3Ds" parent with lights on and a fixed
                // depth range. They are not tracked in m_UsedPrimitives, so user data and depth
                // counters are never applied to them.
                if (m_Geometry == null)
                {
                    m_Geometry = m_ModelSegment.Subsegment("Shell3Ds");
                    m_Geometry.GetVisibilityControl().SetLights(true);
                    m_Geometry.GetDrawingAttributeControl().SetDepthRange(0.90099996f, 1f);
                }

                // Passing false looks up the child without creating it. A result of Type None
                // means no such child exists yet, and only then is it created, colored and given
                // the matrix.
                m_CurrentSegment = m_Geometry.Subsegment(key, false);
                if (m_CurrentSegment.Type() == HPS.Type.None)
                {
                    m_CurrentSegment = m_Geometry.Subsegment(key);
                    ApplyColor(type, ColorConversions.ToRgbaColor(color));
                    m_CurrentSegment.SetModellingMatrix(matrixKit);
                    return;
                }
                // For an existing child, its matrix is read back from the segment itself; that
                // matrix ends the loop or sends it to the next index.
                m_CurrentSegment.ShowModellingMatrix(out existingMatrix);
                index++;
            }
        } while (existingMatrix != matrixKit);
    }
    #endregion

    #region Setter
    /// <summary>
    /// Builds pattern elements that alternate solid and blank, starting with solid, all in
    /// object-space units. For example, [5, 2, 1, 2] gives solid 5, gap 2, solid 1, gap 2. They are
    /// defined under the current PatternName, which this overload leaves unchanged, and only once
    /// per name. The name is recorded even when no service exists.
    /// </summary>
    public void SetDash(float[] pattern)
    {
        if (m_CreatedMarkedMarkers.Contains(PatternName)) return;

        bool drawmarker = true;
        HPS.LinePattern.SizeUnits unit = HPS.LinePattern.SizeUnits.ObjectSpace;

        LinePatternElement[] lpes = new LinePatternElement[pattern.Length];
        for (int i = 0; i < pattern.Length; ++i)
        {
            if (drawmarker)
            {
                SolidLinePatternElement dash = new SolidLinePatternElement();
                dash.SetSize(pattern[i], unit);
                lpes[i] = dash;
            }
            else
            {
                BlankLinePatternElement gap = new BlankLinePatternElement();
                gap.SetSize(pattern[i], unit);
                lpes[i] = gap;
            }
            drawmarker = !drawmarker;
        }
        GetVisualizationService(Builder)?.Owner
            .DefineLinePatternElements(PatternName, lpes);
        m_CreatedMarkedMarkers.Add(PatternName);
    }
    /// <summary>
    /// Switches PatternName to the enum's name before the check, so an already defined pattern is
    /// still selected for the next segment. The service defines it only the first time.
    /// </summary>
    public void SetDash(HPS.LinePattern.Default convenientLinePattern)
    {
        PatternName = GetPatternName(convenientLinePattern);
        if (m_CreatedMarkedMarkers.Contains(PatternName)) return;
        LayerNode visualizationService = GetVisualizationService(Builder);
        if (visualizationService != null)
            visualizationService.Owner.DefineDefaultLinePattern(convenientLinePattern);

        m_CreatedMarkedMarkers.Add(PatternName);
    }
    /// <summary>
    /// The name is the marker name plus "line", for example "solidcircle2.5line". PatternDirty is
    /// set even when the pattern already exists, so the next Point segment still applies it.
    /// </summary>
    public void AddMarker(CharacterSet type, float size)
    {
        PatternName = GetMarkerName(type, size) + "line";

        PatternDirty = true;
        if (m_CreatedMarkedMarkers.Contains(PatternName)) return;
        GetVisualizationService(Builder)?.Owner.CreateGlyphLine(type, size);

        m_CreatedMarkedMarkers.Add(PatternName);
    }

    /// <summary>
    /// The name is baseName, then fScale with at most two decimals, then "line"; for example,
    /// ("arrow", 1.5f) gives "arrow1.5line". PatternDirty is set before the duplicate check, for
    /// the same reason as in AddMarker.
    /// </summary>
    public void AddLineMarker(sbyte num, Point2F pt, Orientation lineType, IList<Point2F> arcData, string baseName, float fScale)
    {
        PatternName = string.Concat(baseName, fScale.ToString("0.##", CultureInfo.InvariantCulture), "line");

        PatternDirty = true;
        if (m_CreatedMarkedMarkers.Contains(PatternName))
        {
            return;
        }

        //创建线型
        LayerNode viz = GetVisualizationService(Builder);
        viz?.Owner.CreatePolylineGlyph(num, in pt, lineType, arcData, baseName, fScale);

        m_CreatedMarkedMarkers.Add(PatternName);
    }
    #endregion

    #region Draw Primitives
    // Point - Line
    public void FillPolygon(IList<Point2F> points)
    {
        // Inserts the points as one open HPS line into the segment chosen by the last EmitGeometry
        // call.
        m_CurrentSegment.InsertLine(PointConversions.ToHpsPoints(points));
    }
    public void InsertPolyline3D(IList<Point3F> points)
    {
        m_CurrentSegment.InsertLine(PointConversions.ToHpsPoints3D(points));
    }
    /// <summary>
    /// Builds an HPS shell face list: the first loop's count as a positive number, then each later
    /// loop's count as a negative number, each followed by consecutive vertex indices. For example,
    /// [4, 3] gives 4,0,1,2,3,-3,4,5,6. An empty list draws nothing. The total of the counts must
    /// not exceed the number of points.
    /// </summary>
    public void FillPolygonWithHoles(IList<Point2F> points, IList<int> segmentIndexes)
    {
        int segmentIndexesCount = segmentIndexes.Count;
        if (segmentIndexesCount == 0) return;
        int index = 0;
        List<int> indices = new List<int>();
        indices.Add(segmentIndexes[0]);
        for (int i = 0; i < segmentIndexes[0]; ++i) indices.Add(index++);
        for (int i = 1; i < segmentIndexesCount; ++i)
        {
            indices.Add(-segmentIndexes[i]);
            for (int j = 0; j < segmentIndexes[i]; ++j) indices.Add(index++);
        }
        this.DrawIndexedTriangles(points, indices);
    }
    /// <summary>
    /// Inserts the points as one HPS polygon into the current segment.
    /// </summary>
    public void DrawPoints(IList<Point2F> points)
    {
        m_CurrentSegment.InsertPolygon(PointConversions.ToHpsPoints(points));
    }
    public void StrokePolyline(IList<Point2F> listRegion, LineStyle polygonDisplay, float fHatchingAngle,
        float fHatchingSpacing)
    {
        var points = PointConversions.ToHpsPoints(listRegion);
        this.DrawHatching(points, polygonDisplay, fHatchingAngle, fHatchingSpacing);
    }
    /// <summary>
    /// faceList goes to HPS unchanged as a shell face list, in the count-then-indices layout that
    /// FillPolygonWithHoles builds.
    /// </summary>
    public void DrawIndexedTriangles(IList<Point2F> points, IList<int> faceList)
    {
        m_CurrentSegment.InsertShell(PointConversions.ToHpsPoints(points), faceList.ToArray());
    }
    public void InsertShell3D(IList<Point3F> points, IList<int> faceList)
    {
        m_CurrentSegment.InsertShell(PointConversions.ToHpsPoints3D(points), faceList.ToArray());
    }

    // Ellipses
    public void InsertEllipseOutline(in Point2F ptOrigin, in Point2F ptMinorAxis, in Point2F ptMajorAxis)
    {
        // Builds the ellipse, inserts it into a temporary child segment, copies its polyline form
        // into the current segment and then deletes the child. Only the outline line stays in the
        // current segment.
        HPS.EllipseKit ellipseKit = new HPS.EllipseKit();
        ellipseKit
            .SetCenter(PointConversions.ToHpsPoint(ptOrigin))
            .SetMinor(PointConversions.ToHpsPoint(ptMinorAxis))
            .SetMajor(PointConversions.ToHpsPoint(ptMajorAxis));

        SegmentKey sacrificedKeyToGetPoints = m_CurrentSegment.Subsegment();
        HPS.EllipseKey ellipseKey = sacrificedKeyToGetPoints.InsertEllipse(ellipseKit);
        ellipseKey.Set(ellipseKit);
        m_CurrentSegment.InsertLineFromGeometry(ellipseKey);
        sacrificedKeyToGetPoints.Delete();
    }
    public void InsertEllipse(in Point2F ptOrigin, in Point2F ptMinorAxis, in Point2F ptMajorAxis)
    {
        // Inserts the ellipse itself as geometry, with no conversion to a polyline.
        HPS.EllipseKit ellipseKit = new HPS.EllipseKit();
        ellipseKit
            .SetCenter(PointConversions.ToHpsPoint(ptOrigin))
            .SetMinor(PointConversions.ToHpsPoint(ptMinorAxis))
            .SetMajor(PointConversions.ToHpsPoint(ptMajorAxis));

        m_CurrentSegment.InsertEllipse(ellipseKit);
    }
    public void InsertEllipseOutlineStyled(in Point2F ptOrigin, in Point2F ptMinorAxis, in Point2F ptMajorAxis,
        LineStyle polygonDisplay, float fHatchingAngle, float fHatchingSpacing)
    {
        HPS.EllipseKit ellipseKit = new HPS.EllipseKit();
        ellipseKit
            .SetCenter(PointConversions.ToHpsPoint(ptOrigin))
            .SetMinor(PointConversions.ToHpsPoint(ptMinorAxis))
            .SetMajor(PointConversions.ToHpsPoint(ptMajorAxis));

        // Here the polyline goes into the temporary child and is deleted with it. Only its points
        // survive, and they are handed to DrawHatching.
        SegmentKey sacrificedKeyToGetPoints = m_CurrentSegment.Subsegment();
        HPS.EllipseKey ellipseKey = sacrificedKeyToGetPoints.InsertEllipse(ellipseKit);
        sacrificedKeyToGetPoints.InsertLineFromGeometry(ellipseKey).ShowPoints(out var points);
        sacrificedKeyToGetPoints.Delete();

        this.DrawHatching(points, polygonDisplay, fHatchingAngle, fHatchingSpacing);
    }
    public void InsertEllipticalArcOutline(in Point2F ptOrigin, in Point2F ptMinorAxis, in Point2F ptMajorAxis,
        float startAngle, float sweepAngle)
    {
        // The sweep angle is passed to SetEnd as given. The arc's polyline stays in the current
        // segment once the temporary child is deleted.
        HPS.EllipticalArcKit arcKit = new HPS.EllipticalArcKit();
        arcKit
            .SetCenter(PointConversions.ToHpsPoint(ptOrigin))
            .SetMinor(PointConversions.ToHpsPoint(ptMinorAxis))
            .SetMajor(PointConversions.ToHpsPoint(ptMajorAxis))
            .SetStart(startAngle)
            .SetEnd(sweepAngle);

        SegmentKey sacrificedKeyToGetPoints = m_CurrentSegment.Subsegment();
        HPS.EllipticalArcKey arcKey = sacrificedKeyToGetPoints.InsertEllipticalArc(arcKit);
        arcKey.Set(arcKit);
        m_CurrentSegment.InsertLineFromGeometry(arcKey);
        sacrificedKeyToGetPoints.Delete();
    }
    public void InsertEllipticalArcPolygon(in Point2F ptOrigin, in Point2F ptMinorAxis, in Point2F ptMajorAxis,
        float startAngle, float sweepAngle, IList<Point2F> listRegion)
    {
        HPS.EllipticalArcKit arcKit = new HPS.EllipticalArcKit();
        arcKit
            .SetCenter(PointConversions.ToHpsPoint(ptOrigin))
            .SetMinor(PointConversions.ToHpsPoint(ptMinorAxis))
            .SetMajor(PointConversions.ToHpsPoint(ptMajorAxis))
            .SetStart(startAngle)
            .SetEnd(sweepAngle);

        SegmentKey sacrificedKeyToGetPoints = m_CurrentSegment.Subsegment();
        HPS.EllipticalArcKey arcKey = sacrificedKeyToGetPoints.InsertEllipticalArc(arcKit);
        arcKey.Set(arcKit);
        // The arc outline stays in the current segment as a line. Its points, followed by
        // listRegion, also form a polygon, so the region points close the shape after the arc's
        // end.
        m_CurrentSegment.InsertLineFromGeometry(arcKey).ShowPoints(out var arcs);
        sacrificedKeyToGetPoints.Delete();

        List<HPS.Point> result = new List<HPS.Point>(arcs);
        for (int i = 0; i < listRegion.Count; ++i)
            result.Add(PointConversions.ToHpsPoint(listRegion[i]));
        m_CurrentSegment.InsertPolygon(result.ToArray());
    }
    public void ContainerKind(in Point2F ptOrigin, in Point2F ptMinorAxis, in Point2F ptMajorAxis,
        float startAngle, float sweepAngle, IList<Point2F> listRegion, LineStyle polygonDisplay, float fHatchingAngle,
        float fHatchingSpacing)
    {
        HPS.EllipticalArcKit arcKit = new HPS.EllipticalArcKit();
        arcKit
            .SetCenter(PointConversions.ToHpsPoint(ptOrigin))
            .SetMinor(PointConversions.ToHpsPoint(ptMinorAxis))
            .SetMajor(PointConversions.ToHpsPoint(ptMajorAxis))
            .SetStart(startAngle)
            .SetEnd(sweepAngle);

        SegmentKey sacrificedKeyToGetPoints = m_CurrentSegment.Subsegment();
        HPS.EllipticalArcKey arcKey = sacrificedKeyToGetPoints.InsertEllipticalArc(arcKit);
        arcKey.Set(arcKit);
        // Same as InsertEllipticalArcPolygon, except that the combined arc and region points are
        // hatched instead of filled. The arc outline line still stays in the current segment.
        m_CurrentSegment.InsertLineFromGeometry(arcKey).ShowPoints(out var arcs);
        sacrificedKeyToGetPoints.Delete();

        List<HPS.Point> result = new List<HPS.Point>(arcs);
        for (int i = 0; i < listRegion.Count; ++i)
            result.Add(PointConversions.ToHpsPoint(listRegion[i]));
        this.DrawHatching(result, polygonDisplay, fHatchingAngle, fHatchingSpacing);
    }

    // Circular arcs
    public void InsertArcPolyline(in Point2F ptOrigin, in Point2F ptMinorAxis, in Point2F ptMajorAxis,
        List<Point2F> listOfPoints)
    {
        // The arc is defined by three points used as start, middle and end. listOfPoints is
        // inserted as a second, separate line, and only when it has at least two points.
        m_CurrentSegment.InsertLine(GetArcPoints(in ptOrigin, in ptMinorAxis, in ptMajorAxis, null));
        HPS.Point[] extraPoints = PointConversions.ToHpsPoints(listOfPoints.ToArray());
        if (extraPoints.Length > 1)
            m_CurrentSegment.InsertLine(extraPoints);
    }
    public void InsertArcPolygon(in Point2F ptOrigin, in Point2F ptMinorAxis, in Point2F ptMajorAxis,
        List<Point2F> listOfPoints)
    {
        // The arc points followed by listOfPoints form one polygon.
        m_CurrentSegment.InsertPolygon(GetArcPoints(in ptOrigin, in ptMinorAxis, in ptMajorAxis, listOfPoints));
    }
    public void InsertArcOutlineStyled(in Point2F ptOrigin, in Point2F ptMinorAxis, in Point2F ptMajorAxis,
        List<Point2F> listOfPoints, LineStyle polygonDisplay, float fHatchingAngle, float fHatchingSpacing)
    {
        this.DrawHatching(GetArcPoints(in ptOrigin, in ptMinorAxis, in ptMajorAxis, listOfPoints), polygonDisplay,
            fHatchingAngle, fHatchingSpacing);
    }

    // Utilities
    private HPS.Point[] GetArcPoints(in Point2F ptOrigin, in Point2F ptMinorAxis, in Point2F ptMajorAxis, List<Point2F> pointsBetween = null)
    {
        // The three points are the circular arc's start, middle and end. The arc's polyline points
        // are read from the temporary child before it is deleted, and pointsBetween, when given,
        // is appended after them.
        HPS.CircularArcKit circularArcKit = new HPS.CircularArcKit();
        circularArcKit
            .SetStart(PointConversions.ToHpsPoint(ptOrigin))
            .SetMiddle(PointConversions.ToHpsPoint(ptMinorAxis))
            .SetEnd(PointConversions.ToHpsPoint(ptMajorAxis));

        SegmentKey sacrificedKeyToGetPoints = m_CurrentSegment.Subsegment();
        CircularArcKey circularArcKey = sacrificedKeyToGetPoints.InsertCircularArc(circularArcKit);

        sacrificedKeyToGetPoints.InsertLineFromGeometry(circularArcKey).ShowPoints(out var arcs);
        List<HPS.Point> result = new List<HPS.Point>(arcs);
        if (pointsBetween != null)
        {
            for (int i = 0; i < pointsBetween.Count; ++i)
                result.Add(PointConversions.ToHpsPoint(pointsBetween[i]));
        }
        sacrificedKeyToGetPoints.Delete();

        return result.ToArray();
    }
    private void DrawHatching(IList<HPS.Point> points2D, LineStyle polygonDisplay, float fHatchingAngle, float fHatchingSpacing)
    {

        // Solid makes one DrawSegments pass over all points. Dashed adds a second pass at the
        // angle plus 90 degrees with a count of 0. Any other LineStyle draws nothing.
        switch (polygonDisplay)
        {
        case LineStyle.Solid:
            SpinFire.LinearAlgebra.Primitives.Point2F[] arrayPoint = PointConversions.ToPoint2FArray(points2D);
            DrawSegments(arrayPoint, arrayPoint.Length, fHatchingAngle, fHatchingSpacing, true, 0f);
            break;
        case LineStyle.Dashed:
            SpinFire.LinearAlgebra.Primitives.Point2F[] arrayPoint_2 = PointConversions.ToPoint2FArray(points2D);
            DrawSegments(arrayPoint_2, arrayPoint_2.Length, fHatchingAngle, fHatchingSpacing, true, 0f);
            DrawSegments(arrayPoint_2, 0, fHatchingAngle + 90, fHatchingSpacing, true, 0f);
            break;
        }
    }

    // Point - Line Style
    private void ApplyLineAttributes(ShapeKind type, HPS.RGBAColor color)
    {
        // Turns faces off and lines on, so the segment shows only lines in the given color.
        m_CurrentSegment.GetVisibilityControl().SetFaces(false).SetLines(true);
        m_CurrentSegment.GetMaterialMappingControl().SetLineColor(color);

        // A pattern is applied when DashArraySet is not Solid or a setter marked PatternDirty. The
        // flag is cleared here even if the branches below apply nothing, for example when IsFilled
        // is false.
        bool patternApplied = false;
        if (DashArraySet != HPS.LinePattern.Default.Solid || PatternDirty)
        {
            patternApplied = true;
            PatternDirty = false;
        }

        HPS.LineAttributeControl lineAttributeControl = m_CurrentSegment.GetLineAttributeControl();
        HPS.LinePatternOptionsKit lineJointAndCaps = null;
        // The caps-and-join kit exists only when the current join or cap differs from the HPS
        // defaults. Both caps use StrokeStyleSet.
        if (StrokeWidthModeSet != m_DefaultJoin || StrokeStyleSet != m_DefaultEndCap ||
            StrokeStyleSet != m_DefaultStartCap)
        {
            lineJointAndCaps = new HPS.LinePatternOptionsKit()
                .SetJoin(StrokeWidthModeSet)
                .SetEndCap(StrokeStyleSet)
                .SetStartCap(StrokeStyleSet);
        }

        // Vertical mode sets a weight only when Scale is above 1, in object space, and attaches
        // caps only in that case. Diagonal mode sets the weight in points and attaches caps
        // whatever the scale. Any other Direction leaves only color and visibility.
        switch (Mode)
        {
        case Direction.Vertical:
            switch (type)
            {
            case ShapeKind.Point:
                {

                    if (m_PdfAlike && Scale > 1)
                    {
                        lineAttributeControl.SetWeight(Scale, HPS.Line.SizeUnits.ObjectSpace);
                    }
                    if (lineJointAndCaps != null && Scale > 1)
                    {
                        lineAttributeControl.SetPattern(PatternName, lineJointAndCaps);
                    }
                    else if (patternApplied)
                    {
                        lineAttributeControl.SetPattern(PatternName);
                    }
                    break;
                }
            default:
                {
                    // Non-Point kinds get no weight or pattern while IsFilled is false.
                    if (!IsFilled) break;
                    if (m_PdfAlike && Scale > 1)
                    {
                        lineAttributeControl.SetWeight(Scale, HPS.Line.SizeUnits.ObjectSpace);
                    }
                    if (patternApplied)
                    {
                        lineAttributeControl.SetPattern(PatternName);
                    }
                    break;
                }
            }
            break;
        case Direction.Diagonal:
            switch (type)
            {
            case ShapeKind.Point:
                {
                    if (m_PdfAlike)
                    {
                        lineAttributeControl.SetWeight(Scale, HPS.Line.SizeUnits.Points);
                    }
                    if (lineJointAndCaps != null)
                    {
                        lineAttributeControl.SetPattern(PatternName, lineJointAndCaps);
                    }
                    else if (patternApplied)
                    {
                        lineAttributeControl.SetPattern(PatternName);
                    }
                    break;
                }
            default:
                {
                    if (!IsFilled) break;
                    if (m_PdfAlike)
                    {
                        lineAttributeControl.SetWeight(Scale, HPS.Line.SizeUnits.Points);
                    }
                    if (patternApplied)
                    {
                        lineAttributeControl.SetPattern(PatternName);
                    }
                    break;
                }
            }

            break;
        }
    }
    private void ApplyColor(ShapeKind type, HPS.RGBAColor color)
    {
        // Point and Text kinds get line styling. Line, Polyline, Circle and Polygon get face color
        // only. Image and Group also get visible edges in the same color. Arc gets text color and
        // transformable text. A kind without a case gets no color at all.
        switch (type)
        {
            case ShapeKind.Point:
                ApplyLineAttributes(type, color);
                break;
            case ShapeKind.Text:
                ApplyLineAttributes(type, color);
                // Text-kind segments are excluded from bounding calculations.
                m_CurrentSegment.GetBoundingControl().SetExclusion(true);
                break;
            case ShapeKind.Line:
            case ShapeKind.Polyline:
            case ShapeKind.Circle:
                m_CurrentSegment.GetMaterialMappingControl()
                    .SetFaceColor(color);
                break;
            case ShapeKind.Polygon:
                m_CurrentSegment.GetMaterialMappingControl()
                    .SetFaceColor(color);
                break;
            case ShapeKind.Image:
            case ShapeKind.Group:
                m_CurrentSegment.GetMaterialMappingControl().SetFaceColor(color).SetEdgeColor(color);
                m_CurrentSegment.GetVisibilityControl().SetEdges(true);
                break;
            case ShapeKind.Arc:
                m_CurrentSegment.GetMaterialMappingControl().SetTextColor(color);
                m_CurrentSegment.GetTextAttributeControl().SetTransform(HPS.Text.Transform.Transformable);
                break;
        }
    }
    #endregion

    #region Draws (Class View)
    public void InsertText(string value, string style, in Point2F position, Color textColor, HPS.Text.Alignment alignment,
        float firstCharHeight, HPS.Text.SizeUnits firstCharUnit = HPS.Text.SizeUnits.ObjectSpace, bool isBold = false,
        bool isItalic = false, bool isOverline = false, bool isStrikethrough = false, bool isUnderline = false,
        float slant = 0, float spacing = 1, float rotation = 0, float extraSpace = 0, float lineSpacing = 1,
        Point2F[] regionOfInterests = null, HPS.Text.RegionAlignment regionFittingStyle = HPS.Text.RegionAlignment.RegionCenter)
    {
        // The font goes through ResolveFont, so an unknown style draws in the default font and is
        // recorded in UnresolvedFonts. Black mode forces black text.
        HPS.TextKit textKit = new HPS.TextKit();

        textKit
            .SetText(value)
            .SetFont(ResolveFont(style))
            .SetColor(m_DrawInBlack ? HPS.RGBAColor.Black() : ColorConversions.ToRgbaColor(textColor))
            .SetAlignment(alignment)
            .SetPosition(PointConversions.ToHpsPoint(position))
            .SetSize(firstCharHeight, firstCharUnit);

        if (isBold)
            textKit.SetBold(true);

        if (isItalic)
            textKit.SetItalic(true);

        if (isOverline)
            textKit.SetOverline(true);

        if (isStrikethrough)
            textKit.SetStrikethrough(true);

        if (isUnderline)
            textKit.SetUnderline(true);

        // Each optional attribute is set only when it differs from its default according to
        // EqualityUtilities.AreEqual. Extra space uses the same units as the character height.
        if (!EqualityUtilities.AreEqual(slant, 0f))
            textKit.SetSlant(slant);

        if (!EqualityUtilities.AreEqual(spacing, 1f))
            textKit.SetSpacing(spacing);

        if (!EqualityUtilities.AreEqual(rotation, 0f))
            textKit.SetRotation(rotation);

        if (!EqualityUtilities.AreEqual(extraSpace, 0f))
            textKit.SetExtraSpace(true, extraSpace, firstCharUnit);

        if (!EqualityUtilities.AreEqual(lineSpacing, 1f))
            textKit.SetLineSpacing(lineSpacing);

        // A region fits the text to the region's width, aligned by regionFittingStyle.
        if (regionOfInterests != null)
            textKit.SetRegion(
                PointConversions.ToHpsPoints(regionOfInterests),
                regionFittingStyle,
                HPS.Text.RegionFitting.Width,
                false, true, false);

        m_CurrentSegment.InsertText(textKit);
    }
    #endregion
    public void DrawSegments(IList<Point2F> points2D, IList<int> loopCounts, float fHatchingAngle = 45f, float fHatchingSpacing = 4f, float initialHandedness = 0f)
    {
        // With no loop counts, all points are treated as one loop. Otherwise the points are split
        // into consecutive loops, for example [4, 3] gives points 0–3 and 4–6. The counts must not
        // total more than points2D.Count.
        int countLoopCounts = loopCounts.Count;
        if (countLoopCounts == 0)
        {
            DrawSegments(points2D, points2D.Count, fHatchingAngle,
                fHatchingSpacing, true, 0f);
            return;
        }
        int j = 0;
        HPS.Point[][] arrayDecomposedPoints = new HPS.Point[countLoopCounts][];
        for (int i = 0; i < countLoopCounts; ++i)
        {
            int loopCount = loopCounts[i];
            Point2F[] newPoint = new Point2F[loopCount];
            for (int k = 0; k < loopCount; ++k)
                newPoint[k] = points2D[j++];
            arrayDecomposedPoints[i] = PointConversions.ToHpsPoints(newPoint);
        }
        // The loops become a keep-type clip region in object space on the whole current segment,
        // so it clips everything in that segment. Drawing then uses the first loop's count.
        m_CurrentSegment.GetDrawingAttributeControl().SetClipRegion(
            arrayDecomposedPoints, HPS.Drawing.ClipSpace.Object, HPS.Drawing.ClipOperation.Keep);
        DrawSegments(points2D, loopCounts[0], fHatchingAngle,
            fHatchingSpacing, false, initialHandedness);
    }
    #region Draw Texture
    public void DrawImage(IPathBuilder viz, System.Drawing.Bitmap bitmap, Point2F[] endPoints,
        ImageKind rasterOpts = ImageKind.Bgra, PointOrder resourceType = PointOrder.Reverse,
        bool alreadyInvertedIfNeeded = false, CapStyle smoothing = CapStyle.Flat, byte transparency = 255)
    {
        // Only Bgra and Bgr are accepted; any other kind returns without drawing.
        if (rasterOpts != ImageKind.Bgra && rasterOpts != ImageKind.Bgr) return;

        // In black mode the caller's bitmap is converted to grayscale in place, unless the caller
        // says this was already done.
        if (m_DrawInBlack && !alreadyInvertedIfNeeded) ImageUtilities.ConvertBitmapToGrayscale(bitmap);

        byte[] imageContent;
        using (MemoryStream bmpAsRasterFileMemoryStream = new MemoryStream())
        {
            // Bgr is saved as JPEG and Bgra as PNG, both at quality 100. The encoded bytes become
            // the texture content.
            switch (rasterOpts)
            {
            case ImageKind.Bgr:
                bitmap.Save(bmpAsRasterFileMemoryStream, ImageUtilities.FindCodecInfo(System.Drawing.Imaging.ImageFormat.Jpeg), ImageUtilities.CreateQualityParameters(100L));
                break;
            case ImageKind.Bgra:
                bitmap.Save(bmpAsRasterFileMemoryStream, ImageUtilities.FindCodecInfo(System.Drawing.Imaging.ImageFormat.Png), ImageUtilities.CreateQualityParameters(100L));
                break;
            }

            imageContent = bmpAsRasterFileMemoryStream.ToArray();
        }

        ImageData content =
            new ImageData(imageContent, (uint)bitmap.Width, (uint)bitmap.Height, rasterOpts);

        Matrix3x3F transform = this.Transform;

        // A Circle-kind segment with a white color and the requested alpha is created under the
        // current Transform. It has to exist before DrawLabel, which inserts into
        // m_CurrentSegment.
        EmitGeometry(ShapeKind.Circle, in transform, Color.FromArgb(transparency, 255, 255, 255), DepthMode.Standard);

        var textureName = AddTextureResource(viz, content, resourceType, smoothing);
        DrawLabel(textureName, endPoints);
    }

    public void DrawImage(IPathBuilder viz, int imageWidth, int imageHeight, byte[] imageData, Point2F[] endPoints, PointOrder resourceType = PointOrder.Reverse, CapStyle smoothing = CapStyle.Flat, byte transparency = 255)
    {
        // The raw bytes are used as RGBA with no encoding and no black-mode conversion.
        ImageData dataContent = new ImageData(imageData, (uint)imageWidth, (uint)imageHeight, ImageKind.Rgba);
        var transform = this.Transform;
        EmitGeometry(ShapeKind.Circle, in transform, Color.FromArgb(transparency, 255, 255, 255), DepthMode.Standard);

        var textureName = AddTextureResource(viz, dataContent, resourceType, smoothing);
        DrawLabel(textureName, endPoints);
    }
    public void DrawImage(IPathBuilder viz, uint textureWidth, uint textureHeight, byte[] arrayValues, ImageKind encodeBitmapAs,
        Point2F[] endPoints, PointOrder resourceType = PointOrder.Reverse, byte transparency = 255)
    {
        switch (encodeBitmapAs)
        {
            case ImageKind.Indexed:
            case ImageKind.Gray:
                // Empty dimensions return without drawing anything.
                if (textureWidth == 0 || textureHeight == 0) return;
                bool isIndexed = encodeBitmapAs == ImageKind.Indexed;
                // Indexed input is rebuilt as 24-bit RGB and Gray input as 32-bit ARGB. They are
                // later sent as Bgr (JPEG) and Bgra (PNG).
                global::System.Drawing.Bitmap textureImage = new global::System.Drawing.Bitmap((int)textureWidth, (int)textureHeight, isIndexed ? global::System.Drawing.Imaging.PixelFormat.Format24bppRgb : global::System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                global::System.Drawing.Rectangle bitmapLocker = new global::System.Drawing.Rectangle(0, 0, textureImage.Width, textureImage.Height);

                global::System.Drawing.Imaging.BitmapData memBuffer = textureImage
                    .LockBits(bitmapLocker,
                    global::System.Drawing.Imaging.ImageLockMode.WriteOnly, textureImage.PixelFormat);
                var pixelSize = (uint)(textureImage.PixelFormat == global::System.Drawing.Imaging.PixelFormat.Format24bppRgb ? 3 : 4);
                // Rows are stride bytes apart, not width times pixel size. For example, width 5 at
                // 3 bytes per pixel gives 15 bytes of data in a 16-byte row. Bytes are written in
                // B, G, R, A order to match the locked memory.
                var stride = (uint)Math.Abs(memBuffer.Stride);
                var bytesOffset = stride * textureHeight;
                byte[] scanBuffer = new byte[bytesOffset];
                for (uint y = 0; y < textureHeight; y++)
                {
                    var x = y * stride;
                    for (uint kolumn = 0; kolumn < textureWidth; ++kolumn)
                    {
                        // ReadPixelColor receives m_DrawInBlack, which is why the recursive
                        // DrawImage call passes true and skips a second grayscale conversion.
                        global::System.Drawing.Color pixelColor = ImageUtilities.ReadPixelColor(textureWidth, textureHeight, kolumn, y, arrayValues, encodeBitmapAs, m_DrawInBlack);
                        var pixelOffset = x + kolumn * pixelSize;
                        scanBuffer[pixelOffset] = pixelColor.B;
                        scanBuffer[pixelOffset + 1] = pixelColor.G;
                        scanBuffer[pixelOffset + 2] = pixelColor.R;
                        if (pixelSize == 4) scanBuffer[pixelOffset + 3] = pixelColor.A;
                    }
                }
                // The whole buffer, padding included, is copied before unlocking, so the bitmap
                // holds the pixels when it is encoded.
                System.Runtime.InteropServices.Marshal.Copy(scanBuffer, 0, memBuffer.Scan0, (int)bytesOffset);
                textureImage.UnlockBits(memBuffer);

                if (encodeBitmapAs == ImageKind.Gray)
                {
                    DrawImage(viz, textureImage, endPoints, ImageKind.Bgra, resourceType, true, CapStyle.Flat, transparency);
                }
                else
                {
                    DrawImage(viz, textureImage, endPoints, ImageKind.Bgr, resourceType, true, CapStyle.Flat, transparency);
                }
                break;

            default:
                // Any other kind is treated as encoded image bytes to decode. Bgra goes on as PNG
                // and everything else as JPEG. The stream stays open until the nested call
                // returns.
                using (MemoryStream bitmapAssimilated = new MemoryStream(arrayValues))
                {
                    global::System.Drawing.Bitmap photo =
                        (global::System.Drawing.Bitmap)(global::System.Drawing.Image.FromStream(bitmapAssimilated));
                    if (encodeBitmapAs == ImageKind.Bgra)
                        DrawImage(viz, photo, endPoints, ImageKind.Bgra, resourceType, false, CapStyle.Flat, transparency);
                    else DrawImage(viz, photo, endPoints, ImageKind.Bgr, resourceType, false, CapStyle.Flat, transparency);
                }
                break;
        }
    }
    #endregion

    public void DrawLabel(string textureName, Point2F[] endPoint)
    {
        // One quad face over vertices 0 to 3, with UVs (0,0), (1,0), (1,1) and (0,1). endPoint
        // must hold at least four corners in that order. The texture is set as the face texture of
        // the whole current segment.
        var faceList = new int[]
        {
                4, 0, 1, 2, 3
        };
        var uvMapping = new ulong[]
        {
                0, 1, 2, 3
        };
        var UVCoordinates = new float[]
        {
                0.0f, 0.0f,
                1.0f, 0.0f,
                1.0f, 1.0f,
                0.0f, 1.0f
        };
        HPS.ShellKit shellWithUv = new HPS.ShellKit();
        shellWithUv.SetPoints(PointConversions.ToHpsPoints(endPoint));
        shellWithUv.SetFacelist(faceList);
        shellWithUv.SetVertexParametersByList(uvMapping, UVCoordinates, 2);

        m_CurrentSegment.InsertShell(shellWithUv);
        m_CurrentSegment.GetMaterialMappingControl().SetFaceTexture(textureName);
    }


    #region Draw NURBS Curve
    public void DrawVertexData(ulong degree, float start_parameter, float end_parameter,
        IList<Point2F> points2D, IList<float> weights, IList<float> knots)
    {
        // The degree argument is reduced by one, so passing 4 gives a cubic curve. Because it is a
        // ulong, passing 0 wraps to the maximum value. The curve's polyline stays in the current
        // segment after the temporary child is deleted.
        HPS.NURBSCurveKit nurbsKit = new HPS.NURBSCurveKit();
        nurbsKit
            .SetWeights(Enumerable.ToArray(weights))
            .SetKnots(Enumerable.ToArray(knots))
            .SetPoints(PointConversions.ToHpsPoints(points2D))
            .SetDegree(degree - 1)
            .SetParameters(start_parameter, end_parameter);

        SegmentKey temporarySegmentKey = m_CurrentSegment.Subsegment();
        HPS.NURBSCurveKey nurbsCurveKey = temporarySegmentKey
            .InsertNURBSCurve(nurbsKit);

        m_CurrentSegment.InsertLineFromGeometry(nurbsCurveKey);
        temporarySegmentKey.Delete();
    }
    #endregion

    #region Draw Circle
    public void InsertCircle(in Point2F ptOrigin, float fRadius)
    {
        // A circle in the XY plane, facing +Z, inserted as geometry.
        HPS.CircleKit circleKit = new HPS.CircleKit();
        circleKit
            .SetCenter(PointConversions.ToHpsPoint(ptOrigin))
            .SetNormal(new HPS.Vector(0, 0, 1))
            .SetRadius(fRadius);

        m_CurrentSegment.InsertCircle(circleKit);
    }
    public void InsertCircleOutline(in Point2F ptOrigin, float fRadius)
    {
        HPS.CircleKit circleKit = new HPS.CircleKit();
        circleKit
            .SetCenter(PointConversions.ToHpsPoint(ptOrigin))
            .SetNormal(new HPS.Vector(0, 0, 1))
            .SetRadius(fRadius);

        // Only the circle's polyline stays in the current segment, using the same temporary-child
        // method as the ellipse outline.
        SegmentKey sacrificedKeyToGetPoints = m_CurrentSegment.Subsegment();
        HPS.CircleKey circleKey = sacrificedKeyToGetPoints.InsertCircle(circleKit);
        m_CurrentSegment.InsertLineFromGeometry(circleKey);
        sacrificedKeyToGetPoints.Delete();
    }
    public void InsertCircleOutlineStyled(in Point2F ptOrigin, float fRadius, LineStyle polygonDisplay, float fHatchingAngle,
        float fHatchingSpacing)
    {
        HPS.CircleKit circleKit = new HPS.CircleKit();
        circleKit
            .SetCenter(PointConversions.ToHpsPoint(ptOrigin))
            .SetNormal(new HPS.Vector(0, 0, 1))
            .SetRadius(fRadius);

        // The polyline is deleted with the temporary child, and only its points are hatched.
        SegmentKey sacrificedKeyToGetPoints = m_CurrentSegment.Subsegment();
        HPS.CircleKey circleKey = sacrificedKeyToGetPoints.InsertCircle(circleKit);

        sacrificedKeyToGetPoints.InsertLineFromGeometry(circleKey).ShowPoints(out var arcs);
        sacrificedKeyToGetPoints.Delete();

        this.DrawHatching(arcs, polygonDisplay, fHatchingAngle, fHatchingSpacing);
    }
    #endregion

    #region Fonts
    private string ResolveFont(string requestedFont)
    {
        // Blank requests and unknown names both return the default font, and unknown names are
        // recorded in UnresolvedFonts. Confirmed names are cached in m_LoadedResources, so later
        // lookups skip the static set.
        if (string.IsNullOrWhiteSpace(requestedFont)) return m_DefaultTextFont;
        if (m_LoadedResources.Contains(requestedFont)) return requestedFont;
        if (ms_KnownResources.Contains(requestedFont))
        {
            m_LoadedResources.Add(requestedFont);
            return requestedFont;
        }
        UnresolvedFonts.Add(requestedFont);
        return m_DefaultTextFont;
    }
    public bool IsFontAvailable(string requestedFont)
    {
        // Same lookup and caching as ResolveFont, but it returns false instead of a fallback. An
        // unknown name is still added to UnresolvedFonts.
        if (string.IsNullOrWhiteSpace(requestedFont)) return false;
        if (m_LoadedResources.Contains(requestedFont)) return true;
        if (ms_KnownResources.Contains(requestedFont))
        {
            m_LoadedResources.Add(requestedFont);
            return true;
        }
        UnresolvedFonts.Add(requestedFont);
        return false;
    }
    #endregion

    /// <summary>
    /// Holds a keyed segment and the matrix it was created with. EmitGeometry compares that matrix
    /// to decide between reuse and the next key index.
    /// </summary>
    private struct SegmentEntry
    {
        public readonly SegmentKey Segment;
        public readonly HPS.MatrixKit Matrix;

        public SegmentEntry(SegmentKey segment, HPS.MatrixKit matrix)
        {
            Segment = segment;
            Matrix = matrix;
        }
    }

    /// <summary>
    /// Standard gives every new segment the m_AnnoDepth range. Layered separates annotation, line
    /// and other kinds and also advances m_NoAnnoDepth.
    /// </summary>
    public enum DepthMode
    {
        Standard = 0,
        Layered = 1,
    }
}
