/*
 * Returns the first item matching pred; def runs only when none does, so the fallback is lazy.
 */
using System;
using System.Collections.Generic;

internal static class FirstOrFallbackExtensions {
    public static T FirstOrFallback<T>(this IEnumerable<T> _this, Predicate<T> pred, Func<T> def) {
        foreach (var item in _this) {
            if (pred(item)) {
                return item;
            }
        }

        return def();
    }
}
