using System;
using System.Collections.Generic;

namespace SpinFire.Controls.PythonNETCompletionWindow
{
  /// <summary>
  /// Returns a list of completion datas ofor a line.
  /// </summary>
  public interface ICompletionDataProvider
  {
    /// <summary>
    /// Defines if the window is opened due to invoking by a command due to autocompletion,
    /// and editor should process further only pressing Tab or Enter buttons.
    /// </summary>
    bool IsAutocompletionInProgress { get; }
    /// <summary>
    /// Works on one line of text. The variables default to null, so implementers must cope with no
    /// context.
    /// </summary>
    List<CompletionData> GenerateCompletionData(String line, Dictionary<string, object> spinfireContextVariablesByName = null);
    /// <summary>
    /// The description is delivered through the callback rather than returned, so it may arrive
    /// after the call ends.
    /// </summary>
    void GenerateDescription(string code, string stub, string memberName, Action<string> updateDescription, bool isInstance, Dictionary<string, object> spinfireContextVariablesByName = null);
  }
}
