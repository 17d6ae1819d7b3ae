/*
 * Compares floats and doubles for approximate equality in three styles: AreEqual tries exact
 * equality, then a fixed absolute tolerance, then a relative test against machine epsilon using
 * guarded division; the AreAlmostEqual methods take a tolerance from the caller and handle NaN and
 * infinities explicitly. The float and double overloads take the same steps and differ only in the
 * constants they read.
 */
using System;
using System.Runtime.CompilerServices;

namespace SpinFire.LinearAlgebra.Utilities;

public static class EqualityUtilities
{
    /// <summary>
    /// These are the gaps between 1 and the next representable value of each type. Past the
    /// absolute check, AreEqual accepts only differences of about one unit in the last place.
    /// </summary>
    private const float FloatMachineEpsilon = 1.1920929e-07f;
    private const double DoubleMachineEpsilon = 2.220446049250313e-16;
    public const float FloatPrecisionTolerance = 1e-06f;
    public const double DoublePrecisionTolerance = 1e-12;
    public const float AbsoluteFloatTolerance = 1e-07f;
    public const double AbsoluteDoubleTolerance = 1e-09;
    public const float RelativeFloatTolerance = 1e-06f;
    public const double RelativeDoubleTolerance = 1e-08;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static float SafeFloatDivision(float dividend, float divisor)
    {
        if (divisor < 1.0f && dividend > divisor * float.MaxValue) return float.MaxValue;
        if (divisor > 1.0f && dividend < divisor * float.MinValue) return 0.0f;
        return dividend / divisor;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static double SafeDoubleDivision(double dividend, double divisor)
    {
        if (divisor < 1.0 && dividend > divisor * double.MaxValue) return double.MaxValue;
        if (divisor > 1.0 && dividend < divisor * double.MinValue) return 0.0;
        return dividend / divisor;
    }


    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool AreEqual(float left, float right)
    {
        // Exact equality is checked first, which also makes equal infinities true. NaN fails here
        // and at every later comparison, so it returns false.
        if (left == right) return true;

        var absDiff = Math.Abs(left - right);

        // If the numbers are within absolute tolerance, this is a pretty good sign of equality
        if (absDiff <= AbsoluteFloatTolerance) return true;

        // The difference is measured against both operands, so the test is symmetric. For example,
        // 1000 and 1001 differ by 1, a ratio of 0.001, far above epsilon, so the result is false.
        return SafeFloatDivision(absDiff, Math.Abs(left)) <= FloatMachineEpsilon && SafeFloatDivision(absDiff, Math.Abs(right)) <= FloatMachineEpsilon;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool AreEqual(double left, double right)
    {
        if (left == right) return true;

        var absDiff = Math.Abs(left - right);

        // If the numbers are within absolute tolerance, this is a pretty good sign of equality
        if (absDiff <= AbsoluteDoubleTolerance) return true;

        return SafeDoubleDivision(absDiff, Math.Abs(left)) <= DoubleMachineEpsilon &&
               SafeDoubleDivision(absDiff, Math.Abs(right)) <= DoubleMachineEpsilon;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool AreAlmostEqualAbsolute(float left, float right,
        float maxAbsoluteDifference = AbsoluteFloatTolerance)
    {
        if (float.IsNaN(left) || float.IsNaN(right)) return false;
        if (float.IsPositiveInfinity(left) && float.IsPositiveInfinity(right)) return true;
        if (float.IsNegativeInfinity(left) && float.IsNegativeInfinity(right)) return true;
        return Math.Abs(left - right) < maxAbsoluteDifference;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool AreAlmostEqualAbsolute(double left, double right,
        double maxAbsoluteDifference = AbsoluteDoubleTolerance)
    {
        if (double.IsNaN(left) || double.IsNaN(right)) return false;
        if (double.IsPositiveInfinity(left) && double.IsPositiveInfinity(right)) return true;
        if (double.IsNegativeInfinity(left) && double.IsNegativeInfinity(right)) return true;
        // The comparison is strict, so a difference exactly equal to the tolerance counts as
        // unequal. With the default tolerance, 0.1 and 0.1000000005 differ by 5e-10 and compare
        // equal.
        return Math.Abs(left - right) < maxAbsoluteDifference;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool AreAlmostEqualRelative(float left, float right,
        float maxRelativeDifference = RelativeFloatTolerance)
    {
        // An infinity on either side is compared exactly, so only an identical infinity matches.
        // This test runs before the NaN test, so NaN paired with an infinity reaches == and
        // returns false.
        if (float.IsInfinity(left) || float.IsInfinity(right)) return left == right;
        if (float.IsNaN(left) || float.IsNaN(right)) return false;

        var difference = Math.Abs(left - right);

        // Edge case if either number is near zero.
        if (Math.Abs(left) < FloatPrecisionTolerance || Math.Abs(right) < FloatPrecisionTolerance)
            return difference < maxRelativeDifference;

        // The tolerance is scaled by the larger magnitude. For example, 200 and 200.000001 differ
        // by 1e-6, which is within 1e-8 × 200 = 2e-6, so they match.
        return difference <= maxRelativeDifference * Math.Max(Math.Abs(left), Math.Abs(right));
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool AreAlmostEqualRelative(double left, double right,
        double maxRelativeDifference = RelativeDoubleTolerance)
    {
        if (double.IsInfinity(left) || double.IsInfinity(right)) return left == right;
        if (double.IsNaN(left) || double.IsNaN(right)) return false;
        var difference = Math.Abs(left - right);

        // Edge case if either number is near zero.
        if (Math.Abs(left) < DoublePrecisionTolerance || Math.Abs(right) < DoublePrecisionTolerance)
            return difference < maxRelativeDifference;

        return difference <= maxRelativeDifference * Math.Max(Math.Abs(left), Math.Abs(right));
    }
}
