using System;

namespace SpinFire.Common.Utilities
{
    /// <summary>
    /// Builds a hash code step by step (seed 31, each step multiplies by 23 and adds the value's
    /// hash, as HashCodeUtilities does); it converts to the resulting int.
    /// </summary>
    public sealed class Hasher : IDisposable
    {
        private int _hash = 31;

        public void Hash(object value)
        {
            _hash = SpinFire.HashCodeUtilities.CombineObject(_hash, value);
        }

        public static implicit operator int(Hasher hasher)
        {
            return hasher._hash;
        }

        public void Dispose()
        {
        }
    }
}
