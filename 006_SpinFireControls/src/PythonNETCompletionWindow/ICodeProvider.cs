using System.Collections.Generic;

namespace SpinFire.Controls.PythonNETCompletionWindow
{
  /// <summary>
  /// Allows to get working script code before execution, if it is provided.
  /// </summary>
  public interface ICodeProvider
  {
    /// <summary>
    /// Variables are keyed by name and may hold any object.
    /// </summary>
    string GetCode();
    Dictionary<string, object> GetContextVariablesByName();
  }
}
