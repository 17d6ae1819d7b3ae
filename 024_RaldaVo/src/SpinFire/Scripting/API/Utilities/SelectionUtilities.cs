using SpinFire.Scripting.API.Geometry;
using SpinFire.Scripting.Interfaces;
using System.Runtime.ExceptionServices;

namespace SpinFire.Scripting.API.Utilities;

/// <summary>
/// The selection utilities that provide functionalities for the scripts implementation.
/// </summary>
public static class SelectionUtilities
{
    /// <summary>
    /// Selects a vertex and gets its coordinates.
    /// </summary>
    /// <param name="scriptManager">The script manager instance.</param>
    /// <param name="message">The message that shows during the selection mode.</param>
    /// <returns>The <seealso cref="SpinFire.Scripting.API.Geometry.Point3D" /> data that is selected.</returns>
    public static Point3D? SelectPoint(this IScriptContextManager? scriptManager, string message)
    {
        if (scriptManager == null)
        {
            return null;
        }

        // The null-conditional is redundant after the guard above, and it has no effect.
        var p = scriptManager?.SelectVertex(message);

        if (p != null)
        {
            return new(p.Point, p.PointText);
        }

        return null;
    }

    /// <summary>
    /// Selects an edge and gets its coordinates.
    /// </summary>
    /// <param name="scriptManager">The script manager instance.</param>
    /// <param name="message">The message that shows during the selection mode.</param>
    /// <returns>The <seealso cref="SpinFire.Scripting.API.Geometry.Edge" /> data that is selected.</returns>
    public static Edge? SelectEdge(this IScriptContextManager? scriptManager, string message)
    {
        if (scriptManager == null)
        {
            return null;
        }

        var p = scriptManager?.SelectEdge(message);

        if (p != null)
        {
            return new(p.Points, p.PointsText);
        }

        return null;
    }

    /// <summary>
    /// Selects a surface and gets its coordinates.
    /// </summary>
    /// <param name="scriptManager">The script manager instance.</param>
    /// <param name="message">The message that shows during the selection mode.</param>
    /// <returns>The <seealso cref="SpinFire.Scripting.API.Geometry.Surface" /> data that is selected.</returns>
    public static Surface? SelectSurface(this IScriptContextManager? scriptManager, string message)
    {
        // Unlike the point and edge methods, this relies only on the null-conditional. A null
        // manager gives a null result the same way.
        var p = scriptManager?.SelectSurface(message);

        if (p != null)
        {
            // The selected surface's geometry arrays and display text are copied into the
            // script-facing type by reference.
            return new(p.Points, p.Faces, p.VertexNormals, p.PointsText);
        }

        return null;
    }
}
