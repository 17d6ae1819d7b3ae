/*
 * Message types for changes to the script list: clearing all scripts, a script added or removed
 * (identified by its path), and a change in whether the active script is modified. The clear and
 * modified messages carry no data.
 */
namespace SpinFire.Scripting.Messages
{
    public class ClearScriptsMessage
    {
    }

    public class ScriptAddedMessage
    {
        /// <summary>
        /// Set only in the constructor; it holds whatever path the sender passed, including null.
        /// </summary>
        private readonly string _scriptPath;

        public string ScriptPath
        {
            get { return _scriptPath; }
        }

        public ScriptAddedMessage(string scriptPath)
        {
            _scriptPath = scriptPath;
        }
    }

    public class ScriptRemovedMessage
    {
        private readonly string _scriptPath;

        public string ScriptPath
        {
            get { return _scriptPath; }
        }

        public ScriptRemovedMessage(string scriptPath)
        {
            _scriptPath = scriptPath;
        }
    }

    public class ActiveScriptIsModifiedChangedMessage
    {
    }
}
