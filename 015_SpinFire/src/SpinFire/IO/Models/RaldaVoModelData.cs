using SpinFire.IO.Utilities;

namespace SpinFire.IO.Models
{
    /// <summary>
    /// The folder of the models' data files (rules, scripts): the user preferences folder.
    /// </summary>
    public static class RaldaVoModelData
    {
        public static string DataFolderPath => UserPreferences.UserPreferencesDirectory;
    }
}
