/*
 * Converts graphics models to PRC files. A 3D model goes through the HPS Exchange PRC exporter,
 * with settings taken from PRCOptions. For 2D documents, GetPrimitivesFromSegment walks the
 * geometry under a segment and turns lines, polygons, circles, ellipses, shells and infinite lines
 * into native creation handles collected in one list. Consecutive polygons of one colour are
 * gathered and written as a single multi-polygon. Consecutive infinite lines that share a clip
 * region are buffered in a HatchingData value and written as one hatching. The static
 * _3DModelMatrix is set by GetPrimitivesFromSegment before it parses any key, and every
 * GetModellingMatrix call during that parse reads it, so these helpers depend on being called in
 * that order.
 */
using HPS;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Media;
using SpinFire.Common.Interfaces;
using SpinFire.Geometry;
using SpinFire.Graphics.Managers;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Export;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.Utilities;

namespace SpinFire.Graphics.Models.Export;
/// <summary>
/// Export PRC model
/// </summary>
public partial class PRCExportModel : ExchangeExportModel
{
    /// <summary>
    /// Drawing name of cad file
    /// </summary>
    const string DrawingName = "Drawing";

    /// <summary>
    /// Drawing view type
    /// </summary>
    const string DrawingViewType = "Drawing View";

    /// <summary>
    /// Solid value of POP patterns
    /// </summary>
    const string SolidValue = "Solid";

    /// <summary>
    /// Thin linewidth
    /// </summary>
    const float Thin = 0.1f;

    /// <summary>
    /// Conversion from mm to dots
    /// </summary>
    const float MillimetersToDots = 0.19685039f;

    /// <summary>
    /// Storing matrix for posible rotation and scalation of 3d object
    /// </summary>
    static MatrixKit _3DModelMatrix;

    /// <summary>
    /// The save file path.
    /// </summary>
    string _saveFilePath;
    /// <summary>
    /// The prc options.
    /// </summary>
    PRCOptions prcOptions;

    /// <summary>
    /// Initializes a new instance of the <see cref="PRCExportModel"/> class.
    /// </summary>
    /// <param name="filePath">The file path.</param>
    /// <param name="prcOptions">The prc options.</param>
    public PRCExportModel(string filePath, PRCOptions prcOptions)
        : base("PRC", new ImportExportOptionsModel("PRC", ImportExportModel.GetSettings<PRCOptions>(prcOptions ?? new PRCOptions())))
    {
        // A null options argument falls back to a default PRCOptions, so Options and OnlyVisible
        // never see null from here.
        Options = prcOptions ?? new PRCOptions();
        _saveFilePath = filePath;
        DisplayName = PRCName;
        ExportModelType = ExportModelType.PRC;
    }

    /// <inheritdoc />
    public PRCOptions Options
    {
        get => prcOptions;
        protected set => prcOptions = value;
    }

    /// <inheritdoc />
    public override bool OnlyVisible { get => Options.OnlyVisible; set => Options.OnlyVisible = value; }

    /// <inheritdoc />
    public override string SaveFilePath { get => _saveFilePath; set => _saveFilePath = value; }

    /// <summary>
    /// Makes a name unique within the set by appending a counter
    /// </summary>
    /// <param name="vssOpenMode">The names already in use.</param>
    /// <param name="vbaOpenMode">The name to make unique.</param>
    static void AddFilePath(ref HashSet<string> vssOpenMode, ref string vbaOpenMode)
    {
        // The bare name is tried first, then "name (1)", "name (2)" and so on, until HashSet.Add
        // succeeds. The chosen name is therefore always left in the set. Trace with "a" and "a
        // (1)" taken: Add("a") fails, so the candidate becomes "a (1)" and the count becomes 1.
        // Add("a (1)") fails, so the candidate becomes "a (2)". Add("a (2)") succeeds.
        var defaultVbaOpenMode = vbaOpenMode;
        var iteratorVbaOpenMode = defaultVbaOpenMode;

        var countFilePath = 0;
        while (true)
        {
            var countFileString = " (" + (countFilePath + 1) + ")";
            var hasUniqueFileString = vssOpenMode.Add(iteratorVbaOpenMode);
            if (hasUniqueFileString)
            {
                // When the bare name was free on the first try, the ref argument already holds it
                // and is left unchanged.
                if (countFilePath > 0)
                {
                    // The returned name is the one just added to the set, so they match.
                    // Example: with "a" and "a (1)" already taken, the result is "a (2)".
                    vbaOpenMode = iteratorVbaOpenMode;
                }
                break;
            }

            iteratorVbaOpenMode = defaultVbaOpenMode + countFileString;
            countFilePath++;
        }
    }

    /// <summary>
    /// Get line color flat
    /// </summary>
    /// <param name="key">The key.</param>
    /// <returns></returns>
    static Color GetLineColor(Key key)
    {
        // A colour is returned only when the owner segment's line material is a plain RGB or RGBA
        // colour. Any other material type, or a missing line colour, gives opaque black.
        var material = key.Owner().GetMaterialMappingControl();
        if (material.ShowLineColor(out var materialType, out var rgbaColor, out _))
        {
            if (materialType == Material.Type.RGBAColor || materialType == Material.Type.RGBColor)
            {
                return ColorConversions.ToMediaColor(rgbaColor);
            }
        }
        return Colors.Black;
    }

