/*
 * Exposes an array through Count, an indexer and enumeration, with no setters; derived classes
 * read the same array through the protected items field.
 */
using System.Collections.Generic;

internal class ReadOnlyArray<T> : IEnumerable<T>, System.Collections.IEnumerable
{
    protected readonly T[] items;

    public int Count
    {
        get { return items.Length; }
    }

    public T this[int index]
    {
        get { return items[index]; }
    }

    public static ReadOnlyArray<T> FromEnumerable(IEnumerable<T> source)
    {
        return new ReadOnlyArray<T>(System.Linq.Enumerable.ToArray<T>(source));
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return items.GetEnumerator();
    }

    public IEnumerator<T> GetEnumerator()
    {
        return ((IEnumerable<T>) items).GetEnumerator();
    }

    /// <summary>
    /// Keeps the given array itself, so later changes to it show through.
    /// </summary>
    protected ReadOnlyArray(T[] items)
    {
        this.items = items;
    }
}
