using System;
using System.Collections.Generic;
using SpinFire.Controls.Interfaces;

namespace SpinFire.Controls.Comparers
{
    /// <summary>Treats two items as equal when their names are equal (ordinal, case-sensitive).</summary>
    public class NameComparer<T> : IEqualityComparer<T> where T : IName
    {
        public static NameComparer<T> Default { get; } = new NameComparer<T>();

        public bool Equals(T x, T y)
        {
            if (x == null || y == null)
                return x == null && y == null;
            return string.Equals(x.Name, y.Name, StringComparison.Ordinal);
        }

        public int GetHashCode(T obj)
        {
            return obj?.Name?.GetHashCode() ?? 0;
        }
    }
}
