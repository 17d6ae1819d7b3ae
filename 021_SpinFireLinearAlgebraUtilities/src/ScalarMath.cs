/*
 * Provides small scalar helpers: in-place NaN replacement, linear interpolation, linear range
 * remapping and rounding to significant digits.
 */
using System;
using System.Runtime.CompilerServices;

namespace SpinFire.LinearAlgebra.Utilities;

internal static class ScalarMath
{
    public static void ReplaceNaNWithZero(ref double d)
    {
        if (double.IsNaN(d)) d = 0;
    }


    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float Lerp(float a, float b, double sigma)
    {
        return a + (b - a) * (float)sigma;
    }

    public static double RemapRange(double value, double in1, double in2, double out1, double out2)
    {
        var i = value - in1;
        var n = in2 - in1;

        var o = out2 - out1;

        return out1 + i / n * o;
    }

    public static double RoundToMagnitude(double number, int numDigits)
    {
        if (number == 0)
            return 0.0;
        // The scale is the power of ten just above the magnitude. For 1234.5 with numDigits 2 it
        // is 10^4, 0.12345 rounds to 0.12, and the result is 1200. Zero returns early because
        // Log10(0) is negative infinity.
        var digits = Math.Pow(10, Math.Floor(Math.Log10(Math.Abs(number))) + 1);
        return digits * Math.Round(number / digits, numDigits);
    }
}
