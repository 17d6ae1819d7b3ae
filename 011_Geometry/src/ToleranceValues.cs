/// <summary>
/// Holds a private double constant Tolerance of 1e-12.
/// </summary>
internal static class ToleranceValues {
    private const double Tolerance = 1e-12;
}
