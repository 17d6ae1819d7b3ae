/*
 * Loads the AvalonEdit syntax-highlighting definition for Python scripts from the embedded
 * resources of the graphics assembly. The resource is chosen by the current theme setting. The
 * method returns null when no resource with that name exists.
 */
#region Using Directives

using System.IO;
using System.Reflection;
using System.Xml;
using ICSharpCode.AvalonEdit.Highlighting;
using ICSharpCode.AvalonEdit.Highlighting.Xshd;
using SpinFire.Common.Properties;
using SpinFire.Graphics.Utilities;

#endregion



namespace SpinFire.Scripting.Utilities
{
    public static class ScriptingUtilities
    {
        public static IHighlightingDefinition LoadSyntaxHighlighting()
        {
            Stream manifestResourceStream = null;
            try
            {
                //This assembly *has no resources file*, as it's concerned with only one language (python)
                //therefore the instance manager cannot find the xshd.
                manifestResourceStream = Assembly.GetAssembly(typeof(InteractiveImageUnitUtilities)).GetManifestResourceStream(@"SpinFire.Graphics.Resources.Scripting.Python." + Settings.Default.Theme + ".xshd");
                // GetManifestResourceStream returns null when no resource matches the theme-based
                // name, and that case falls through to the null return.
                if (manifestResourceStream != null)
                {
                    using (XmlTextReader readerForAsset = new XmlTextReader(manifestResourceStream))
                    {
                        // Clearing the local hands the stream over to the reader's using block, so
                        // the finally block does not dispose it a second time.
                        manifestResourceStream = null;
                        return HighlightingLoader.Load(readerForAsset, HighlightingManager.Instance);
                    }
                }
            }
            finally
            {
                manifestResourceStream?.Dispose();
            }

            return null;
        }
    }
}
