using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal static partial class ListSearchExtensions
{
	private static int SearchFrom<T>(this List<T> @this, int item, Func<T, T, int> comparer)
	{
		// The search window starts as the whole list, from index 0 to Count - 1.
		return SearchRange(@this, item, 0, @this.Count - 1, comparer);
	}

	private static int SearchRange<T>(this List<T> @this, int item, int left, int right, Func<T, T, int> comparer)
	{
		while (true)
		{
			int found = BinarySearchElement(@this, left, right, comparer);
			if (found == item)
			{
				return found;
			}
			// The window shrinks to the side of the returned index that holds the target index.
			if (item < found)
			{
				right = found - 1;
			}
			else
			{
				left = found + 1;
			}
		}
	}

	/// <summary>
	/// Performs binary search over the sequence with the supplied element comparer.
	/// </summary>
	/// <param name="this">
	/// A sequence consisting of elements to compare against.
	/// </param>
	/// <param name="comparer">
	/// The comparer that performs the element comparison to check for match, greater-than, or less than against an item.
	/// </param>
	/// <returns>
	/// The index found by the search.
	/// </returns>
	/// <summary>
	/// One partition step over [left, right]: the middle element becomes the pivot, smaller
	/// elements move before it and the others after it, and the pivot's final index is returned.
	/// </summary>
	private static int BinarySearchElement<T>(List<T> list, int left, int right, Func<T, T, int> comparer)
	{
		int middle = left + (right - left) / 2;
		list.Swap(middle, right);
		T pivot = list[right];
		int store = left;
		for (int i = left; i < right; i++)
		{
			if (comparer(list[i], pivot) < 0)
			{
				list.Swap(i, store);
				store++;
			}
		}

		list.Swap(store, right);
		return store;
	}

	public static int BinarySearch<T>(this List<T> @this, Func<T, T, int> comparer)
	{
		// The search starts at the middle index, for example 3 for both 7 and 8 elements.
		return SearchFrom(@this, (@this.Count - 1) / 2, comparer);
	}
}
