/// <summary>
/// Defines one constant, BlockTag, holding a two-letter command tag string.
/// </summary>
internal static class BlockTags
{
    public const string BlockTag = "BZ";
}
