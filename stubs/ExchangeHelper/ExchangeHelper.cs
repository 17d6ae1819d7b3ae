// Stand-in for the native helper library that builds PRC drawings through the Exchange toolkit (outside code
// that no registry serves): the drawing entities a 2D PRC export creates (filled polygons, hatched areas,
// polylines, pictures, sheets) each get a handle. It has no Exchange writer, so it keeps none of them, and
// writing the drawing fails with a message saying nothing was written.
using SpinFire.LinearAlgebra.Primitives;

public static class ExchangeHelper
{
    /// <summary>How a polygon set is tessellated: each polygon on its own, or the first as an outline with the rest as its holes.</summary>
    public enum Poly3dTessType { Convex, Concave }

    private static long lastHandle;

    /// <summary>A new entity's handle.</summary>
    internal static nint NewHandle() => (nint)System.Threading.Interlocked.Increment(ref lastHandle);

    public static bool CreateMultiPolygon(Point3D[][] polygons, Poly3dTessType tessType, uint argb, ref nint handle, ref string colorName)
    {
        if (polygons == null || polygons.Length == 0)
        {
            return false;
        }

        handle = NewHandle();
        return true;
    }

    public static bool CreateHatchingPolygon(Point3D[][] loops, uint hatchingIndex, ref nint handle, ref string materialName)
    {
        if (loops == null || loops.Length == 0)
        {
            return false;
        }

        handle = NewHandle();
        return true;
    }

    public static bool CreatePolyline(Point3D[] points, uint argb, float width, bool hasPattern, uint patternIndex, ref nint handle, ref string colorName)
    {
        if (points == null || points.Length < 2)
        {
            return false;
        }

        handle = NewHandle();
        return true;
    }

    /// <summary>A sheet of the given size (in the drawing's units) holding the entities, in their order.</summary>
    public static bool CreateSheet(string name, Point2D size, nint[] sheetEntities, ref nint handle)
    {
        handle = NewHandle();
        return true;
    }

    /// <summary>Writes the drawing with its sheets: the stand-in has no Exchange writer, so nothing is written.</summary>
    public static bool ExportDrawingToPRC(string filePath, string drawingName, nint[] sheets, out string errorMessage)
    {
        errorMessage = $"Exchange helper stand-in: PRC drawing output is not available, nothing was written to '{filePath}'.";
        return false;
    }
}
