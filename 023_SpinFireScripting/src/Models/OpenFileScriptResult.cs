/*
 * Extends the open-file result with the script context manager produced by the open. Status and
 * the optional viewer id go to the base result, and the manager is exposed read-only.
 */
using System;
using SpinFire.Common.Models;
using SpinFire.Scripting.Interfaces;

namespace SpinFire.Scripting.Models
{
    public class OpenFileScriptResult : OpenFileResult
    {
        private readonly IScriptContextManager _scriptManager;

        public IScriptContextManager ScriptManager
        {
            get { return _scriptManager; }
        }

        public OpenFileScriptResult(OpenFileStatus openFileStatus, IScriptContextManager scriptManager, String viewerId = null)
            : base(openFileStatus, viewerId)
        {
            _scriptManager = scriptManager;
        }
    }
}
