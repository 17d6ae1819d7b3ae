/// <summary>
/// Defines one constant, PageTag, holding a two-letter command tag string.
/// </summary>
internal static class PageTags
{
    public const string PageTag = "PG";
}
