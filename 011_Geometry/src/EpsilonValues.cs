/// <summary>
/// Holds a private double constant Epsilon of 1e-12.
/// </summary>
internal static class EpsilonValues {
    private const double Epsilon = 1e-12;
}
