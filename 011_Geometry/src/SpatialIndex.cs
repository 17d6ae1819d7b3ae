/*
 * Builds a binary tree of bounding boxes over items and answers spatial queries on it.
 * Construction recursively splits the item list along the longest axis of the union box, and stops
 * at a depth limit or when either half would fall under the per-node limit; leaves hold items and
 * inner nodes hold two children. Queries walk the tree with an explicit stack or, for
 * nearest-first results, merge the lazily produced streams of the children by distance. Map and
 * EnumerateItems reshape or flatten the tree without testing bounds.
 */
using System;
using System.Collections.Generic;
using System.Linq;

partial class SpatialIndex<T> {
    private readonly SpatialIndex<T>[] _childNodes;
    private readonly List<T> _items;
    private readonly BoundingBox2 _bounds;

    public BoundingBox2 Bounds {
        get { return _bounds; }
    }

    /// <summary>
    /// A node is a leaf exactly when it holds an item list; an empty tree is a leaf with no bounds.
    /// </summary>
    public bool IsLeaf {
        get { return _items != null; }
    }

    /// <summary>
    /// Walks depth-first without recursion. Inner nodes push only children whose non-null bounds
    /// pass the predicate, and leaves pass every item to intersectionFunction, yielding non-null
    /// results lazily in traversal order. The root itself is never tested against the predicate.
    /// </summary>
    private IEnumerable<ScoredItem<TIntersection>> ApplyFunctions<TIntersection>(Func<BoundingBox2, bool> isBoundsOfInterest, Func<T, ScoredItem<TIntersection>?> intersectionFunction) {

        var unprocessed = new Stack<SpatialIndex<T>>();
        unprocessed.Push(this);

        while (unprocessed.Count > 0) {

            SpatialIndex<T> current = unprocessed.Pop();

            if (current.IsLeaf) {

                for (int i = 0; i < current._items.Count; i++) {
                    var intersection = intersectionFunction(current._items[i]);

                    if (intersection.HasValue)
                        yield return intersection.Value;
                }

            } else {

                for (int i = 0; i < current._childNodes.Length; i++) {
                    SpatialIndex<T> child = current._childNodes[i];

                    if (child._bounds != null && isBoundsOfInterest(child._bounds))
                        unprocessed.Push(child);
                }

            }

        }

    }

    public IEnumerable<ScoredItem<TIntersection>> QueryHitsByDistance<TIntersection>(Func<BoundingBox2, bool> isBoundsOfInterest, Func<T, ScoredItem<TIntersection>?> intersectionFunction) {

        // OrderBy buffers every hit before yielding, so the whole region of interest is scanned
        // before the first result comes out.
        return ApplyFunctions(isBoundsOfInterest, intersectionFunction).OrderBy(x => x.Distance);

    }

    /// <summary>
    /// Yields items in ascending distance, lazily, and enters a child only when its bounds distance
    /// is non-null. The order holds only if boundsToDistanceFunction never exceeds the distance of
    /// any item inside those bounds, because items are released against that value.
    /// </summary>
    public IEnumerable<ScoredItem<TCalculationResult>> QueryNearest<TCalculationResult>(Func<BoundingBox2, double?> boundsToDistanceFunction, Func<T, ScoredItem<TCalculationResult>?> calculationFunction) {

        if (IsLeaf) {
            var results = new List<ScoredItem<TCalculationResult>>();

            for(int i = 0; i < _items.Count; i++) {
                var result = calculationFunction(_items[i]);

                if (result.HasValue)
                    results.Add(result.Value);
            }
            // Leaves score all their items up front and sort them, so each child stream is already
            // ascending.
            results.Sort((a,b) => a.Distance < b.Distance ? -1 : a.Distance == b.Distance ? 0 : 1);

            foreach (var scoredItem in results)
                yield return scoredItem;

            yield break;

        }

        // Each child stream is keyed by the distance of its next candidate, which starts as the
        // child's bounds distance.
        var orderedBounds = new PriorityQueue<double, IEnumerator<ScoredItem<TCalculationResult>>>();

        for (int i = 0; i < _childNodes.Length; i++) {
            SpatialIndex<T> root = _childNodes[i];

            if (root._bounds != null) {
                double? distance = boundsToDistanceFunction(root._bounds);
                if (distance.HasValue)
                    orderedBounds.Enqueue(distance.Value, root.QueryNearest(boundsToDistanceFunction, calculationFunction).GetEnumerator());
            }
        }

        // A single child's stream is already ordered and passes through unchanged; the dequeue
        // empties the queue, so the merge loop below is skipped.
        if (orderedBounds.Count == 1) {
            IEnumerator<ScoredItem<TCalculationResult>> onlyVolume = orderedBounds.Dequeue().Value;

            while (onlyVolume.MoveNext())
                yield return onlyVolume.Current;
        }

        var nextVolumes = new PriorityQueue<double, ScoredItem<TCalculationResult>>();

        // Each pass advances the stream with the smallest key by one item, buffers that item, and
        // re-queues the stream under the item's distance; exhausted streams are dropped.
        while (orderedBounds.Count > 0) {
            IEnumerator<ScoredItem<TCalculationResult>> volume = orderedBounds.Dequeue().Value;

            if (volume.MoveNext()) {
                ScoredItem<TCalculationResult> scoredItem = volume.Current;
                nextVolumes.Enqueue(scoredItem.Distance, scoredItem);
                orderedBounds.Enqueue(scoredItem.Distance, volume);
            }

            if (orderedBounds.Count == 0) {

                while (nextVolumes.Count > 0)
                    yield return nextVolumes.Dequeue().Value;

            } else {
                // No pending stream can produce anything closer than its key, so buffered items up
                // to the smallest key are final. For example, with 2.0 and 5.0 buffered and a
                // smallest pending key of 3.0, only 2.0 is yielded.
                double lastVolDistance = orderedBounds.Min.Key;

                while (nextVolumes.Count > 0 && nextVolumes.Min.Key <= lastVolDistance)
                    yield return nextVolumes.Dequeue().Value;
            }
        }
    }

