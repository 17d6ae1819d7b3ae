using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using HPS;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.Utilities;

namespace SpinFire.Graphics.Models.Export;

/// <summary>
/// The 2D half of the PRC export: each sheet of the drawing becomes a PRC sheet holding its lines, filled
/// areas, hatchings and pictures, in drawing units of millimetres.
/// </summary>
public partial class PRCExportModel
{
    /// <summary>
    /// The centre and size of the sheet being written (in the exported units), which hatchings are laid out
    /// against; set for each sheet before its primitives are read.
    /// </summary>
    static Point3D _viewCenter;
    static Point2D _viewSize;

    /// <summary>
    /// Writes the drawing's sheets (the subsegments of its first model key, or that key itself when it has
    /// none) as one PRC drawing. Sheet names come from the segments' first user data entry, made unique.
    /// </summary>
    bool ExportFile2D(Graphics2DModel graphics2DModel, out string errorMessage)
    {
        errorMessage = string.Empty;
        if (graphics2DModel == null || graphics2DModel.ModelKeys.Count == 0)
        {
            errorMessage = System.Windows.Application.Current?.TryFindResource("ExportFailed")?.ToString() ?? string.Empty;
            return false;
        }

        var drawingKey = graphics2DModel.ModelKeys[0];
        var drawingName = ReadName(drawingKey, DrawingName);
        var scale = (float)graphics2DModel.ConvertLengthFromDefaultToSpecifiedUnit(1.0, LengthUnit.Millimeters);

        var linePatternData = new LinePatternData();
        GetLinePatternData(drawingKey, ref linePatternData);

        drawingKey.ShowSubsegments(out SegmentKey[] sheets);
        if (sheets == null || sheets.Length == 0)
        {
            sheets = new[] { drawingKey };
        }

        var sheetNames = new HashSet<string>();
        var sheetHandles = new List<nint>();
        foreach (var sheet in sheets)
        {
            var sheetName = ReadName(sheet, DrawingViewType);
            AddFilePath(ref sheetNames, ref sheetName);

            SetSheetExtent(sheet, scale);
            var creationHandles = new List<nint>();
            GetPrimitivesFromSegment(drawingKey, sheet, linePatternData, scale, ref creationHandles);

            nint sheetHandle = IntPtr.Zero;
            if (!ExchangeHelper.CreateSheet(sheetName, _viewSize, creationHandles.ToArray(), ref sheetHandle))
            {
                errorMessage = System.Windows.Application.Current?.TryFindResource("ExportFailed")?.ToString() ?? string.Empty;
                return false;
            }

            sheetHandles.Add(sheetHandle);
        }

        return ExchangeHelper.ExportDrawingToPRC(SaveFilePath, drawingName, sheetHandles.ToArray(), out errorMessage);
    }

    /// <summary>The Unicode name in the segment's first user data entry, or the fallback when there is none.</summary>
    static string ReadName(SegmentKey segmentKey, string fallback)
    {
        if (segmentKey.ShowUserData(out IntPtr[] _, out byte[][] data) && data.Length > 0)
        {
            var name = Encoding.Unicode.GetString(data[0]).Trim();
            if (name.Length > 0)
            {
                return name;
            }
        }

        return fallback;
    }

    /// <summary>Takes the sheet's bounding box, scaled, as the centre and size hatchings are laid out against.</summary>
    static void SetSheetExtent(SegmentKey sheet, float scale)
    {
        _viewCenter = Point3D.Origin;
        _viewSize = new Point2D(0, 0);
        if (!sheet.GetBoundingControl().ShowVolume(out SimpleSphere _, out SimpleCuboid box) || !box.IsValid())
        {
            return;
        }

        _viewCenter = new Point3D((box.min.x + box.max.x) / 2 * scale, (box.min.y + box.max.y) / 2 * scale, (box.min.z + box.max.z) / 2 * scale);
        _viewSize = new Point2D((box.max.x - box.min.x) * scale, (box.max.y - box.min.y) * scale);
    }

    /// <summary>
    /// A polyline of the line's points in sheet space, scaled, with the line's colour and width, dashed when
    /// its pattern is one of the portfolio's non-solid patterns.
    /// </summary>
    static void ParsePatternLine(LineKey lineKey, LinePatternData linePatternData, float scale, out nint createdDrawingContainer)
    {
        createdDrawingContainer = IntPtr.Zero;
        if (!lineKey.ShowPoints(out var points) || points.Length < 2)
        {
            return;
        }

        var transform = GetModellingMatrix(lineKey);
        var polyline = points.Select(point => PointConversions.ToPoint3D(transform.Transform(point) * scale)).ToArray();
        var hasPattern = GetLinePattern(lineKey, linePatternData, out var patternIndex);

        if (ColorHelper.ConvertColor(GetLineColor(lineKey), out var argbValue, out var colorName))
        {
            ExchangeHelper.CreatePolyline(polyline, argbValue, GetLineWidth(lineKey), hasPattern, patternIndex, ref createdDrawingContainer, ref colorName);
        }
    }

    /// <summary>
    /// Writes the infinite lines gathered under one clip region as one hatching of that region and empties the
    /// gathering; nothing is written while no line is gathered.
    /// </summary>
    static void FinishInfiniteLines(float scale, ref HatchingData hatchingData, ref List<nint> creationHandles)
    {
        if (hatchingData.InfiniteLineCount == 0)
        {
            return;
        }

        if (WriteHatching(ref hatchingData, scale, _viewCenter, _viewSize, out var creationHandle))
        {
            creationHandles.Add(creationHandle);
        }

        hatchingData.InfiniteLineCount = 0;
        hatchingData.LastHatchingLineFirstPoints.Clear();
        hatchingData.LastHatchingLineSecondPoints.Clear();
    }

    /// <summary>
    /// Adds the face (the primitive's points in sheet space, scaled) to the polygons; false for a face of fewer
    /// than three points.
    /// </summary>
    static bool CollectPolygonFaceFromPrimitive(Key key, float scale, Point[] vertices, ref List<List<Point3D>> polygons)
    {
        if (vertices == null || vertices.Length < 3)
        {
            return false;
        }

        var transform = GetModellingMatrix(key);
        polygons.Add(vertices.Select(vertex => PointConversions.ToPoint3D(transform.Transform(vertex) * scale)).ToList());
        return true;
    }
}
