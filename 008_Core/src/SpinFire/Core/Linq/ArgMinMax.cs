namespace SpinFire.Core.Linq
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Provides operations to retrieve the item with the maximum or minimum key.
    /// </summary>
    public static class ArgMinMax
    {
        /// <summary>
        /// Given an enumerable, returns the item with the minimum key value processed by a function.
        /// </summary>
        /// <typeparam name="TSource">The type of the items in the sequence.</typeparam>
        /// <typeparam name="TKey">The type of the key values.</typeparam>
        /// <param name="items">The sequence of items.</param>
        /// <param name="byFn">The function to compute key values from items.</param>
        /// <param name="value">Returns the computed minimum key value.</param>
        /// <returns>The item that as the minimum computed key value.</returns>
        public static TSource ArgMin<TSource, TKey>(
            this IEnumerable<TSource> items,
            Func<TSource, TKey> byFn, out TKey value)
            where TKey : IComparable<TKey>
        {
            using (var enumerator = items.GetEnumerator())
            {
                if (!enumerator.MoveNext())
                    throw new InvalidOperationException(StringResolver.Decode("", 62826));

                TSource result = enumerator.Current;
                value = byFn(result);
                while (enumerator.MoveNext())
                {
                    TKey candidateValue = byFn(enumerator.Current);
                    if (value.CompareTo(candidateValue) > 0)
                    {
                        result = enumerator.Current;
                        value = candidateValue;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Given an enumerable of nullable type, returns the item with the minimum non-null key value
        /// produced by a nullable valued function.
        /// </summary>
        /// <typeparam name="TSource">The item type of the sequence.</typeparam>
        /// <typeparam name="TKey">The type of the key values.</typeparam>
        /// <param name="items">The sequence of items.</param>
        /// <param name="byFn">The function to compute key values from items.</param>
        /// <param name="value">
        /// Returns the minimum non-null key value produced, or null if all key values are null.
        /// </param>
        /// <returns>
        /// The item with the minimum non-null key value, or the first item if all keys are null.
        /// </returns>
        public static TSource ArgMin<TSource, TKey>(
            this IEnumerable<TSource> items,
            Func<TSource, TKey?> byFn, out TKey? value)
            where TKey : struct, IComparable<TKey>
        {
            using (var enumerator = items.GetEnumerator())
            {
                if (!enumerator.MoveNext())
                    throw new InvalidOperationException(StringResolver.Decode("", 58824));

                TSource result = enumerator.Current;
                value = byFn(result);
                while (enumerator.MoveNext())
                {
                    TKey? candidateValue = byFn(enumerator.Current);
                    if (candidateValue != null)
                    {
                        if (value == null || value.Value.CompareTo(candidateValue.Value) > 0)
                        {
                            result = enumerator.Current;
                            value = candidateValue;
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Returns the item with the minimum key value processed by a function.
        /// </summary>
        /// <typeparam name="TSource">The type of the items in the sequence.</typeparam>
        /// <typeparam name="TKey">The type of the key values.</typeparam>
        /// <param name="items">The sequence of items.</param>
        /// <param name="byFn">The function to compute key values from items.</param>
        /// <returns>The items that has the minimum computed key value.</returns>
        public static TSource ArgMin<TSource, TKey>(
            this IEnumerable<TSource> items,
            Func<TSource, TKey> byFn)
            where TKey : IComparable<TKey>
        {
            TKey ignoredValue;
            return items.ArgMin(byFn, out ignoredValue);
        }

        /// <summary>
        /// Given an enumerable of nullable types, returns the item with the minimum non-null key value
        /// produced by a nullable valued function.
        /// </summary>
        /// <typeparam name="TSource">The item type of the sequence.</typeparam>
        /// <typeparam name="TKey">The type of the key values; should be nullable.</typeparam>
        /// <param name="items">The sequence of items.</param>
        /// <param name="byFn">The function to compute key values.</param>
        /// <returns>
        /// The item with the minimum non-null key value, or the first item if all keys are null.
        /// </returns>
        public static TSource ArgMin<TSource, TKey>(
            this IEnumerable<TSource> items,
            Func<TSource, TKey?> byFn)
            where TKey : struct, IComparable<TKey>
        {
            TKey? ignoredValue;
            return items.ArgMin(byFn, out ignoredValue);
        }

        /// <summary>
        /// Given an enumerable, returns the item with the maximum key value processed by a function.
        /// </summary>
        /// <typeparam name="TSource">The type of the items in the sequence.</typeparam>
        /// <typeparam name="TKey">The type of the key values.</typeparam>
        /// <param name="items">The sequence of items.</param>
        /// <param name="byFn">The function to compute key values from items.</param>
        /// <param name="value">Returns the computed maximum key value.</param>
        /// <returns>The item that as the maximum computed key value.</returns>
        public static TSource ArgMax<TSource, TKey>(
            this IEnumerable<TSource> items,
            Func<TSource, TKey> byFn, out TKey value)
            where TKey : IComparable<TKey>
        {
            using (var enumerator = items.GetEnumerator())
            {
                if (!enumerator.MoveNext())
                    throw new InvalidOperationException(StringResolver.Decode("", 61968));

                TSource result = enumerator.Current;
                value = byFn(result);
                while (enumerator.MoveNext())
                {
                    TKey candidateValue = byFn(enumerator.Current);
                    if (value.CompareTo(candidateValue) < 0)
                    {
                        result = enumerator.Current;
                        value = candidateValue;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Given an enumerable of nullable types, returns the item with the maximum non-null key value
        /// produced by a nullable valued function.
        /// </summary>
        /// <typeparam name="TSource">The item type of the sequence.</typeparam>
        /// <typeparam name="TKey">The type of the key values; should be nullable.</typeparam>
        /// <param name="items">The sequence of items.</param>
        /// <param name="byFn">The function to compute key values from items.</param>
        /// <param name="value">
        /// Returns the maximum non-null key value produced, or null if all key values are null.
        /// </param>
        /// <returns>
        /// The item with the maximum non-null key value, or the first item if all keys are null.
        /// </returns>
        public static TSource ArgMax<TSource, TKey>(
            this IEnumerable<TSource> items,
            Func<TSource, TKey?> byFn, out TKey? value)
            where TKey : struct, IComparable<TKey>
        {
            using (var enumerator = items.GetEnumerator())
            {
                if (!enumerator.MoveNext())
                    throw new InvalidOperationException(StringResolver.Decode("", 61469));

                TSource result = enumerator.Current;
                value = byFn(result);
                while (enumerator.MoveNext())
                {
                    TKey? candidateValue = byFn(enumerator.Current);
                    if (candidateValue != null)
                    {
                        if (value == null || value.Value.CompareTo(candidateValue.Value) < 0)
                        {
                            result = enumerator.Current;
                            value = candidateValue;
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Returns the item with the maximum key value processed by a function.
        /// </summary>
        /// <typeparam name="TSource">The type of the items in the sequence.</typeparam>
        /// <typeparam name="TKey">The type of the key values.</typeparam>
        /// <param name="items">The sequence of items.</param>
        /// <param name="byFn">The function to compute key values from items.</param>
        /// <returns>The items that has the maximum computed key value.</returns>
        public static TSource ArgMax<TSource, TKey>(
            this IEnumerable<TSource> items,
            Func<TSource, TKey> byFn)
            where TKey : IComparable<TKey>
        {
            TKey ignoredValue;
            return items.ArgMax(byFn, out ignoredValue);
        }

        /// <summary>
        /// Given an enumerable of nullable types, returns the item with the maximum non-null key value
        /// produced by a nullable valued function.
        /// </summary>
        /// <typeparam name="TSource">The item type of the sequence.</typeparam>
        /// <typeparam name="TKey">The type of the key values; should be nullable.</typeparam>
        /// <param name="items">The sequence of items.</param>
        /// <param name="byFn">The function to compute key values.</param>
        /// <returns>
        /// The item with the maximum non-null key value, or the first item if all keys are null.
        /// </returns>
        public static TSource ArgMax<TSource, TKey>(
            this IEnumerable<TSource> items,
            Func<TSource, TKey?> byFn)
            where TKey : struct, IComparable<TKey>
        {
            TKey? ignoredValue;
            return items.ArgMax(byFn, out ignoredValue);
        }
    }
}
