/*
 * Compares lists element by element through IEquatable<T>, and hashes the count plus every element
 * so that lists equal under Equals hash alike.
 */
using System.Collections.Generic;

public class SequenceEqualityComparer<T, TList> : IEqualityComparer<TList> where T : System.IEquatable<T> where TList : IList<T> {
    public bool Equals(TList x, TList y) {
        // Two null lists are unequal too, since either being null returns false.
        if (x == null || y == null) {
            return false;
        }

        // Don't bother comparing if counts aren't equal.
        if (x.Count != y.Count) {
            return false;
        }

        for (int i = 0; i < x.Count; i++) {
            if (!x[i].Equals(y[i])) {
                return false;
            }
        }

        return true;
    }

    public int GetHashCode(TList obj) {
        // The count is mixed in first, then elements in order, so order changes the hash.
        int hash = 31;
        hash = HashCombiner.Combine(hash, obj.Count);

        foreach (var item in obj) {
            hash = HashCombiner.Combine(hash, item.GetHashCode());
        }

        return hash;
    }
}
