using System.Collections.Generic;

public static class ListExtensions
{
    /// <summary>Exchanges the items at the two indices in place.</summary>
    public static void Swap<T>(this IList<T> list, int first, int second)
    {
        T item = list[first];
        list[first] = list[second];
        list[second] = item;
    }
}
