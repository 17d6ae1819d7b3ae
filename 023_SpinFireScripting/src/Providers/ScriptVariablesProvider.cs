/*
 * Supplies the variables that are placed into a script's context: one script context manager,
 * exposed under two names.
 */
#region Using Directives

using System.Collections.Generic;
using SpinFire.Controls.PythonNETCompletionWindow;
using SpinFire.Scripting.Interfaces;

#endregion

namespace SpinFire.Scripting.Providers
{
    public class ScriptVariablesProvider : IScriptVariablesProvider
    {
        #region Fields

        private readonly IScriptContextManager _scriptManager;
        public const string DefaultScriptManagerName = "DefaultScriptManager";
        public const string ScriptManagerName = "ScriptManager";

        #endregion

        /// <summary>
        /// Builds a new dictionary on each call, so a caller that changes the returned map does not
        /// affect later calls. Both keys point to the same manager instance given to the
        /// constructor.
        /// </summary>
        public Dictionary<string, object> GetContextVariablesByName()
        {
            return new Dictionary<string, object>
            {
                { DefaultScriptManagerName, _scriptManager},
                { ScriptManagerName, _scriptManager}
            };
        }

        public ScriptVariablesProvider(IScriptContextManager scriptManager)
        {
            _scriptManager = scriptManager;
        }
    }
}
