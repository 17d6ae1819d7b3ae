namespace SpinFire.Common
{
    public static class HashCodeExtensions
    {
        /// <summary>The running hash combined with the value's hash, as HashCodeUtilities combines them (a null value adds 0).</summary>
        public static int CombineHashWith<T>(this int hash, T value)
        {
            return HashCodeUtilities.CombineObject(hash, value);
        }
    }
}
