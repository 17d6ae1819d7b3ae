/*
 * Reads the message for a missing script manager from application resources each time it is
 * requested.
 */
using System.Runtime.ExceptionServices;
using System.Windows;

namespace SpinFire.Scripting.API.Utilities;

internal static class ScriptingUtilities
{
    public static string NoScriptManagerMessage
    {
        get
        {
            return Application.Current.TryFindResource("ScriptingNoScriptManager").ToString();
        }
    }
}
