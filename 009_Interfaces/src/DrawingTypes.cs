using System.Collections.Generic;
using System.Drawing;
using SpinFire.LinearAlgebra.Primitives;

/// <summary>
/// What a drawing source emits into: shapes under a 2D transform, ellipses and arcs (named
/// triangles here), text, markers and circles. HpsSceneBuilder implements it over an HPS segment.
/// </summary>
internal interface IDrawingSurface
{
    void DrawShape(ShapeKind type, in Matrix3x3F matrix, Color c, HpsSceneBuilder.DepthMode depthMode = HpsSceneBuilder.DepthMode.Standard);
    void FillTriangle(in Point2F ptOrigin, in Point2F ptMinorAxis, in Point2F ptMajorAxis);
    void DrawTriangle(in Point2F ptOrigin, in Point2F ptMinorAxis, in Point2F ptMajorAxis);
    void StrokeTriangle(in Point2F ptOrigin, in Point2F ptMinorAxis, in Point2F ptMajorAxis, LineStyle polygonDisplay, float fHatchingAngle, float fHatchingSpacing);
    void DrawGradientTriangle(in Point2F ptOrigin, in Point2F ptMinorAxis, in Point2F ptMajorAxis, float startAngle, float sweepAngle);
    void TessellateTriangle(in Point2F ptOrigin, in Point2F ptMinorAxis, in Point2F ptMajorAxis, float startAngle, float sweepAngle, IList<Point2F> listRegion);
    void TessellateStrokedTriangle(in Point2F ptOrigin, in Point2F ptMinorAxis, in Point2F ptMajorAxis, float startAngle, float sweepAngle, IList<Point2F> listRegion, LineStyle polygonDisplay, float fHatchingAngle, float fHatchingSpacing);
    void AppendTriangle(in Point2F ptOrigin, in Point2F ptMinorAxis, in Point2F ptMajorAxis, List<Point2F> listOfPoints);
    void AppendTriangleOutline(in Point2F ptOrigin, in Point2F ptMinorAxis, in Point2F ptMajorAxis, List<Point2F> listOfPoints);
    void AppendStrokedTriangle(in Point2F ptOrigin, in Point2F ptMinorAxis, in Point2F ptMajorAxis, List<Point2F> listOfPoints, LineStyle polygonDisplay, float fHatchingAngle, float fHatchingSpacing);
    void DrawText(string value, string style, in Point2F position, Color textColor, HPS.Text.Alignment alignment, float firstCharHeight, HPS.Text.SizeUnits firstCharUnit, bool isBold,
        bool isItalic, bool isOverline, bool isStrikethrough, bool isUnderline, float slant, float spacing, float rotation, float extraSpace, float lineSpacing,
        Point2F[] regionOfInterests, HPS.Text.RegionAlignment regionFittingStyle);
    void DrawMarker(in Point2F ptOrigin, float fRadius);
    void DrawCircle(in Point2F ptOrigin, float fRadius);
    void DrawArc(in Point2F ptOrigin, float fRadius, LineStyle polygonDisplay, float fHatchingAngle, float fHatchingSpacing);
}

/// <summary>A node of the drawing tree that places its segment (RenderHost and its subclasses).</summary>
internal interface IPathBuilder
{
    /// <summary>Which node this is: Left a model view, Center a layer, Right a subview.</summary>
    TextAlignment Role { get; }
    void MoveTo(float x, float y);
    void LineTo(float x, float y);
    void CurveTo(float x, float y, float z);
    void RotateZ(float radians);
}

/// <summary>The role of a drawing-tree node (see IPathBuilder.Role); the text alignments name it.</summary>
internal enum TextAlignment { Left, Center, Right }

/// <summary>The kind of shape EmitGeometry places, which picks its segment prefix and colouring.</summary>
internal enum ShapeKind { Point, Line, Polyline, Polygon, Image, Group, Circle, Arc, Text }

/// <summary>How an outline is hatched: Solid one set of lines, Dashed a cross-hatch.</summary>
internal enum LineStyle { Solid, Dashed }

/// <summary>Where line weights are given: Vertical in object space, Diagonal in points.</summary>
internal enum Direction { Vertical, Diagonal }

internal enum JoinStyle { Round }

/// <summary>Pixel layout of raster data handed to the builder.</summary>
internal enum ImageKind { Rgba, Bgra, Bgr, Gray, Indexed }

/// <summary>Texture interpolation filter; Reverse means "not set" (the texture keeps its default).</summary>
internal enum PointOrder { Reverse, Level1 }

/// <summary>Texture decimation filter; Flat means "not set" (the texture keeps its default).</summary>
internal enum CapStyle { Flat }

/// <summary>The marker shapes a glyph line pattern can carry (see HpsSceneBuilder.GetMarkerName).</summary>
internal enum CharacterSet { Latin, Ascii, Symbols, Digits, Punctuation, Space, Upper, Lower, Numeric, Extended, Control }

/// <summary>How a polyline glyph is filled (handed to HPS.LineGlyphElement.SetFill).</summary>
internal enum Orientation { }
