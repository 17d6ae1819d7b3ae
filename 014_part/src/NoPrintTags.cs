/// <summary>
/// Defines one constant, NoPrintTag, holding a two-letter command tag string.
/// </summary>
internal static class NoPrintTags
{
    public const string NoPrintTag = "NP";
}
