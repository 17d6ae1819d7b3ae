/*
 * Converts a Point2F to an HPS GlyphPoint by casting each coordinate to sbyte, which drops
 * fractions.
 */
using SpinFire.LinearAlgebra.Primitives;
using System.Runtime.CompilerServices;

internal static class Point2FExtensions
{
    #region Static Methods (1) 

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    // Point2F
    public static HPS.GlyphPoint ToGlyphPoint(this in Point2F pt)
    {
        return new HPS.GlyphPoint((sbyte)pt.X, (sbyte)pt.Y);
    }

    #endregion Static Methods 
}
