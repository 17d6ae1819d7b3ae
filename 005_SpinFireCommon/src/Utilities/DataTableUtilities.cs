/*
 * Adds a DataTable column for one component of a point, with a localized caption.
 */
using System;
using System.Data;
using System.Windows;
using SpinFire.Core;
using SpinFire.IO.Data;

namespace SpinFire.Common.Utilities
{
    public static class DataTableUtilities
    {
        public static void AddColumnForPoint(this DataTable dataTable, string postFix, bool displayUnits, string name)
        {
            // For name "X" and postFix "2", the column is named "X2" and captioned with the
            // resource for "X" followed by " 2". It holds strings when displayUnits is true,
            // otherwise Double.
            dataTable.Columns.Add(new DataColumn(
                name + postFix,
                displayUnits ? typeof(string) : typeof(Double))
                              {
                                  Caption =
                                      $"{Application.Current.TryFindResource(name)} {postFix}"
                              });
        }
    }
}
