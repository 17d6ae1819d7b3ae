namespace SpinFire.Controls.TreeListView
{
  /// <summary>
  /// Defines an item that can be expanded in the tree: i.e. shows some elements,
  /// that may be rendered in a tree view recursively.
  /// </summary>
  public interface IExpandable : IParent
  {
    /// <summary>
    /// Returns true when the expander has been clicked (or set to true in any other way).
    /// </summary>
    bool IsExpanded { get; }
  }
}
