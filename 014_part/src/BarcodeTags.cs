/// <summary>
/// Defines one constant, BarcodeTag, holding a two-letter command tag string.
/// </summary>
internal static class BarcodeTags
{
    public const string BarcodeTag = "BR";
}
