/// <summary>
/// Folds one more value into a running hash code (multiply by 31, add); null counts as 0.
/// </summary>
internal static class HashCombiner
{
    public static int Combine<T>(int hash, T value)
    {
        unchecked
        {
            return hash * 31 + (value == null ? 0 : value.GetHashCode());
        }
    }
}
