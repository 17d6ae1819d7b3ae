using System;
using System.IO;

namespace SpinFire.IO.Utilities
{
    /// <summary>
    /// Where the user's own settings files (layouts, toolbars, standard views, rules, scripts) are
    /// kept: the product folder under the local application data folder.
    /// </summary>
    public static class UserPreferences
    {
        public static string UserPreferencesDirectory
        {
            get
            {
                var directory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SpinFire", "SpinFire Insight");
                Directory.CreateDirectory(directory);
                return directory;
            }
        }
    }
}
