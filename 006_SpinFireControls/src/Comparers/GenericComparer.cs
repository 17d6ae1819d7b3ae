using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace SpinFire.Controls.Comparers
{
    /// <summary>
    /// Treats two items as equal when every public readable instance property and public field of
    /// T holds equal values (by Equals).
    /// </summary>
    public class GenericComparer<T> : IEqualityComparer<T>
    {
        static readonly PropertyInfo[] properties = typeof(T)
            .GetProperties(BindingFlags.Public | BindingFlags.Instance)
            .Where(p => p.CanRead && p.GetIndexParameters().Length == 0)
            .ToArray();

        static readonly FieldInfo[] fields = typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance);

        public static GenericComparer<T> Default { get; } = new GenericComparer<T>();

        public bool Equals(T x, T y)
        {
            if (ReferenceEquals(x, y))
                return true;
            if (x == null || y == null)
                return false;
            return properties.All(p => object.Equals(p.GetValue(x), p.GetValue(y)))
                   && fields.All(f => object.Equals(f.GetValue(x), f.GetValue(y)));
        }

        public int GetHashCode(T obj)
        {
            if (obj == null)
                return 0;
            unchecked
            {
                int hash = 17;
                foreach (var p in properties)
                    hash = hash * 23 + (p.GetValue(obj)?.GetHashCode() ?? 0);
                foreach (var f in fields)
                    hash = hash * 23 + (f.GetValue(obj)?.GetHashCode() ?? 0);
                return hash;
            }
        }
    }
}
