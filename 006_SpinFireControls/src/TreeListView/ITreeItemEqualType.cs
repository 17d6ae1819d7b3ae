/*
 * Compares an item's type with a given Type and reports whether multiselect may include it.
 */
using System;

namespace SpinFire.Controls.TreeListView
{
  public interface ITreeItemEqualType
  {
    bool IsEqualType(Type type);
    bool CanBeInMultiselect { get; }
  }
}
