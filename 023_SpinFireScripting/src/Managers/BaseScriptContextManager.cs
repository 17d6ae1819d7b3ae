/*
 * Gives script context managers an "alive" flag that is set on construction. The flag gates
 * whether the Python script context and manager are forwarded to
 * PythonNETEngineManager.UpdateScriptManager.
 */
using Python.Runtime;
using SpinFire.Scripting.Interfaces;

namespace SpinFire.Scripting.Managers
{
    public abstract class BaseScriptContextManager 
    {
        /// <summary>
        /// True means that current script instance is alive.
        /// </summary>
        internal bool IsActiveScriptInstance { get; set; }

        public virtual void UpdateScriptManager(PyObject scriptContext, IScriptContextManager scriptManager)
        {
            // Once the flag is cleared, the call does nothing, so a retired instance no longer
            // pushes its context to the engine.
            if (!IsActiveScriptInstance)
            {
                return;
            }

            PythonNETEngineManager.UpdateScriptManager(scriptContext, scriptManager);
        }

        protected BaseScriptContextManager()
        {
            IsActiveScriptInstance = true;
        }
    }
}
