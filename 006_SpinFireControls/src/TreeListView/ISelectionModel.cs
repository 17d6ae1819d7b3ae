namespace SpinFire.Controls.TreeListView
{
  /// <summary>
  /// Defines an object having groups as children (e.g. datasets, materials) that can have a kind of selectable children-items (e.g. components, do not confuse with holes, which are non-selectable).
  /// </summary>
  public interface ISelectionModel
  {
    /// <summary>
    /// Lets tree views reach the selection without knowing the owner type.
    /// </summary>
    ITreeListViewSelectionModel SelectionModel { get; }
  }
}
