using System;

namespace SpinFire.Controls.DragDropFramework
{
  /// <summary>
  /// Defines set of properties for objects that can receive other objects drag'n'dropped
  /// from the Application (e.g. from the Windows Desktop or from any file managament
  /// application, like Windows Explorer or Total Commander)
  /// </summary>
  public interface IFileDroppable
  {
    Type DataType { get; }
    bool GetConfirmation(object target);
    /// <summary>
    /// Receives untyped data, so each implementer must check and cast it itself.
    /// </summary>
    void FileDrop(object data);
    string Path { get; }
    string Key { get; }
  }
}
