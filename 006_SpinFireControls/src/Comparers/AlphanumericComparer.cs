using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace SpinFire.Controls.Comparers
{
    /// <summary>
    /// Orders values by their text, reading runs of digits as numbers, so "Folder2" sorts before
    /// "Folder10". Letters compare case-insensitively by the current culture; null sorts first.
    /// </summary>
    public class AlphanumericComparer : IComparer<object>, IComparer, IComparer<string>
    {
        public static AlphanumericComparer Default { get; } = new AlphanumericComparer();

        public int Compare(object x, object y)
        {
            return Compare(x?.ToString(), y?.ToString());
        }

        public int Compare(string x, string y)
        {
            if (ReferenceEquals(x, y)) return 0;
            if (x == null) return -1;
            if (y == null) return 1;

            int i = 0, j = 0;
            while (i < x.Length && j < y.Length)
            {
                if (char.IsDigit(x[i]) && char.IsDigit(y[j]))
                {
                    int startX = i, startY = j;
                    while (i < x.Length && char.IsDigit(x[i])) i++;
                    while (j < y.Length && char.IsDigit(y[j])) j++;
                    string numberX = x.Substring(startX, i - startX).TrimStart('0');
                    string numberY = y.Substring(startY, j - startY).TrimStart('0');
                    // Without leading zeros the longer run is the larger number; equal lengths
                    // compare digit by digit.
                    int result = numberX.Length != numberY.Length
                        ? numberX.Length.CompareTo(numberY.Length)
                        : string.CompareOrdinal(numberX, numberY);
                    if (result != 0) return result;
                }
                else
                {
                    int result = string.Compare(x[i].ToString(), y[j].ToString(), CultureInfo.CurrentCulture, CompareOptions.IgnoreCase);
                    if (result != 0) return result;
                    i++;
                    j++;
                }
            }

            // A shorter text that matches the start of the longer one comes first.
            return (x.Length - i).CompareTo(y.Length - j);
        }
    }
}
