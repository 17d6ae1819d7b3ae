/*
 * Produces completion items and member descriptions for the Python console by querying a script
 * engine manager. Both methods set a volatile in-progress flag around the engine call, and
 * CompletionManager reads that flag from another thread to decide whether StopCompletion has
 * anything to cancel. Engine failures are swallowed, so callers get whatever items were gathered,
 * or an empty description.
 */
using System.Threading;
using Microsoft.Scripting;
using SpinFire.Controls.PythonNETConsole;
using SpinFire.Controls.Utilities;
using System;
using System.Collections.Generic;

namespace SpinFire.Controls.PythonNETCompletionWindow
{
    public class ConsoleCompletionDataProvider : ICompletionDataProvider
    {
        private readonly IScriptEngineManager scriptEngineManager;
        
        /// <summary>
        /// Flag that shows whether autocompletion procedure is in progress
        /// </summary>
        private volatile bool _isAutocompletionInProgress;
        
        public bool IsAutocompletionInProgress => _isAutocompletionInProgress;

        public List<CompletionData> GenerateCompletionData(string code, Dictionary<string, Object> spinfireContextVariablesByName = null)
        {
            code = PythonNETUtilities.ClearCode(code);

            var completionData = new List<CompletionData>();
            string name = PythonNETUtilities.GetName(code);
            // An empty name returns the empty list before the flag is set, so no engine call is
            // made.
            if (string.IsNullOrEmpty(name))
                return completionData;
            
            string preparedCode = PythonNETUtilities.PrepareCode(code);
            try
            {
                _isAutocompletionInProgress = true;

                completionData.AddRange(scriptEngineManager.GetMemberNames(preparedCode, name, spinfireContextVariablesByName));
                
            }
            catch (ThreadAbortException e)
            {
                // An abort carrying a KeyboardInterruptException is cancelled with ResetAbort, so
                // the thread keeps running and returns the empty or partial list; any other abort
                // is raised again once the finally block has run.
                if (e.ExceptionState is KeyboardInterruptException)
                {
                    Thread.ResetAbort();
                }
            }
            catch (Exception)
            {
                // ignored
            }
            finally
            {
                _isAutocompletionInProgress = false;
            }

            return completionData;
        }
        
        public void GenerateDescription(string code, string stub, string memberName, Action<string> updateDescription, bool isInstance, Dictionary<string, Object> spinfireContextVariablesByName = null)
        {
            string result = string.Empty;
            if (string.IsNullOrEmpty(memberName))
            {
                // An empty member name returns without calling updateDescription, so the caller's
                // current description is left untouched.
                return;
            }

            try
            {
                _isAutocompletionInProgress = true;
                var description = scriptEngineManager.GetDescription(stub, memberName, isInstance, spinfireContextVariablesByName);
                if (description != null)
                {
                    result = description;
                }
            }
            catch (ThreadAbortException e)
            {
                if (e.ExceptionState is KeyboardInterruptException)
                {
                    Thread.ResetAbort();
                }
            }
            catch (Exception)
            {
                // ignored
            }
            // The flag is cleared after the catches. The callback then receives the description,
            // or an empty string if the engine returned null or the call failed.
            _isAutocompletionInProgress = false;
            
            updateDescription.Invoke(result);
        }

        public ConsoleCompletionDataProvider(IScriptEngineManager scriptEngineManager)
        {
            this.scriptEngineManager = scriptEngineManager;
            _isAutocompletionInProgress = false;
        }
    }
}
