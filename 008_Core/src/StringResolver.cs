/// <summary>
/// Stand-in for the obfuscator's string decoder that the shipped build carries. No decoder is
/// written here: Decode hands its argument back unchanged, so hidden strings stay hidden.
/// </summary>
internal static class StringResolver
{
    public static string Decode(string value, int key) => value;
}
