using System.Collections.Generic;
using System.IO;
using ZetaLongPaths;
using SpinFire.Core.Diagnostics;
using SpinFire.IO.Data.Scripting;
using SpinFire.IO.Data.Utilities;

namespace SpinFire.IO.Models.Scripting
{
    /// <summary>
    /// Contains all saved analysis scripts.
    /// </summary>
    public class ScriptsModel
    {
        private List<ScriptModel> _scriptModels;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScriptsModel"/> class.
        /// </summary>
        public ScriptsModel()
        {
            ScriptModels = new List<ScriptModel>();
        }

        /// <summary>
        /// Gets or sets the filename where the scripts are serialized to.
        /// </summary>
        public static string FileName = "Scripts.xml";

        /// <summary>
        /// Gets the full path of the scripts file.
        /// </summary>
        public static string FilePath
        {
            get { return ZlpPathHelper.Combine(RaldaVoModelData.DataFolderPath, FileName); }
        }

        /// <summary>
        /// Gets the list of all <see cref="ScriptModel"/> instances loaded.
        /// </summary>
        public List<ScriptModel> ScriptModels
        {
            get { return _scriptModels; }
            private set { _scriptModels = value; }
        }

        #region Save/Load methods
        private static bool LoadScripts(string fileName,
            out ScriptsData scriptsData, out ErrorData errorData)
        {
            errorData = default(ErrorData);
            scriptsData = null;
            try
            {
                scriptsData =
                    SerializationUtilities.Deserialize<ScriptsData>(fileName);
                return true;
            }
            catch (System.Exception ex)
            {
                // Every exception is captured into errorData instead of propagating, and
                // scriptsData stays null on failure.
                errorData = ex;
                return false;
            }
        }

        static bool LoadScriptsData(string fileName,
            out ScriptsData scriptsData, out ErrorData errorData)
        {
            errorData = default(ErrorData);
            // Only an empty name falls back to the default file; a missing default file is treated
            // as an empty script list, not an error, while an explicit missing path goes to the
            // deserializer and fails there.
            if (string.IsNullOrEmpty(fileName))
            {
                fileName = FilePath;
                if (!File.Exists(fileName))
                {
                    scriptsData = new ScriptsData { Scripts = new ScriptData[] { } };
                    return true;
                }
            }

            return LoadScripts(fileName, out scriptsData, out errorData);
        }

        /// <summary>
        /// Saves the scripts in the specified data manager to a specified file. This method operates directly on the data.
        /// </summary>
        /// <param name="fileName">The path of the file that the file manager will be saved to.</param>
        /// <param name="scriptsData">The data to be saved.</param>
        /// <param name="errorData">The error that occurred during saving, if any.</param>
        /// <returns><c>true</c> if all the data was successfully saved; otherwise, <c>false</c>.</returns>
        public static bool SaveScriptsDataToFile(string fileName, ScriptsData scriptsData, out ErrorData errorData)
        {
            errorData = default(ErrorData);
            try
            {
                SerializationUtilities.Serialize(scriptsData, fileName);
                return true;
            }
            catch (System.Exception ex)
            {
                errorData = ex;
                return false;
            }
        }

        /// <summary>
        /// Loads the user scripts data.
        /// </summary>
        /// <param name="errorData">The error that occurred during loading, if any.</param>
        /// <returns><c>true</c> if the data was loaded successfully; otherwise, <c>false</c>.</returns>
        public bool LoadScriptsData(out ErrorData errorData)
        {
            // Cleared before loading, so a failed load leaves the list empty rather than holding
            // stale entries.
            ScriptModels.Clear();
            if (!LoadScriptsData(null, out ScriptsData scriptsData, out errorData))
                return false;

            if (scriptsData?.Scripts != null)
            {
                foreach (ScriptData script in scriptsData.Scripts)
                {
                    // Entries whose script file is gone are skipped rather than loaded, so the
                    // model only ever holds scripts that existed at load time.
                    if (ZlpIOHelper.FileExists(script.FilePath))
                        ScriptModels.Add(new ScriptModel(script));
                }

                // A length mismatch means some listed files were missing; rewriting drops them
                // from the stored list, and a save failure replaces errorData although the method
                // still returns true.
                if (scriptsData.Scripts.Length != ScriptModels.Count)
                    Save(out errorData); //Something is wrong, might as well save it to clean it up.
            }

            return true;
        }

        /// <summary>
        /// Saves the scripts to the default data file.
        /// </summary>
        /// <param name="errorData">The error that occurred during saving, if any.</param>
        /// <returns><c>true</c> if all the data was successfully saved; otherwise, <c>false</c>.</returns>
        public bool Save(out ErrorData errorData)
        {
            // Builds the array in list order, so the saved file keeps the order scripts appear in
            // ScriptModels.
            ScriptsData scriptsData = new ScriptsData { Scripts = new ScriptData[ScriptModels.Count] };
            for (int i = 0; i < scriptsData.Scripts.Length; i++)
            {
                scriptsData.Scripts[i] = ScriptModels[i].ScriptData;
            }
            return SaveScriptsDataToFile(FilePath, scriptsData, out errorData);
        }

        /// <summary>
        /// Removes scripts whose files no longer exist.
        /// Returns true if none were removed; otherwise saves the scripts file and returns false.
        /// </summary>
        public bool VerifyScripts()
        {
            // RemoveAll returns the number removed; zero means the list already matched the disk
            // and no write is needed.
            if (ScriptModels.RemoveAll(s => !ZlpIOHelper.FileExists(s.ScriptData.FilePath)) == 0)
                return true;

            // The save result and error are discarded, so a failed write still reports false only
            // because scripts were removed.
            Save(out ErrorData _);
            return false;
        }
        #endregion
    }
}
