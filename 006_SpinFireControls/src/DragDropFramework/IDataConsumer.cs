using System.Windows;

namespace SpinFire.Controls.DragDropFramework
{
  /// <summary>
  /// Defines logic of which data giving control accepts
  /// </summary>
  public interface IDataConsumer
  {
    /// <summary>
    /// Defines what events should be hooked and handled by this drop target
    /// </summary>
    DataConsumerActions DataConsumerActions { get; }

    /// <summary>
    /// Hooked up to DragEnter event of drop target (if DataConsumerActions.DragEnter defined)
    /// </summary>
    void DropTargetDragEnter(object sender, DragEventArgs e);

    /// <summary>
    /// Hooked up to DragOver event of drop target (if DataConsumerActions.DragOver defined)
    /// </summary>
    void DropTargetDragOver(object sender, DragEventArgs e);

    /// <summary>
    /// Hooked up to Drop event of drop target (if DataConsumerActions.Drop defined)
    /// </summary>
    void DropTargetDrop(object sender, DragEventArgs e);

    /// <summary>
    /// Hooked up to DragLeave event of drop target (if DataConsumerActions.DragLeave defined)
    /// </summary>
    void DropTargetDragLeave(object sender, DragEventArgs e);
  }
}
