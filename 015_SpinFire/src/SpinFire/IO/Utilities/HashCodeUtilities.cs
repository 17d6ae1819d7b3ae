namespace SpinFire
{
    /// <summary>
    /// Builds hash codes step by step: each step multiplies the running hash by 23 and adds the
    /// next value's hash (seed 31 by convention).
    /// </summary>
    public static class HashCodeUtilities
    {
        public static int Combine(int hash, int valueHash)
        {
            unchecked
            {
                return (hash * 23) + valueHash;
            }
        }

        /// <summary>
        /// A null object adds 0.
        /// </summary>
        public static int CombineObject(int hash, object value)
        {
            return Combine(hash, value?.GetHashCode() ?? 0);
        }

        public static int CombineValue<T>(int hash, T value) where T : struct
        {
            return Combine(hash, value.GetHashCode());
        }
    }
}
