using System.Collections.Generic;

/// <summary>
/// Represents a triangle in n-dimensional space.
/// </summary>
internal class Triangle<T>
{
    /// <summary>
    /// The points vector.
    /// </summary>
    protected readonly T[] items;

    /// <summary>
    /// Gets the first vertex.
    /// </summary>
    public T First => items[0];

    /// <summary>
    /// Gets the second vertex.
    /// </summary>
    public T Second => items[1];

    /// <summary>
    /// Gets the third vertex.
    /// </summary>
    public T Third => items[2];

    /// <summary>
    /// Gets the index-th vertex in this triangle.
    /// </summary>
    /// <param name="index"></param>
    public T this[int index] => items[index];

    /// <summary>
    /// Returns the vertices in this triangle.
    /// </summary>
    public IEnumerable<T> Enumerate()
    {
        yield return items[0];
        yield return items[1];
        yield return items[2];
    }

    public Triangle(T first, T second, T third)
    {
        // Each triangle owns a new 3-element array, so the indexer throws IndexOutOfRangeException
        // outside 0 to 2.
        items = new[] { first, second, third };
    }
}
