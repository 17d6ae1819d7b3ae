namespace SpinFire.LinearAlgebra.Utilities;

public static class MathUtilities
{
    /// <summary>
    /// Maps <paramref name="value"/> from the range [in1, in2] linearly onto [out1, out2], without
    /// clamping.
    /// </summary>
    public static double Project(double value, double in1, double in2, double out1, double out2) =>
        ScalarMath.RemapRange(value, in1, in2, out1, out2);
}
