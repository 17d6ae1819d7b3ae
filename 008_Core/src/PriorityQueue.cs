using System;
using System.Collections.Generic;
using System.Linq;

public class PriorityQueue<TKey, TValue> where TKey : IComparable<TKey> {
    private readonly List<KeyValuePair<TKey, TValue>> list;

    public int Count => list.Count;

    public KeyValuePair<TKey, TValue> Min => list[0];

    private static int GetParentIndex(int index) {
        if (index == 0) {
            throw new IndexOutOfRangeException("You can't have a parent when you're the root!");
        }

        return (index + 1) / 2 - 1;
    }

    private static int GetLeftChildIndex(int index) {
        return (index + 1) * 2 - 1;
    }

    private static int GetRightChildIndex(int index) {
        return (index + 1) * 2;
    }

    private void siftUp(int index) {
        if (index == 0) {
            // There's no more to go up.
            return;
        }

        int parentIndex = GetParentIndex(index);

        if (list[parentIndex].Key.CompareTo(list[index].Key) > 0) {
            // Our parent is larger than us, so we should be swapped.
            list.Swap(index, parentIndex);
            // Iterate again, now that we have moved up.
            siftUp(parentIndex);
        }
    }

    private void siftDown(int index) {
        int leftChildIndex = GetLeftChildIndex(index);

        if (leftChildIndex > list.Count - 1) {
            // We don't have a left child, so we know that we don't have a right child.
            return;
        }

        int? swapIndex = null;
        bool aboveLeft = list[index].Key.CompareTo(list[leftChildIndex].Key) > 0;

        int rightChildIndex = GetRightChildIndex(index);

        if (rightChildIndex > list.Count - 1) {
            // We don't have a right child, just the left child.
            // Swap with the left child.
            if (aboveLeft) {
                swapIndex = leftChildIndex;
            }
        }
        else {
            // We have a right child as well as a left child.
            bool aboveRight = list[index].Key.CompareTo(list[rightChildIndex].Key) > 0;

            if (aboveLeft && aboveRight) {
                swapIndex = (list[leftChildIndex].Key.CompareTo(list[rightChildIndex].Key) > 0) ? // If the left child is above the right one..(KEYS)
                                rightChildIndex : // Swap with the right child in that case.
                                leftChildIndex; // Otherwise, swap with the left child.
            }
            else if (aboveLeft) {
                swapIndex = leftChildIndex;
            }
            else if (aboveRight) {
                swapIndex = rightChildIndex;
            }
        }

        if (swapIndex != null) {
            // We should be swapped.
            list.Swap(index, (int)swapIndex);
            // Iterate again, now that we have moved down.
            siftDown((int)swapIndex);
        }
    }

    public void Enqueue(TKey key, TValue value) {
        list.Add(new KeyValuePair<TKey, TValue>(key, value));
        siftUp(list.Count - 1);
    }

    public KeyValuePair<TKey, TValue> Dequeue() {
        var ret = list.First();
        list[0] = list[list.Count - 1];
        list.RemoveAt(list.Count - 1);

        siftDown(0);

        return ret;
    }

    /// <summary>
    /// Creates a new instance of the <see cref="PriorityQueue{TKey, TValue}"/> class.
    /// </summary>
    public PriorityQueue() {
        list = new List<KeyValuePair<TKey, TValue>>();
    }

    /// <summary>
    /// Creates a new instance of the <see cref="PriorityQueue{TKey, TValue}"/> class.
    /// </summary>
    /// <param name="collection">Collection to add elements from.</param>
    public PriorityQueue(IEnumerable<KeyValuePair<TKey, TValue>> collection) : this() {
        foreach (var item in collection) {
            Enqueue(item.Key, item.Value);
        }
    }
}
