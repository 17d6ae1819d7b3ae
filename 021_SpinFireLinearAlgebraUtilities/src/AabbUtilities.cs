namespace SpinFire.LinearAlgebra.Utilities;

/// <summary>
/// Axis-aligned box helpers. Callers name the class (a using alias) and call none of it yet.
/// </summary>
public static class AabbUtilities
{
}
