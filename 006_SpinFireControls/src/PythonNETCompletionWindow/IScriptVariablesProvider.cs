/*
 * Supplies context variables as a dictionary of objects keyed by name.
 */
using System.Collections.Generic;

namespace SpinFire.Controls.PythonNETCompletionWindow
{
  public interface IScriptVariablesProvider
  {
    Dictionary<string, object> GetContextVariablesByName();
  }
}
