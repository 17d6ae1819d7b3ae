/// <summary>
/// Holds a tag string and a private per-millimetre unit conversion constant.
/// </summary>
internal static class PrintMetrics
{
    private const float fUnitsPerMillimeter = 15.748031f;
    public const string PageWidthTag = "PW";
}
