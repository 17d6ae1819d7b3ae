using System.Collections.Generic;

namespace SpinFire.Common.Utilities
{
    /// <summary>
    /// Dictionary look-ups that .NET Framework lacks.
    /// </summary>
    public static class DictionaryExtensions
    {
        /// <summary>
        /// The value under the key, or the given default when the key is absent.
        /// </summary>
        public static TValue GetValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue = default)
        {
            return dictionary.TryGetValue(key, out TValue value) ? value : defaultValue;
        }
    }
}
