/*
 * Lazily concatenates the inner sequences in order, enumerating each only when iteration reaches
 * it.
 */
using System.Collections.Generic;

public static class FlattenExtensions {
    public static IEnumerable<T> Flatten<T>(this IEnumerable<IEnumerable<T>> _this) {
        foreach (var inner in _this) {
            foreach (var item in inner) {
                yield return item;
            }
        }
    }
}
