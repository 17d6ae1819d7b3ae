using System.Collections;

namespace SpinFire.Controls.DragDropFramework
{
  /// <summary>
  /// Defines interface for view model containing items that are to be drag-n-drop'ed
  /// (either copied or moved) within and between view models
  /// </summary>
  public interface IItems
  {
    /// <summary>
    /// A non-generic IList, so items of any type can be moved or copied.
    /// </summary>
    IList Items { get; }
  }
}
