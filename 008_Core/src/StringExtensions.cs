/// <summary>
/// Extension methods on string: one reverses the character order, the other checks whether every
/// letter is uppercase.
/// </summary>
internal static class StringExtensions {
    public static string Reverse(this string value) {
        char[] chars = value.ToCharArray();
        global::System.Array.Reverse(chars);
        return new string(chars);
    }

    public static bool IsAllUpper(this string value) {
        foreach (char c in value) {
            // Non-letters are skipped, so "AB1!" gives true, and so do "" and "123".
            if (char.IsLetter(c) && !char.IsUpper(c)) {
                return false;
            }
        }

        return true;
    }
}
