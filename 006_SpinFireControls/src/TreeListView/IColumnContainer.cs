using System.Collections.Generic;

namespace SpinFire.Controls.TreeListView
{
  /// <summary>
  /// Keys are column tag names. Each value pairs the order number (Key) with the width (Value), for
  /// example "Name" gives (0, 120.0).
  /// </summary>
  public interface IColumnContainer
  {
    /// <summary>
    /// Contains saved data for columns in correct order (grouped by name, including non-nullable width, 
    /// allowing to not show to user columns that are defined in code, but removed in the xaml.
    /// - int defines column order number
    /// - double defines column width
    /// </summary>
    Dictionary<string, KeyValuePair<int, double>> ColumnsDataByName { get; }

    /// <summary>
    /// Updates column data in provider on UI changes
    /// </summary>
    void UpdateColumnData(string colunmTagName, int colunmOrder, double colunmWidth);

    /// <summary>
    /// Saves the store file changes
    /// </summary>
    void SaveColumnsData();
  }
}
