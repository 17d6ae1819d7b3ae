/// <summary>
/// Defines one constant, LabelTag, holding a two-letter command tag string.
/// </summary>
internal static class LabelTags
{
    public const string LabelTag = "LB";
}
