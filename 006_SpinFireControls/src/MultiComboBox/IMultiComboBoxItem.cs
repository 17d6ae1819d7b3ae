using SpinFire.Controls.TreeListView;

namespace SpinFire.Controls.MultiComboBox
{
  /// <summary>
  /// Defines a tree item with checkbox that can be either included 
  /// in the final list, or excluded from it.
  /// </summary>
  public interface IMultiComboBoxItem : ISelectable, IExpandable
  {
    /// <summary>
    /// Defines the key string of the item.
    /// </summary>
    string Key { get; set; }

    /// <summary>
    /// Returns a display name for the item; it is used to display in this
    /// item.
    /// </summary>
    string DisplayName { get; }

    /// <summary>
    /// Returns a description for the item; it is used to display a tool tip to
    /// this item.
    /// </summary>
    string Description { get; }

    /// <summary>
    /// Defines a parent item: more exactly, its key string.
    /// </summary>
    string ParentKey { get; }

    /// <summary>
    /// Defines whether the item is to be enabled or disabled.
    /// </summary>
    bool? IsChecked { get; set; }

    /// <summary>
    /// Defines whether the top ancestor has its IsChecked property set to true 
    /// (that means that the same items are locked)
    /// </summary>
    bool IsTopAncestorChecked { get; }

    /// <summary>
    /// Changes IsChecked property value according to value True in the Items property of the instance of MultiComboBoxViewModel.
    /// </summary>
    void UpdateIsChecked();

    /// <summary>
    /// Updates titles of the combo box content respectively to changed IsChecked states
    /// </summary>
    void UpdateTitles();

    /// <summary>
    /// It is used especially in a tree when a high-level item's check box is clicked - we have to pass this function to all descendants.
    /// </summary>
    void SetIsChecked(bool? value);
  }
}
