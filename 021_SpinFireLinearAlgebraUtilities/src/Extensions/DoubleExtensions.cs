using System;

namespace SpinFire.LinearAlgebra.Utilities;

/// <summary>
/// Rounding of plain values, as the settings dialogs compare them.
/// </summary>
public static class DoubleExtensions
{
    /// <summary>
    /// The value rounded to the given number of decimal places.
    /// </summary>
    public static double Round(this double value, int decimals) => Math.Round(value, decimals);
}
