/*
 * Converts lists of two- and three-dimensional points between their float and double forms. Each
 * element is passed to the constructor of the target point type, and the results are collected
 * into a new array.
 */
using SpinFire.LinearAlgebra.Primitives;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace SpinFire.LinearAlgebra.Utilities;

internal static class PointArrayExtensions
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Point2F[] ToPoint2FArray(this IList<Point2D> list)
    {
        int i = 0;
        // The array length is taken from Count up front and filled by a counter that runs beside
        // the foreach, so the output order follows the list's enumeration order. An empty list
        // gives an empty array.
        Point2F[] arr = new Point2F[list.Count];

        foreach (var o in list)
        {
            arr[i] = new(o);
            i++;
        }

        return arr;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Point2D[] ToPoint2DArray(this IList<Point2F> list)
    {
        int i = 0;
        Point2D[] arr = new Point2D[list.Count];

        foreach (var o in list)
        {
            arr[i] = new(o);
            i++;
        }

        return arr;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Point3F[] ToPoint3FArray(this IList<Point3D> list)
    {
        int i = 0;
        Point3F[] arr = new Point3F[list.Count];

        foreach (var o in list)
        {
            arr[i] = new(o);
            i++;
        }

        return arr;
    }


    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Point3D[] ToPoint3DArray(this IList<Point3F> list)
    {
        int i = 0;
        Point3D[] arr = new Point3D[list.Count];

        foreach (var o in list)
        {
            arr[i] = new(o);
            i++;
        }

        return arr;
    }
}
