using System;

namespace SpinFire.Controls.DragDropFramework
{
  /// <summary>
  /// Defines set of properties for objects that can be dragged out of the application
  /// and dropped somewhere (e.g. to Windows Desktop or to file management applications).
  /// </summary>
  public interface IFileDraggable
  {
    /// <summary>
    /// Describes an item leaving the application; no drag logic lives here.
    /// </summary>
    Type DataType { get; }
    string Path { get; }
    string Key { get; }
  }
}
