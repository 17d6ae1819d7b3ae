namespace SpinFire.Controls.TreeListView
{
  /// <summary>
  /// Interface for an object that can be selected (and presumably removed from the selection as well).
  /// </summary>
  /// <remarks>
  /// This interface implies that its implementing class implements also (as a consequence) the interface IParent.
  /// </remarks>
  public interface ISelectable
  {
    /// <summary>
    /// Defines whether the item is selected or not.
    /// </summary>
    bool IsSelected { get; set; }

    /// <summary>
    /// Defines whether the item can be selected: e.g. a label cannot be selected, but can be in a tree.
    /// </summary>
    bool CanBeSelected { get; }

    /// <summary>
    /// Defines the tree hierarchy parent of the selectable item.
    /// </summary>
    ISelectable Parent { get; }
  }
}
