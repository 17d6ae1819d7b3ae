/*
 * Draws throwaway debug geometry (triangles, polylines, closed loops, vectors and point markers)
 * into a dedicated HPS segment created under a GraphicsView's segment. Every draw method takes a
 * new child of that debug segment, sets visibility, colour and size on that child only, inserts
 * the geometry and then forces a complete redraw of the view's canvas. Overloads without a colour
 * fall back to a random half-transparent colour picked once per instance, or to black for points.
 * Flush clears what earlier calls drew.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HPS;
using Marker = HPS.Marker;
using Window = HPS.Window;

namespace SpinFire.Graphics.Utilities;

public class DebugUtilities {
    private readonly SegmentKey     _debugSegment;
    private readonly RGBAColor    _color;
    private readonly GraphicsView _graphicsView;
    private readonly Random       _random;

    /// <summary>
    /// Each call yields a new child segment, so attributes set by one drawing call do not reach
    /// geometry inserted by other calls.
    /// </summary>
    private SegmentKey DebugSegment() => _debugSegment.Subsegment();

    public RGBAColor GetRandomColor() {
        // Hue is drawn uniformly in [0, 360) and converted as an HSV colour with full saturation
        // and value, so every branch below returns one channel at 1, one at 0 and one at x.
        var hue = (float)(_random.NextDouble() * 360.0);
        // x rises and falls within each 60-degree band; for hue 90, 90 / 60 % 2 = 1.5 and |1.5 -
        // 1| = 0.5, so x = 0.5 and the second branch gives (0.5, 1, 0).
        var x   = 1.0f - Math.Abs(hue / 60f % 2f - 1f);
        if (hue < 60.0)
            return new RGBAColor(1f, x, 0f);
        if (hue < 120.0)
            return new RGBAColor(x, 1f, 0f);
        if (hue < 180.0)
            return new RGBAColor(0f, 1f, x);
        if (hue < 240.0)
            return new RGBAColor(0f, x, 1f);
        return hue < 300.0
            ? new RGBAColor(x, 0f, 1f)
            : new RGBAColor(1f, 0f, x);
    }

    public void UpdateViews() {
        _graphicsView.Canvas.Update(Window.UpdateType.Complete);
    }

    public void DrawTriangle(IEnumerable<Point> triangle, RGBAColor color) {
        DrawTriangles(new List<IEnumerable<Point>> { triangle }, color);
    }

    public void DrawTriangle(IEnumerable<Point> triangle) {
        DrawTriangles(new List<IEnumerable<Point>> { triangle });
    }

    public void DrawTriangles(IEnumerable<IEnumerable<Point>> triangles, RGBAColor color) {
        var sk       = new ShellKit();
        var points   = new List<Point>();
        var elements = new List<int>();
        // Points of every triangle are appended to one shared list, so all triangles go into a
        // single shell.
        foreach (var triangle in triangles.Select(p => p.ToArray())) {
            points.AddRange(triangle);
            // The face list stores a vertex count followed by that many indices; after a second
            // triangle the list holds six points, so its face is 3, 3, 4, 5. Each inner sequence
            // must hold exactly three points for these indices to match its own points.
            elements.Add(3);
            var currentIndex = points.Count;
            elements.Add(currentIndex - 3);
            elements.Add(currentIndex - 2);
            elements.Add(currentIndex - 1);
        }

        sk.EditPointsByInsertion(0, points.ToArray());
        sk.EditFacelistByInsertion(0, elements.ToArray());
        // With no triangles nothing is inserted and no redraw happens, even though the shell kit
        // was already filled.
        if (elements.Count <= 0)
            return;
        var segment = DebugSegment();
        segment.InsertShell(sk);
        // Edges are turned on and coloured opaque black, independent of the face colour passed in.
        segment.GetVisibilityControl().SetLines(true).SetEdges(true);
        segment.GetMaterialMappingControl()
               .SetEdgeColor(new RGBAColor(0.0f, 0.0f, 0.0f, 1f))
               .SetFaceColor(color);
        UpdateViews();
    }

    public void DrawTriangles(IEnumerable<IEnumerable<Point>> triangles) {
        DrawTriangles(triangles, _color);
    }

    public void DrawCycle(IEnumerable<Point> cycle, RGBAColor color) {
        var points = cycle.ToList();
        // Repeating the first point closes the loop; the input is enumerated twice, and an empty
        // cycle makes First throw.
        points.Add(cycle.First());
        DrawLine(points, color);
    }

    public void DrawLine(IEnumerable<Point> line, RGBAColor color) {
        var segment = DebugSegment();
        segment.GetVisibilityControl().SetLines(true);
        segment.GetMaterialMappingControl().SetLineColor(color);
        segment.GetLineAttributeControl().SetWeight(3f);
        // Consecutive points are joined pairwise, so n points give n - 1 segments and a single
        // point draws nothing.
        var enumerator = line.GetEnumerator();
        enumerator.MoveNext();
        var current = enumerator.Current;
        while (enumerator.MoveNext()) {
            segment.InsertLine(current, enumerator.Current);
            current = enumerator.Current;
        }

        UpdateViews();
    }

    public void DrawVectorFrom(Vector vector, Point point) {
        DrawVectorsFrom(new[] { vector }, new[] { point });
    }

    public void DrawVectorsFrom(IEnumerable<Vector> vectors, IEnumerable<Point> points) {
        var segmentKey = DebugSegment();
        segmentKey.GetVisibilityControl().SetLines(true);
        var vectorsArray = vectors.ToArray();
        var pointsArray  = points.ToArray();
        // Vectors and points are paired by index and the longer sequence's extra items are
        // ignored; each line runs from the point to point + vector, with no colour set here.
        var line         = Math.Min(vectorsArray.Length, pointsArray.Length);
        for (var index = 0; index < line; ++index)
            segmentKey.InsertLine(pointsArray[index], pointsArray[index] + vectorsArray[index]);
        UpdateViews();
    }

    public void DrawPoint(Point point) {
        DrawPoints(new Point[] { point });
    }

    public void DrawPoint(Point point, RGBAColor color) {
        DrawPoints(new Point[] { point }, color);
    }

    public void DrawPoints(IEnumerable<Point> points) {
        DrawPoints(points, RGBAColor.Black());
    }

    public void DrawPoints(IEnumerable<Point> points, RGBAColor color) {
        var segment = DebugSegment();
        segment.GetVisibilityControl().SetMarkers(true);
        // Markers are sized in screen pixels, so they keep the same size at any zoom.
        segment.GetMarkerAttributeControl().SetSize(10f, Marker.SizeUnits.Pixels);
        segment.GetMaterialMappingControl().SetMarkerColor(color);
        foreach (var point in points)
            segment.InsertMarker(point);
        UpdateViews();
    }

    public void Flush() {
        // Removes what earlier draw calls inserted under the debug segment, while the segment
        // itself stays for later calls.
        _debugSegment.Flush();
        UpdateViews();
    }

    public DebugUtilities(GraphicsView graphicsView) {
        _graphicsView = graphicsView;
        // _random must exist before GetRandomColor runs; the resulting default colour is then made
        // half-transparent for all overloads without a colour.
        _random       = new Random();
        _color        = GetRandomColor();
        _color.alpha  = 0.5f;
        _debugSegment = _graphicsView.SegmentKey.Subsegment();
    }
}