    /// <summary>
    /// Comparer for 2d Points array
    /// </summary>
    static bool CompareClipRegions(Point[][] first, Point[][] second)
    {
        // A null on either side counts as a mismatch, even when both are null. The hatching buffer
        // starts with a single null region, so the first infinite line of a segment always starts
        // a new group.
        if (first == null || second == null)
        {
            return false;
        }

        if (first.Length != second.Length)
        {
            return false;
        }

        for (var i = 0; i < first.Length; i++)
        {
            if (first[i] == null || second[i] == null)
            {
                return false;
            }

            if (first[i].Length != second[i].Length)
            {
                return false;
            }

            // Points are compared element by element with their default equality, so regions match
            // only when every coordinate is exactly equal.
            if (!first[i].SequenceEqual(second[i]))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Get line width for key
    /// </summary>
    /// <param name="key">The key.</param>
    static float GetLineWidth(Key key)
    {
        // Thin is the value used when the unit is neither object space nor points. Example: a
        // weight of 50 in object space becomes 0.5, and a weight of 2 in points becomes about
        // 0.394.
        var lineWidth = Thin;
        var lineAttribute = key.Owner().GetLineAttributeControl();
        if (lineAttribute.ShowWeight(out lineWidth, out var lineWidthUnit))
        {
            switch (lineWidthUnit)
            {
                case Line.SizeUnits.ObjectSpace:
                    lineWidth /= 100;
                    break;
                case Line.SizeUnits.Points:
                    lineWidth *= MillimetersToDots;
                    break;
                default:
                    lineWidth = Thin;
                    break;
            }
        }

        return lineWidth;
    }

    /// <summary>
    /// Get local modelling matrix
    /// </summary>
    /// <param name="key">The key.</param>
    static MatrixKit GetModellingMatrix(Key key)
    {
        // The owner segment's local matrix is combined with the matrix stored by the last
        // GetPrimitivesFromSegment call, so every point it transforms carries both the A and B
        // segment transforms.
        key.Owner().ShowModellingMatrix(out var localModelMatrix);
        return localModelMatrix.Multiply(_3DModelMatrix);
    }

    /// <summary>
    /// Parse data structure for line patterns
    /// </summary>
    /// <param name="key">The key.</param>
    /// <param name="linePatternData">The line pattern data.</param>
    static void GetLinePatternData(SegmentKey key, ref LinePatternData linePatternData)
    {
        // The flag is cleared first, so a reused struct never keeps a stale true when the
        // portfolio lookup fails.
        linePatternData.IsLinePatternDataAvailable = false;
        if (!key.GetPortfolioControl().ShowTop(out var portfolioKey))
        {
            return;
        }

        if (portfolioKey.ShowAllLinePatternDefinitions(out var linePatternDefinitions))
        {
            linePatternData.LinePatterns = linePatternDefinitions;

            // An empty definition array is stored but still leaves the data marked unavailable, so
            // GetLinePattern returns false straight away.
            if (linePatternData.LinePatterns.Length != 0)
            {
                linePatternData.IsLinePatternDataAvailable = true;
            }
        }
    }

    /// <summary>
    /// Get line pattern for key. Only lines with a non solid pattern
    /// </summary>
    /// <param name="key">The key.</param>
    /// <param name="linePatternData">The line pattern data.</param>
    /// <param name="segmentSize">The segment size.</param>
    static bool GetLinePattern(Key key, LinePatternData linePatternData, out uint segmentSize)
    {
        // segmentSize is zero on every false return. Only a successful helper call gives it a
        // value.
        segmentSize = 0;

        if (!linePatternData.IsLinePatternDataAvailable)
        {
            return false;
        }

        var segmentKey = key.Owner();
        var hasLineLayout = false;
        if (segmentKey.GetLineAttributeControl().ShowPattern(out var lineLayout, out _))
        {
            // A line without a pattern, or with the Solid pattern, is not treated as patterned.
            hasLineLayout = lineLayout != SolidValue;
        }
        if (!hasLineLayout)
        {
            return false;
        }

        var patterns = new List<float>();
        // Every definition whose name matches the line's pattern adds the sizes of its first
        // parallel's elements. Example: a matching "Dashed" definition with elements of size 3 and
        // 1 gives the list [3, 1].
        for (var i = 0; i < linePatternData.LinePatterns.Length; i++)
        {
            var patternName = linePatternData.LinePatterns[i].Name();
            if (patternName == SolidValue)
            {
                continue;
            }

            if (lineLayout != patternName)
            {
                continue;
            }
            linePatternData.LinePatterns[i].Show(out var linePatternDefinition);

            if (!linePatternDefinition.ShowParallels(out var linePatternParallels))
            {
                // A matched definition without parallels, or any element without a size, rejects
                // the whole pattern rather than exporting a partial one.
                return false;
            }
            if (linePatternParallels.Length == 0)
            {
                continue;
            }
            linePatternParallels[0].ShowBody(out var linePatternElements);
            for (var j = 0; j < linePatternElements.Length; j++)
            {
                if (linePatternElements[j].ShowSize(out var size, out _))
                {
                    patterns.Add(size);
                }
                else
                {
                    return false;
                }
            }
        }
        // The helper takes a string by ref, and its output is not used here.
        string emptyString = default;
        // The collected sizes are matched by LinePatternHelper, which supplies the pattern index
        // through segmentSize. No collected sizes means no pattern.
        return patterns.Count > 0 && LinePatternHelper.GetLinePatternIndexAndMatching(patterns.ToArray(), ref segmentSize, ref emptyString);
    }

    /// <summary>
    /// Get faceting color from key
    /// </summary>
    /// <param name="key">The key.</param>
    static Color GetFacingColor(Key key)
    {
        // The diffuse face colour is read instead of the line colour. The fallbacks work as in
        // GetLineColor, giving black for non-colour materials.
        var material = key.Owner().GetMaterialMappingControl();
        if (material.ShowFaceChannel(Material.Channel.DiffuseColor, out var materialType, out var rgbaColor, out _, out _))
        {
            if (materialType == Material.Type.RGBAColor || materialType == Material.Type.RGBColor)
            {
                return ColorConversions.ToMediaColor(rgbaColor);
            }
        }
        return Colors.Black;
    }

    /// <summary>
    /// Parse data structure from segment to primitives for 2d export
    /// </summary>
    /// <param name="segmentKeyA">The segment key a.</param>
    /// <param name="segmentKeyB">The segment key b.</param>
    /// <param name="linePatternData">The line pattern data.</param>
    /// <param name="scale">The scale.</param>
    /// <param name="creationHandles">The creation handles.</param>
    static void GetPrimitivesFromSegment(
        SegmentKey segmentKeyA,
        SegmentKey segmentKeyB,
        LinePatternData linePatternData,
        float scale,
        ref List<nint> creationHandles)
    {
        // The hatching buffer starts with zero lines, Thin width, one null clip region and empty
        // point lists. The ref calls below update this same value throughout the walk.
        HatchingData hatchingData = new(0, Thin, false, 0, new Point[1][], null, Colors.Black, new List<Point>(), new List<Point>());

        // Texture data is collected at the first shell and reused for the rest of the walk. While
        // collection keeps failing, every later shell retries it with fresh lists.
        var shellTextureDataCollected = false;

        List<string> textureDefinitionNames = null, textureDefinitionSources = null, imageDefinitionNames = null;
        List<TextureHelper.TextureData> textures = null;

        var polyPointsFiltered = new List<List<Point3D>>();
        // Holds the colour of the polygons currently gathered in polyPointsFiltered, so a change
        // of colour can close the group.
        var lastPolyColor = Color.FromArgb(0, 0, 0, 0);

        // Geometry is searched under segmentKeyB and its subsegments. Material, line and
        // visibility data are read from each key's owner.
        segmentKeyB.Find(Search.Type.Geometry, Search.Space.Subsegments, out var searchResults);
        var searchResultsIterator = searchResults.GetIterator();

        segmentKeyB.ShowModellingMatrix(out var segmentBModellingMatrix);
        segmentKeyA.ShowModellingMatrix(out var matrix);
        // The A and B modelling matrices are combined and stored in the static field before any
        // key is parsed. GetModellingMatrix depends on this value.
        matrix.MultiplyAndAssign(segmentBModellingMatrix);

        _3DModelMatrix = matrix;
        while (searchResultsIterator.IsValid())
        {
            var key = searchResultsIterator.GetItem();

            // Empty keys and keys without an owner are skipped, because the parse helpers call
            // Owner() on them.
            if (!key.Empty() && key.HasOwner())
            {
                var extractedKeyData = IntPtr.Zero;
                // Key types not listed here produce no output. They still close any open polygon
                // group or hatching group below.
                switch (key.Type())
                {
                    case HPS.Type.LineKey:
                        ParsePatternLine(new LineKey(key), linePatternData, scale, out extractedKeyData);
                        break;
                    case HPS.Type.PolygonKey:
                        // When the colour changes, this call itself writes the previous polygon
                        // group and returns that handle through extractedKeyData.
                        ParsePatternPolygon(new PolygonKey(key), scale, ref polyPointsFiltered, ref lastPolyColor, out extractedKeyData);
                        break;
                    case HPS.Type.InfiniteLineKey:
                        // Infinite lines produce no handle directly. They are buffered in
                        // hatchingData and added to creationHandles when their group is written.
                        ParsePatternInfiniteLine(new InfiniteLineKey(key), linePatternData, scale, ref hatchingData, ref creationHandles);
                        break;
                    case HPS.Type.CircleKey:
                        Extract2DFilledCircle(segmentKeyB, new CircleKey(key), scale, out extractedKeyData);
                        break;
                    case HPS.Type.EllipseKey:
                        Extract2DFilledEllipse(segmentKeyB, new EllipseKey(key), scale, out extractedKeyData);
                        break;
                    case HPS.Type.ShellKey:
                        var shellKey = new ShellKey(key);
                        // Texture definitions are read from segmentKeyA's portfolio, not from
                        // segmentKeyB's.
                        if (!shellTextureDataCollected)
                        {
                            textureDefinitionNames = new List<string>();
                            textureDefinitionSources = new List<string>();
                            imageDefinitionNames = new List<string>();
                            textures = new List<TextureHelper.TextureData>();
                            shellTextureDataCollected = ParseShellTextureDefinitions(segmentKeyA, shellKey, ref textureDefinitionNames, ref textureDefinitionSources, ref imageDefinitionNames, ref textures);
                        }
                        if (shellTextureDataCollected)
                        {
                            // A shell is exported as a textured localized polygon when possible.
                            // When no matching texture is found, it falls back to plain coloured
                            // polygons.
                            if (!ParseLocalizedShell(shellKey, scale, textureDefinitionNames, textureDefinitionSources, imageDefinitionNames, textures, out extractedKeyData))
                            {
                                ParsePatternShell(new ShellKey(key), scale, out extractedKeyData);
                            }
                        }
                        else
                        {
                            ParsePatternShell(new ShellKey(key), scale, out extractedKeyData);
                        }
                        break;
                }
                
                // Any key that is not a polygon ends the current polygon run, so only consecutive
                // polygons can share one multi-polygon. The run's handle is added before the
                // current key's handle, which keeps drawing order.
                if (polyPointsFiltered.Count > 0 && key.Type() != HPS.Type.PolygonKey)
                {
                    // If current key is not a polygon, finish all gathered polygons
                    if( ExtractGatheredPolygonPoints(ref polyPointsFiltered, lastPolyColor, out var extractedPolygons) )
                    {
                        creationHandles.Add(extractedPolygons);
                    }
                }

                // Any key that is not an infinite line ends the current hatching group, so a
                // hatching only ever combines consecutive infinite lines.
                if (key.Type() != HPS.Type.InfiniteLineKey)
                {
                    FinishInfiniteLines(scale, ref hatchingData, ref creationHandles);
                }

                // Zero means the helper created nothing, for example hidden faces, failed point
                // reads or a colour that could not be converted.
                if (extractedKeyData != IntPtr.Zero)
                {
                    creationHandles.Add(extractedKeyData);
                }
            }
            searchResultsIterator.Next();
        }

        // Finish all the gathered lines
        FinishInfiniteLines(scale, ref hatchingData, ref creationHandles);

        // Finish all the gathered polygons at the end of the iteration
        if (polyPointsFiltered.Count > 0 && ExtractGatheredPolygonPoints(ref polyPointsFiltered, lastPolyColor, out var extractedPolygon))
        {
            // After this step the handle list is reversed, so the last primitive found comes
            // first.
            creationHandles.Add(extractedPolygon);
        }

        // Reverse the order
        creationHandles.Reverse();
    }

    /// <summary>
    /// Parse polygon from 3d data
    /// </summary>
    /// <param name="polygonKey">The polygon key.</param>
    /// <param name="scale">The scale.</param>
    /// <param name="previousPolygons">The previous polygons.</param>
    /// <param name="lastCreatedPolygonColor">The last created polygon color.</param>
    /// <param name="createdDrawingContainer">The created drawing container.</param>
    static void ParsePatternPolygon(PolygonKey polygonKey, float scale, ref List<List<Point3D>> previousPolygons, ref Color lastCreatedPolygonColor, out nint createdDrawingContainer)
    {
        // Stays zero unless a colour change forces the previous group to be written. Example: red,
        // red, then blue writes the two red polygons as one handle when the blue one arrives, and
        // the blue polygon starts a new group.
        createdDrawingContainer = IntPtr.Zero;
        var polyColor = GetFacingColor(polygonKey);
        if (previousPolygons.Count > 0 && polyColor != lastCreatedPolygonColor)
        {
            // If polygon is created with new color finish previous polygons
            ExtractGatheredPolygonPoints(ref previousPolygons, lastCreatedPolygonColor, out createdDrawingContainer);
        }

        // The previous group may already have been written even when this polygon has no points
        // and is dropped.
        if (!polygonKey.ShowPoints(out var vertices))
        {
            return;
        }

        if (!CollectPolygonFaceFromPrimitive(polygonKey, scale, vertices, ref previousPolygons))
        {
            return;
        }
        // The colour is recorded only after the polygon has been added, so a rejected polygon does
        // not change the group colour.
        lastCreatedPolygonColor = polyColor;
    }

    /// <summary>
    /// Parse shell with 2d data
    /// </summary>
    /// <param name="shellKey">The shell key.</param>
    /// <param name="scale">The scale.</param>
    /// <param name="createdDrawingContainer">The created drawing container.</param>
    static void ParsePatternShell(ShellKey shellKey, float scale, out nint createdDrawingContainer)
    {
        // The face list holds a vertex count followed by that many vertex indices, and a negative
        // count marks a hole.
        createdDrawingContainer = IntPtr.Zero;
        if (!shellKey.ShowPoints(out var vertices) || !shellKey.ShowFacelist(out var faceIndices))
        {
            return;
        }

        var hasHoles = false;
        var polyPoints = new List<List<Point3D>>();
        for (var i = 0; i < faceIndices.Length; i++)
        {
            // The post-increment moves i to the first index of this face. Together with the i +=
            // faceLength - 1 below and the loop's own i++, i lands on the next count. Example:
            // [3,0,1,2,-3,3,4,5] reads count 3 at 0 and count -3 at 4, and the loop stops at 8.
            var faceLength = faceIndices[i++];
            if (faceLength < 0)
            {
                // HPS specific: holes in shell described as negative numbers
                faceLength = Math.Abs(faceLength);
                hasHoles = true;
            }

            var polygonPoint = new Point[faceLength];
            var p3dIndex = 0;
            for (var j = i; j < i + faceLength; j++)
            {
                polygonPoint[p3dIndex++] = vertices[faceIndices[j]];
            }

            // One face that cannot be collected abandons the whole shell, and no handle is
            // returned.
            if (!CollectPolygonFaceFromPrimitive(shellKey, scale, polygonPoint, ref polyPoints))
            {
                return;
            }

            i += faceLength - 1;
        }

        var shellColor = GetFacingColor(shellKey);

        // HPS specific: two or more polygons describe a top face in hps shell, the rest describes a holes poopulated in that area
        WritePolygons(ref polyPoints, hasHoles && polyPoints.Count > 1 ? ExchangeHelper.Poly3dTessType.Concave : ExchangeHelper.Poly3dTessType.Convex, shellColor, out createdDrawingContainer);
    }

    /// <summary>
    /// Try extract gathered polygons
    /// </summary>
    static bool ExtractGatheredPolygonPoints(ref List<List<Point3D>> polyPoints, Color color, out nint creationHandle)
    {
        // Gathered polygon runs are always written with convex tessellation.
        return WritePolygons(ref polyPoints, ExchangeHelper.Poly3dTessType.Convex, color, out creationHandle);
    }

    /// <summary>
    /// Extract polygons to list of lists of points
    /// </summary>
    static bool WritePolygons(ref List<List<Point3D>> inputPolygons, ExchangeHelper.Poly3dTessType tesselationType, Color color, out nint creationHandle)
    {
        // Empty input, or a colour that ColorHelper cannot convert, returns false without touching
        // the list.
        creationHandle = IntPtr.Zero;
        if (inputPolygons.Count == 0)
        {
            return false;
        }

        if (ColorHelper.ConvertColor(color, out var argbValue, out var colorName))
        {
            ExchangeHelper.CreateMultiPolygon(inputPolygons.Select(x => x.ToArray()).ToArray(), tesselationType, argbValue, ref creationHandle, ref colorName);
        }
        else
        {
            return false;
        }

        // Once the create call has run, the list is cleared even if no handle came back. The
        // caller's buffer is then empty for the next group.
        inputPolygons.Clear();

        return creationHandle != IntPtr.Zero;
    }

    /// <summary>
    /// Extract 2d filled circle
    /// </summary>
    /// <param name="segmentKey">The segment key.</param>
    /// <param name="circleKey">The circle key.</param>
    /// <param name="scale">The scale.</param>
    /// <param name="createdDrawingFilledArea">The created drawing filled area.</param>
    public static void Extract2DFilledCircle(SegmentKey segmentKey, CircleKey circleKey, float scale, out nint createdDrawingFilledArea)
    {
        // A circle whose owner has face visibility explicitly off is skipped. A missing visibility
        // setting does not skip it.
        createdDrawingFilledArea = IntPtr.Zero;
        // Get visibility data
        if (circleKey.Owner().ShowVisibility(out var visibilityData) && visibilityData.ShowFaces(out var isVisible) && !isVisible)
        {
            return;
        }

        // Subsegment circle primitive for getting points
        var subsegment = segmentKey.Subsegment();
        // The circle is copied as a polyline into a temporary subsegment, only to read its sampled
        // outline points. The subsegment is deleted at the end.
        var subcircleKey = subsegment.InsertLineFromGeometry(circleKey);

        if (subcircleKey.ShowPoints(out var circlePointArray))
        {
            var polyPoints = new List<List<Point3D>>();
            if (!CollectPolygonFaceFromPrimitive(circleKey, scale, circlePointArray, ref polyPoints))
            {
                return;
            }

            var circleColor = GetFacingColor(circleKey);

            // The outline is written as one convex filled polygon in the circle's diffuse face
            // colour.
            WritePolygons(ref polyPoints, ExchangeHelper.Poly3dTessType.Convex, circleColor, out createdDrawingFilledArea);

        }
        subsegment.Delete();
    }

    /// <summary>
    /// Extract 2d filled ellipse
    /// </summary>
    /// <param name="segmentKey">The segment key.</param>
    /// <param name="ellipseKey">The ellipse key.</param>
    /// <param name="scale">The scale.</param>
    /// <param name="createdDrawingFilledArea">The created drawing filled area.</param>
    public static void Extract2DFilledEllipse(SegmentKey segmentKey, EllipseKey ellipseKey, float scale, out nint createdDrawingFilledArea)
    {
        // Works like Extract2DFilledCircle but for an ellipse: faces explicitly hidden are
        // skipped, and the outline comes from a temporary polyline copy.
        createdDrawingFilledArea = IntPtr.Zero;
        // Get visibility data
        if (ellipseKey.Owner().ShowVisibility(out var visibilityData) && visibilityData.ShowFaces(out var isVisible) && !isVisible)
        {
            return;
        }

        // Subsegment ellipse primitive for getting points
        var subsegment = segmentKey.Subsegment();
        var subellipseKey = subsegment.InsertLineFromGeometry(ellipseKey);

        if (subellipseKey.ShowPoints(out var ellipsePointArray))
        {
            var polyPoints = new List<List<Point3D>>();
            if (!CollectPolygonFaceFromPrimitive(ellipseKey, scale, ellipsePointArray, ref polyPoints))
            {
                return;
            }

            var ellipseColor = GetFacingColor(ellipseKey);

            // The sampled ellipse outline becomes one convex filled polygon in the ellipse's
            // diffuse face colour.
            WritePolygons(ref polyPoints, ExchangeHelper.Poly3dTessType.Convex, ellipseColor, out createdDrawingFilledArea);

        }
        subsegment.Delete();
    }

    /// <summary>
    /// Parse infinite line - special colun, hatching moved as texture 
    /// </summary>
    /// <param name="lineKey">The key.</param>
    /// <param name="linePatternData">The line pattern data.</param>
    /// <param name="scale">The scale.</param>
    /// <param name="hatchingData">The hatching data.</param>
    /// <param name="creationHandles">The creation handles.</param>
    static void ParsePatternInfiniteLine(InfiniteLineKey lineKey, LinePatternData linePatternData, float scale, ref HatchingData hatchingData, ref List<nint> creationHandles)
    {
        // Rays are not exported. Other infinite-line types are gathered as hatching strokes.
        lineKey.ShowType(out var lineType);

        if (lineType == InfiniteLine.Type.Ray)
        {
            return;
        }

        if (!lineKey.ShowFirst(out var firstPoint) || !lineKey.ShowSecond(out var secondPoint))
        {
            return;
        }

        // infinite lines could have clip regions sometimes, group it by them
        if (!lineKey.Owner().GetDrawingAttributeControl().ShowClipRegion(out var pointss, out _, out _))
        {
            // A line without a clip region is dropped, because the hatching area is taken from the
            // clip region.
            return;
        }

        // If clip region is different or new create buffer data
        if (!CompareClipRegions(hatchingData.LastHatchingClipRegions, pointss))
        {
            FinishInfiniteLines(scale, ref hatchingData, ref creationHandles);
            hatchingData.InfiniteLineCount = 0;
        }

        var key = new Key(lineKey);
        // The endpoints are brought into the same space as the rest of the export by the owner's
        // matrix combined with the stored segment matrix.
        var transform = GetModellingMatrix(key);
        firstPoint = transform.Transform(firstPoint);
        secondPoint = transform.Transform(secondPoint);

        // Width, pattern, clip region, transform and colour are overwritten by every line, so a
        // group is written with the attributes of its last line. Only the endpoints accumulate.
        hatchingData.LastLineWidth = GetLineWidth(lineKey);
        hatchingData.LastHasLinePattern = GetLinePattern(lineKey, linePatternData, out var segmentIndex);
        hatchingData.LastLinePatternIndex = segmentIndex;
        hatchingData.LastHatchingClipRegions = pointss;
        hatchingData.LastHatchingTransformationMatrix = transform;
        hatchingData.LastHatchingColor = GetLineColor(key);
        hatchingData.LastHatchingLineFirstPoints.Add(firstPoint);
        hatchingData.LastHatchingLineSecondPoints.Add(secondPoint);
        hatchingData.InfiniteLineCount++;
    }

    /// <summary>
    /// Write all gathered lines as one hatching texture
    /// </summary>
    /// <param name="hatchingData">The hatching data.</param>
    /// <param name="fileZoom">The file zoom.</param>
    /// <param name="viewCenter">The view center.</param>
    /// <param name="viewSize">The view size.</param>
    /// <param name="creationHandle">The creation handle.</param>
    static bool WriteHatching(ref HatchingData hatchingData, double fileZoom, Point3D viewCenter, Point2D viewSize, out nint creationHandle)
    {
        // The hatching area is made of the buffered clip-region polygons, transformed by the last
        // line's matrix. Null region entries are skipped.
        creationHandle = IntPtr.Zero;
        if (hatchingData.LastHatchingClipRegions.Length == 0)
        {
            return false;
        }

        var segmentCliplength = hatchingData.LastHatchingClipRegions.Length;
        var verticesPerPolygon = new List<List<Point3D>>();
        for (var i = 0; i < segmentCliplength; i++)
        {
            if (hatchingData.LastHatchingClipRegions[i] != null)
            {
                verticesPerPolygon.Add(new List<Point3D>(PointConversions.ToPoint3DList(hatchingData.LastHatchingTransformationMatrix.Transform(hatchingData.LastHatchingClipRegions[i]))));
            }
        }

        // ColorHelper maps the colour, width, zoom, view and pattern to a layer id and material
        // name. If it fails, nothing is written.
        if (ColorHelper.GetHatchingIndex(hatchingData.LastHatchingColor, hatchingData.LastLineWidth, fileZoom, viewCenter, viewSize, hatchingData.LastHasLinePattern, hatchingData.LastLinePatternIndex, out var focusedLayerID, out var matName))
        {
            foreach (var hatchingVertices in verticesPerPolygon)
            {
                // Each clip loop is closed by repeating its first point when it is still open.
                if (!ExportExtensions.IsClosedLoop(hatchingVertices))
                {
                    hatchingVertices.Add(hatchingVertices[0]);
                }
            }

            if (!ExchangeHelper.CreateHatchingPolygon(verticesPerPolygon.Select(x => x.ToArray()).ToArray(), focusedLayerID, ref creationHandle, ref matName))
            {
                return false;
            }
        }
        else
        {
            return false;
        }

        return creationHandle != IntPtr.Zero;
    }

    /// <summary>
    /// Get texture from cad file
    /// </summary>
    /// <param name="portfolioKey">The portfolio key.</param>
    /// <param name="shellPatternKey">The shell pattern key.</param>
    /// <param name="textureDefinitionNames">The texture definition names.</param>
    /// <param name="textureDefinitionSources">The texture definition sources.</param>
    /// <param name="imageDefinitionNames">The image definition names.</param>
    /// <param name="textures">The textures.</param>
    static bool ParseShellTextureDefinitions(SegmentKey portfolioKey, ShellKey shellPatternKey, ref List<string> textureDefinitionNames, ref List<string> textureDefinitionSources, ref List<string> imageDefinitionNames, ref List<TextureHelper.TextureData> textures)
    {
        // Shells without vertex parameters cannot be textured, so collection stops before anything
        // is read.
        if (!shellPatternKey.ShowVertexParameters(out var _, out var _))
        {
            return false;
        }

        portfolioKey.GetPortfolioControl().ShowTop(out var top);

        if (top.ShowAllTextureDefinitions(out var allTextureDefinitions))
        {
            foreach (var textureDefinition in allTextureDefinitions)
            {
                // Texture names and sources are appended in step, so the same index links a name
                // to its source.
                textureDefinitionNames.Add(textureDefinition.Name());

                textureDefinition.ShowSource(out var source);

                textureDefinitionSources.Add(source);
            }
        }
        else
        {
            return false;
        }

        if (!top.ShowAllImageDefinitions(out var allImageDefinitions))
        {
            return false;
        }

        foreach (var imageDefinition in allImageDefinitions)
        {
            // Image names and the textures list are appended in step, so an image name's index is
            // also its texture's index.
            imageDefinitionNames.Add(imageDefinition.Name());
            imageDefinition.Show(out var imageKit);
            imageKit.ShowSize(out var width, out var height);
            imageKit.ShowFormat(out var format);
            // Each texture gets a 4-byte-per-pixel buffer, filled below in blue, green, red, alpha
            // order with alpha always set to 255.
            textures.Add(new TextureHelper.TextureData(width, height, new byte[width * height * 4]));
            var ind = textures.Count - 1;
            var write = 0;
            if (format != Image.Format.Grayscale)
            {
                imageKit.Convert(Image.Format.RGBA);
                imageKit.ShowData(out var data);
                for (uint i = 0u; i < height; i++)
                {
                    for (uint j = 0u; j < width; j++)
                    {
                        // Source rows are read from the bottom up, so the image is flipped
                        // vertically. Example: with height 2, output row 0 comes from source row
                        // 1, starting at byte (1*width + j)*4.
                        var index = ((height - 1 - i) * width + j) * 4;
                        var alpha = data[index + 3];
                        if (alpha != 255)
                        {
                            // A pixel that is not fully opaque is passed to ClampColorAlpha with
                            // its RGB, white and its alpha. The result is stored as an opaque
                            // pixel.
                            var argbConvertedColor = ExportExtensions.ClampColorAlpha(Color.FromRgb(data[index], data[index + 1], data[index + 2]), Color.FromRgb(255, 255, 255), alpha);
                            textures[ind].Data[write++] = argbConvertedColor.B;
                            textures[ind].Data[write++] = argbConvertedColor.G;
                            textures[ind].Data[write++] = argbConvertedColor.R;
                            textures[ind].Data[write++] = 255;
                        }
                        else
                        {
                            textures[ind].Data[write++] = data[index + 2];
                            textures[ind].Data[write++] = data[index + 1];
                            textures[ind].Data[write++] = data[index];
                            textures[ind].Data[write++] = 255;
                        }
                    }
                }
            }
            else
            {
                // Grayscale data has one byte per pixel, which is copied into blue, green and red.
                imageKit.ShowData(out var data2);
                for (uint m = 0u; m < height; m++)
                {
                    for (uint n = 0u; n < width; n++)
                    {
                        var c = data2[((int)height - 1 - (int)m) * (int)width + (int)n];
                        textures[ind].Data[write++] = c;
                        textures[ind].Data[write++] = c;
                        textures[ind].Data[write++] = c;
                        textures[ind].Data[write++] = 255;
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Parse shell with 3d data
    /// </summary>
    /// <param name="shellKey">The shell key.</param>
    /// <param name="scale">The scale.</param>
    /// <param name="textureDefinitionNames">The texture definition names.</param>
    /// <param name="textureDefinitionSources">The texture definition sources.</param>
    /// <param name="imageDefinitionNames">The image definition names.</param>
    /// <param name="textures">The textures.</param>
    /// <param name="creationHandle">The creation handle.</param>
    static bool ParseLocalizedShell(ShellKey shellKey, float scale, List<string> textureDefinitionNames, List<string> textureDefinitionSources, List<string> imageDefinitionNames, List<TextureHelper.TextureData> textures, out nint creationHandle)
    {
        // With no decoded textures, the shell is left to the plain polygon path in the caller.
        creationHandle = IntPtr.Zero;
        if (textures.Count == 0)
        {
            return false;
        }

        Point2D viewSize;
        float width, height;
        Material.Type diffuseColorType;
        RGBAColor diffuseColorRgba;
        string diffuseTextureDefinitionName;
        float diffuseTextureBrightness;
        // Only shells whose owner maps a diffuse texture on channel 0 are handled. That texture's
        // definition name is used for the lookup below.
        if (shellKey.Owner().GetMaterialMappingControl().ShowFaceChannel(Material.Channel.DiffuseTexture, 0uL, out diffuseColorType, out diffuseColorRgba, out diffuseTextureDefinitionName, out diffuseTextureBrightness))
        {
            if (!shellKey.ShowPoints(out var points))
            {
                return false;
            }

            // The shell's x and y bounding box sets the texture's size and anchor corner.
            var minX = float.MaxValue;
            var maxX = float.MinValue;
            var minY = float.MaxValue;
            var maxY = float.MinValue;

            foreach (var point in points)
            {
                var x = point.x;
                var y = point.y;

                // Check for some bounding box corrections
                if (x < minX)
                {
                    minX = x;
                }
                if (x > maxX)
                {
                    maxX = x;
                }

                if (y < minY)
                {
                    minY = y;
                }
                if (y > maxY)
                {
                    maxY = y;
                }
            }

            var modellingMatrix = GetModellingMatrix(shellKey);
            // Matrix entries 0 and 5 are used as the x and y scales. Any rotation or shear in the
            // matrix is not considered.
            modellingMatrix.ShowElement(0uL, out var scaleX);
            modellingMatrix.ShowElement(5uL, out var scaleY);
            var sizedX = minX;
            // With a negative y scale, the anchor becomes maxY, which maps to the lower edge after
            // transform. Example: y from 0 to 10 with scale -1 maps the anchor 10 to -10, the
            // bottom of the transformed range.
            var sizedY = scaleY < 0 ? maxY : minY;
            scaleY = Math.Abs(scaleY);

            // Example: x from 0 to 20 with scale 2 and an x scale of 0.5 gives a width of 20.
            width = (maxX - minX) * scale * scaleX;
            height = (maxY - minY) * scale * scaleY;

            // viewSize here holds the x and y of the transformed, scaled anchor corner, and is
            // passed to CreateLocalizedPolygon as its position argument.
            var centerPoint = modellingMatrix.Transform(new Point(sizedX, sizedY, 0f)) * scale;
            viewSize = new Point2D(centerPoint.x, centerPoint.y);
        }
        else
        {
            return false;
        }

        var textureDefinitionEmptyString = string.Empty;

        // The texture definition's source name links it to an image definition. A texture that is
        // not found, or has an empty source, sends the shell back to the plain path.
        for (var i = 0; i < textureDefinitionNames.Count; i++)
        {
            if (textureDefinitionNames[i] == diffuseTextureDefinitionName)
            {
                textureDefinitionEmptyString = textureDefinitionSources[i];
                break;
            }
        }

        if (string.IsNullOrEmpty(textureDefinitionEmptyString))
        {
            return false;
        }

        var imageDefinitionIndex = -1;
        for (var i = 0; i < imageDefinitionNames.Count; i++)
        {
            if (imageDefinitionNames[i] == textureDefinitionEmptyString)
            {
                imageDefinitionIndex = i;
                break;
            }
        }

        if (imageDefinitionIndex == -1)
        {
            return false;
        }
        // Works because textures were appended in the same order as imageDefinitionNames.
        var data = textures[imageDefinitionIndex];

        var point2D = new Point2D(width, height);
        string emptyString = default;

        // The helper takes a string by ref, and its output is not used here.
        return TextureHelper.CreateLocalizedPolygon(data, point2D, viewSize, ref creationHandle, ref emptyString);
    }

    /// <inheritdoc />
    public override bool ExportFile(Graphics3DModel graphics3DModel, out string errorMessage, CancellationToken cancellationToken = default)
    {
        // A 3D model goes straight to the PRC exporter. HPS IOExceptions are already caught inside
        // ExportFile3D.
        return ExportFile3D(graphics3DModel, out errorMessage, cancellationToken);
    }

    /// <inheritdoc />
    public override bool ExportFile(GraphicsModel graphicsModel, out string errorMessage, CancellationToken cancellationToken = default)
    {
        try
        {
            // 2D documents take the drawing path. Any other type is cast to Graphics3DModel, and
            // an HPS IOException from either path becomes the error message.
            if (graphicsModel.Type == DocumentType.Document2D)
            {
                return ExportFile2D(graphicsModel as Graphics2DModel, out errorMessage);
            }
            return ExportFile3D(graphicsModel as Graphics3DModel, out errorMessage, cancellationToken);
        }
        catch (HPS.IOException ex)
        {
            errorMessage = ex.Message;
            return false;
        }
    }

    /// <summary>
    /// Exports 3D model async
    /// </summary>
    /// <param name="graphics3DModel">The 3D graphics model.</param>
    /// <param name="errorMessage">The error message.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    public bool ExportFile3D(Graphics3DModel graphics3DModel, out string errorMessage, CancellationToken cancellationToken = default)
    {
        errorMessage = string.Empty;
        // The exporter starts from its defaults, and only these four settings are taken from
        // PRCOptions.
        var options = HPS.Exchange.ExportPRCOptionsKit.GetDefault();

        options.SetAttributeRemoval(Options.AttributeRemoval);
        options.SetBRepCompression(Options.BRepCompression);
        options.SetBRepRemoval(Options.BRepRemoval);
        options.SetTessellationCompression(this.Options.TessellationCompression);

        // Cancellation is checked here before export starts. After that, it takes effect only
        // through WaitForNotifier.
        if (cancellationToken.IsCancellationRequested)
        {
            return false;
        }

        try
        {
            // With OnlyVisible set, the CAD model is requested with only visible parts. The
            // notifier wait reports failure or cancellation through errorMessage.
            if (!NotifierManager.WaitForNotifier(HPS.Exchange.File.ExportPRC(graphics3DModel.GetExchangeCADModel(Options.OnlyVisible), SaveFilePath, options), cancellationToken, out errorMessage))
            {
                return false;
            }
        }
        catch (HPS.IOException ex)
        {
            errorMessage = ex.Message;
            return false;
        }

        return true;
    }

    /// <inheritdoc/>
    public override void UpdateOptionModel(OptionModel changedOptionModel)
    {
        // The base class applies the changed option first, so UpdateOptions then receives a
        // PRCOptions that is already updated.
        base.UpdateOptionModel(changedOptionModel);
        this.UpdateOptions(this.Options);
    }

    /// <summary>
    /// Line pattern data
    /// </summary>
    public struct LinePatternData
    {
        /// <summary>
        /// The value is filled by ref in GetLinePatternData. GetLinePattern receives a copy, which
        /// is enough because it only reads it.
        /// </summary>
        private bool _isLinePatternDataAvailable;

        private LinePatternDefinition[] _linePatterns;
        
        /// <summary>
        /// Gets or sets a value indicating whether this instance is line pattern data available.
        /// </summary>
        public bool IsLinePatternDataAvailable
        {
            readonly get => _isLinePatternDataAvailable;
            set => _isLinePatternDataAvailable = value;
        }
        /// <summary>
        /// Gets or sets the line patterns.
        /// </summary>
        public LinePatternDefinition[] LinePatterns
        {
            readonly get => _linePatterns;
            set => _linePatterns = value;
        }
    }

    /// <summary>
    /// Hatching data for calculating hatchings from infinite lines
    /// </summary>
    public struct HatchingData
    {
        /// <summary>
        /// The number of lines in the open hatching group, reset when the clip region changes.
        /// Because this is a struct holding list references, copies share the same endpoint lists.
        /// </summary>
        public int InfiniteLineCount;
        public float LastLineWidth;
        public bool LastHasLinePattern;
        public uint LastLinePatternIndex;
        public Point[][] LastHatchingClipRegions;
        public MatrixKit LastHatchingTransformationMatrix;
        public Color LastHatchingColor;
        public List<Point> LastHatchingLineFirstPoints;
        public List<Point> LastHatchingLineSecondPoints;

        /// <summary>
        /// Constructor for HatchingData with all required properties.
        /// </summary>
        public HatchingData(int infiniteLineCount, float lastLineWidth, bool lastHasLinePattern, uint lastLinePatternIndex,
                            Point[][] lastHatchingClipRegions, MatrixKit lastHatchingTransformationMatrix, Color lastHatchingColor,
                            List<Point> lastHatchingLineFirstPoints, List<Point> lastHatchingLineSecondPoints)
        {
            // GetPrimitivesFromSegment builds the initial value with a single null clip region, so
            // the first infinite line always starts a new group.
            InfiniteLineCount = infiniteLineCount;
            LastLineWidth = lastLineWidth;
            LastHasLinePattern = lastHasLinePattern;
            LastLinePatternIndex = lastLinePatternIndex;
            LastHatchingClipRegions = lastHatchingClipRegions;
            LastHatchingTransformationMatrix = lastHatchingTransformationMatrix;
            LastHatchingColor = lastHatchingColor;
            LastHatchingLineFirstPoints = lastHatchingLineFirstPoints;
            LastHatchingLineSecondPoints = lastHatchingLineSecondPoints;
        }
    }
}