    /// <summary>
    /// Each leaf item is replaced by the subtree itemMap returns, so old leaves become inner nodes
    /// over those subtrees; every node keeps its old bounds.
    /// </summary>
    public SpatialIndex<TNew> Map<TNew>(Func<T, SpatialIndex<TNew>> itemMap) {
        if (IsLeaf)
            return new SpatialIndex<TNew>(_items.Select(itemMap).ToArray(), _bounds);
        else
            return new SpatialIndex<TNew>(_childNodes.Select(x => x.Map(itemMap)).ToArray(), _bounds);
    }

    /// <summary>
    /// Visits every node regardless of bounds; children are pushed in array order, so the last
    /// child's items come out first.
    /// </summary>
    public IEnumerable<T> EnumerateItems() {

        var unprocessed = new Stack<SpatialIndex<T>>();
        unprocessed.Push(this);

        while (unprocessed.Count > 0) {

            SpatialIndex<T> current = unprocessed.Pop();

            if (current._childNodes != null) {
                foreach (var child in current._childNodes) {
                    unprocessed.Push(child);
                }
            }

            List<T> items = current._items;
            if (items == null)
                continue;

            foreach (var item in items) {
                yield return item;
            }
        }
    }

    /// <summary>
    /// Builds an inner node from children that are already built, as Map does.
    /// </summary>
    private SpatialIndex(SpatialIndex<T>[] childNodes, BoundingBox2 bounds) {
        _childNodes = childNodes;
        _bounds = bounds;
        _items = null; //explicit for code review
    }

    /// <summary>Indexes the items by the boxes the function gives them.</summary>
    public SpatialIndex(IEnumerable<T> items, Func<T, BoundingBox2> getBounds, int maximumDepth = -1, int itemsPerNodeLimit = 15)
        : this(items.Select(item => new IndexedItem<T>(item, getBounds(item))).ToList(), maximumDepth, itemsPerNodeLimit) {
    }

    /// <summary>
    /// Expects items already wrapped with their boxes and centers. The halves are taken by
    /// position, so the list order decides the split.
    /// </summary>
    public SpatialIndex(List<IndexedItem<T>> items, int maximumDepth = -1, int itemsPerNodeLimit = 15) {

        // An empty input gives a leaf with null bounds, and queries skip such a node when it is a
        // child.
        if (items.Count == 0) {
            _bounds = null;
            _items = new List<T>();
            _childNodes = null;
            return;
        }

        // The node's bounds are the union of all item boxes.
        _bounds = items.Select(x => x.Bounds).Aggregate((x, y) => x.Union(y));

        // The default depth of -1 only moves further below zero, so without a positive depth only
        // the item counts end the splitting.
        if (maximumDepth == 0 || items.Count == 1) {
            //make a leaf node from all remaining items
            _items = items.Select(x => x.Value).ToList();
            _childNodes = null;
            return;
        }

        int axis = _bounds.LongestAxis();

        // find array index that separates the axis bound the most evenly and expand the node there
        var index = items.BinarySearch((x, y) => x.Point[axis].CompareTo(y.Point[axis]));
        // The first index items go to one half and the rest go to the other.
        index++;

        // Both halves must hold at least itemsPerNodeLimit items. For example, with a limit of 15
        // and 40 items, an index of 20 splits them 20/20, while an index of 10 keeps all 40 in one
        // leaf.
        if (index < itemsPerNodeLimit || (items.Count - index) < itemsPerNodeLimit) {
            // too few items to make another node, make leaf node from all remaining items
            _items = items.Select(x => x.Value).ToList();
            _childNodes = null;
            return;
        }

        var firstList = items.Take(index).ToList();
        var secondList = items.Skip(index).ToList();

        _items = null;
        // The second half becomes the first child, and the depth drops by one per level.
        _childNodes = new[] { new SpatialIndex<T>(secondList, maximumDepth - 1, itemsPerNodeLimit), new SpatialIndex<T>(firstList, maximumDepth - 1, itemsPerNodeLimit) };
    }
}
