internal static partial class CurveSimplifier {
    private const double INV_artanh3 = 0.01;
    /// <summary>
    /// Slice count passed to BinarySlice.
    /// </summary>
    private const int BenchmarkSlice = 9;
}
