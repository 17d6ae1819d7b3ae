/*
 * Contract for a script engine that runs code asynchronously against named context variables. It
 * also supplies member completions and descriptions for the editor. It raises PythonStdout and
 * PythonOsSystem events while running, reports IsExecuting, and can be stopped with Terminate.
 */
using SpinFire.Controls.PythonNETCompletionWindow;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SpinFire.Controls.PythonNETConsole
{
  public interface IScriptEngineManager
  {
    bool IsExecuting { get; }
    IScriptConsole ScriptConsole { get; set; }

    event EventHandler<PythonStdoutEventArgs> PythonStdout;
    event EventHandler<PythonOsSystemEventArgs> PythonOsSystem;

    CompletionData[] GetMemberNames(string code, string name, Dictionary<string, object> spinfireContextVariablesByName);
    string GetDescription(string stub, string name, bool isInstance, Dictionary<string, object> spinfireContextVariablesByName);
    /// <summary>
    /// The result type T is chosen by the caller; lastLine, scopeName and execResultHandler are
    /// optional and default to null.
    /// </summary>
    Task<T> ExecuteCode<T>(string code, Dictionary<string, object> spinfireContextVariablesByName, String lastLine = null, string scopeName = null, Action<object> execResultHandler = null);
    void Terminate();
  } 
}
