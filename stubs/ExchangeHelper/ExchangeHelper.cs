// Stand-in for the native helper library that builds PRC drawings through the Exchange toolkit (outside code
// that no registry serves): the drawing entities a 2D PRC export creates (filled polygons, hatched areas,
// polylines, pictures, sheets) are kept in a table under the handles it gives out. It has no Exchange writer,
// so writing the drawing fails with a message saying nothing was written.
using System.Collections.Generic;
using SpinFire.LinearAlgebra.Primitives;

public static class ExchangeHelper
{
    /// <summary>How a polygon set is tessellated: each polygon on its own, or the first as an outline with the rest as its holes.</summary>
    public enum Poly3dTessType { Convex, Concave }

    /// <summary>A created drawing entity: its kind, its geometry and the style names and numbers it was given.</summary>
    public sealed class Entity
    {
        public Entity(string kind, object geometry, object style) { Kind = kind; Geometry = geometry; Style = style; }
        public string Kind { get; }
        public object Geometry { get; }
        public object Style { get; }
    }

    private static readonly Dictionary<nint, Entity> entities = new Dictionary<nint, Entity>();
    private static long lastHandle;

    public static Entity GetEntity(nint handle)
    {
        lock (entities)
        {
            return entities.TryGetValue(handle, out var entity) ? entity : null;
        }
    }

    internal static nint Add(Entity entity)
    {
        lock (entities)
        {
            nint handle = (nint)(++lastHandle);
            entities[handle] = entity;
            return handle;
        }
    }

    public static bool CreateMultiPolygon(Point3D[][] polygons, Poly3dTessType tessType, uint argb, ref nint handle, ref string colorName)
    {
        if (polygons == null || polygons.Length == 0)
        {
            return false;
        }

        handle = Add(new Entity("MultiPolygon", polygons, (tessType, argb, colorName)));
        return true;
    }

    public static bool CreateHatchingPolygon(Point3D[][] loops, uint hatchingIndex, ref nint handle, ref string materialName)
    {
        if (loops == null || loops.Length == 0)
        {
            return false;
        }

        handle = Add(new Entity("Hatching", loops, (hatchingIndex, materialName)));
        return true;
    }

    public static bool CreatePolyline(Point3D[] points, uint argb, float width, bool hasPattern, uint patternIndex, ref nint handle, ref string colorName)
    {
        if (points == null || points.Length < 2)
        {
            return false;
        }

        handle = Add(new Entity("Polyline", points, (argb, width, hasPattern ? patternIndex : (uint?)null, colorName)));
        return true;
    }

    /// <summary>A sheet of the given size (in the drawing's units) holding the entities, in their order.</summary>
    public static bool CreateSheet(string name, Point2D size, nint[] sheetEntities, ref nint handle)
    {
        handle = Add(new Entity("Sheet", sheetEntities ?? new nint[0], (name, size)));
        return true;
    }

    /// <summary>Writes the drawing with its sheets: the stand-in has no Exchange writer, so nothing is written.</summary>
    public static bool ExportDrawingToPRC(string filePath, string drawingName, nint[] sheets, out string errorMessage)
    {
        errorMessage = $"Exchange helper stand-in: PRC drawing output is not available, nothing was written to '{filePath}'.";
        return false;
    }
}
