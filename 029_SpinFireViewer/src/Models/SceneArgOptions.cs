using System;
using System.Collections.Generic;

namespace SpinFire.Viewer.Models
{
    /// <summary>
    /// The viewer's start arguments, each "key=value" as the converter's: "Pipe=..." says the main
    /// program started this viewer and waits on its pipes, "Scene=id" names this viewer's pipe
    /// endpoints, "ShareLink=link" is the share link of a cloud document. Keys ignore case; other
    /// arguments are ignored.
    /// </summary>
    public class SceneArgOptions
    {
        public bool IsPipeFound { get; private set; }

        public string ScenePath { get; private set; }

        public string CentroDocumentShareLink { get; private set; }

        public static SceneArgOptions Parse(IEnumerable<string> args)
        {
            var options = new SceneArgOptions();

            foreach (var arg in args)
            {
                // Only the first '=' splits: a share link carries '=' in its query.
                int index = arg.IndexOf('=');
                if (index <= 0)
                {
                    continue;
                }

                string key = arg.Substring(0, index).Trim();
                string value = arg.Substring(index + 1).Trim();

                if (key.Equals("Pipe", StringComparison.OrdinalIgnoreCase))
                {
                    options.IsPipeFound = true;
                }
                else if (key.Equals("Scene", StringComparison.OrdinalIgnoreCase))
                {
                    options.ScenePath = value;
                }
                else if (key.Equals("ShareLink", StringComparison.OrdinalIgnoreCase))
                {
                    options.CentroDocumentShareLink = value;
                }
            }

            return options;
        }
    }
}
