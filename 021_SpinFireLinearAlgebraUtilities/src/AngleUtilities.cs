/*
 * Holds angle conversion constants and an arccosine that clamps its input to [-1, 1], so inputs
 * pushed slightly past that range by rounding return 0 or π instead of NaN.
 */
using System;
using System.Runtime.CompilerServices;

namespace SpinFire.LinearAlgebra.Utilities;

public static class AngleUtilities
{
    public const double DegreesToRadians = 0.017453292519943295;
    public const double RadiansToDegrees = 57.29577951308232;
    public const double HalfPI = 1.5707963267948966;
    public const double Tau = 6.283185307179586;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static double ProtectedAcos(double d)
    {
        // Clamp out of bounds inputs
        if (d is > 1.0) d = 1.0;
        else if (d is < -1.0) d = -1.0;

        return Math.Acos(d);
    }
}
