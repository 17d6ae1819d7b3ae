namespace SpinFire.IO.Data
{
    /// <summary>
    /// Hash codes built the way the data classes build theirs: seed * 23 + the value's hash.
    /// </summary>
    public static class HashUtilities
    {
        public static int HashObject(int seed, object value)
        {
            unchecked
            {
                return (seed * 23) + (value?.GetHashCode() ?? 0);
            }
        }
    }
}
