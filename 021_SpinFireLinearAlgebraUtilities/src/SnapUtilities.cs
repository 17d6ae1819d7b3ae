using System;

namespace SpinFire.LinearAlgebra.Utilities;

public static class SnapUtilities
{
    /// <summary>
    /// Snaps a value that is zero up to rounding noise (within the absolute double tolerance) to
    /// exactly zero; anything else, infinities included, stays as it is.
    /// </summary>
    public static void ClampLowPrecision(ref double value)
    {
        if (Math.Abs(value) <= EqualityUtilities.AbsoluteDoubleTolerance) value = 0.0;
    }
}
