/// <summary>
/// Private iteration caps, a small epsilon and a factor constant.
/// </summary>
internal static class NumericLimits {
    private const int IterationLimit = 100;
    private const int ExtendedIterationLimit = 120;
    private const double Epsilon = 1e-14;
    private const double Factor = 4d;
}
