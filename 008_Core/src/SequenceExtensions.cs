/*
 * Sequence helpers that mostly treat a sequence as circular. GetRunAt and GetRunAt2 find the block
 * of consecutive matches around an index, wrapping from the end to the start. SplitRuns lazily
 * cuts a sequence into runs of matches, with __ReadRun reading one run at a time from a shared
 * enumerator. CycleFrom, Rotations and IsRotationOf build and compare rotations.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal static class SequenceExtensions {
    /// <summary>
    /// Skips non-matching items, counting them in flips, then gathers matches until a miss or the
    /// end; returns null if no match remains. The miss that ends a run is consumed and not counted
    /// in the next call's flips.
    /// </summary>
    private static List<T> __ReadRun<T>(IEnumerator<T> iter, Predicate<T> pred, out int flips) {
        flips = -1;
        bool end;

        do {
            end = !iter.MoveNext();
            flips += 1;
        }
        while (!end && !pred(iter.Current));

        if (end) {
            return null;
        }

        var ret = new List<T>();

        do {
            ret.Add(iter.Current);
        }
        while (iter.MoveNext() && pred(iter.Current));

        return ret;
    }

    /// <summary>
    /// Returns the circular run of matches containing selected, which must be an index of the list;
    /// an empty list or a non-matching selected item gives an empty list. Example: [a,b,x,c] with
    /// a, b and c matching and selected 0 gives [c,a,b].
    /// </summary>
    public static List<T> GetRunAt<T>(this IEnumerable<T> _this, Func<T, bool> predicate, int selected) {
        var list = _this as IList<T> ?? _this.ToArray();
        var ret = new List<T>();

        if (list.Count == 0 || !predicate(list[selected])) {
            return ret;
        }

        int first = selected - 1;

        while (first >= 0 && predicate(list[first])) {
            first--;
        }

        first++;
        int last = selected + 1;

        while (last < list.Count && predicate(list[last])) {
            last++;
        }

        last--;

        // Every item matches; returning here also keeps the wrap-around scans below from running
        // past the list.
        if (first == 0 && last == list.Count - 1) {
            return list.ToList();
        }

        int stop = -1;

        // The run touches index 0, so tail matches come first; the miss at last + 1 stops this
        // scan.
        if (first == 0) {
            int start = list.Count - 1;

            while (predicate(list[start])) {
                start--;
            }

            for (int i = start + 1; i < list.Count; i++) {
                ret.Add(list[i]);
            }
        }
        else if (last == list.Count - 1) {
            // The run touches the end, so matches from index 0 up to stop are appended after it.
            stop = 0;

            while (predicate(list[stop])) {
                stop++;
            }

            stop--;
        }

        for (int i = first; i <= last; i++) {
            ret.Add(list[i]);
        }

        if (stop != -1) {
            for (int i = 0; i <= stop; i++) {
                ret.Add(list[i]);
            }
        }

        return ret;
    }

    /// <summary>
    /// Same as GetRunAt, but the predicate also receives each item's index.
    /// </summary>
    public static List<T> GetRunAt2<T>(this IEnumerable<T> _this, Func<T, int, bool> predicate, int selected) {
        var list = _this as IList<T> ?? _this.ToArray();
        var ret = new List<T>();

        if (list.Count == 0 || !predicate(list[selected], selected)) {
            return ret;
        }

        int first = selected - 1;

        while (first >= 0 && predicate(list[first], first)) {
            first--;
        }

        first++;
        int last = selected + 1;

        while (last < list.Count && predicate(list[last], last)) {
            last++;
        }

        last--;

        if (first == 0 && last == list.Count - 1) {
            return list.ToList();
        }

        int stop = -1;

        if (first == 0) {
            int start = list.Count - 1;

            while (predicate(list[start], start)) {
                start--;
            }

            for (int i = start + 1; i < list.Count; i++) {
                ret.Add(list[i]);
            }
        }
        else if (last == list.Count - 1) {
            stop = 0;

            while (predicate(list[stop], stop)) {
                stop++;
            }

            stop--;
        }

        for (int i = first; i <= last; i++) {
            ret.Add(list[i]);
        }

        if (stop != -1) {
            for (int i = 0; i <= stop; i++) {
                ret.Add(list[i]);
            }
        }

        return ret;
    }

    /// <summary>
    /// Yields runs of matches and drops the misses between them. The first run is held back and
    /// yielded last, merged onto the end of the final run when the sequence both starts and ends
    /// with a match. Example: with a, b, c and d matching, [a,x,b,x,c,d] gives [b], then [c,d,a].
    /// </summary>
    public static IEnumerable<List<T>> SplitRuns<T>(this IEnumerable<T> _this, Predicate<T> pred) {
        int flips;
        bool lastMatches = false;
        // Records each predicate result, so at the end lastMatches tells whether the final item
        // matched.
        Predicate<T> test = item => lastMatches = pred(item);
        var iter = _this.GetEnumerator();
        var current = __ReadRun(iter, test, out flips);

        if (current == null) {
            yield break;
        }

        // Zero flips means the very first item matched.
        bool isFlipped = flips == 0;
        var next = __ReadRun(iter, test, out flips);

        if (next == null) {
            yield return current;
            yield break;
        }

        while (true) {
            var temp = next;
            next = __ReadRun(iter, test, out flips);

            if (next == null) {
                if (isFlipped && lastMatches) {
                    temp.AddRange(current);
                    yield return temp;
                    yield break;
                }
                else {
                    yield return temp;
                    yield return current;
                    yield break;
                }
            }
            else {
                yield return temp;
            }
        }
    }

    /// <summary>
    /// Yields items from start onward, then those before it. A list uses start modulo Count; other
    /// sequences buffer the first start items, and if the sequence is shorter the buffer is cycled
    /// instead, so start 5 over [a,b,c] gives c,a,b.
    /// </summary>
    public static IEnumerable<T> CycleFrom<T>(this IEnumerable<T> _this, int start) {
        var list = _this as IList<T>;

        if (list != null) {
            if (list.Count == 0) {
                yield break;
            }

            int offset = start % list.Count;

            for (int i = offset; i < list.Count; i++) {
                yield return list[i];
            }

            for (int i = 0; i < offset; i++) {
                yield return list[i];
            }
        }
        else {
            var skipped = new List<T>();

            using (var iter = _this.GetEnumerator()) {
                int count = 0;

                for (; count < start && iter.MoveNext(); count++) {
                    skipped.Add(iter.Current);
                }

                if (count == start) {
                    while (iter.MoveNext()) {
                        yield return iter.Current;
                    }

                    foreach (var item in skipped) {
                        yield return item;
                    }
                }
                else {
                    foreach (var item in skipped.CycleFrom(start)) {
                        yield return item;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Yields Count rotations, the first being the list itself; an empty input yields one empty
    /// rotation.
    /// </summary>
    public static IEnumerable<IEnumerable<T>> Rotations<T>(this IEnumerable<T> _this) {
        var temp = _this as List<T> ?? _this.ToList();

        yield return temp;

        for (int i = 1; i < temp.Count; i++) {
            yield return temp.CycleFrom(i);
        }
    }

    /// <summary>
    /// Two empty sequences count as rotations of each other, since the only rotation is empty.
    /// </summary>
    public static bool IsRotationOf<T>(this IEnumerable<T> _this, IEnumerable<T> that) {
        var l0 = _this as List<T> ?? _this.ToList();
        var l1 = that as List<T> ?? that.ToList();

        if (l0.Count != l1.Count) {
            return false;
        }

        return l0.Rotations().Any(a => a.SequenceEqual(l1));
    }
}
