using System.Collections.Generic;
using ZetaLongPaths;
using SpinFire.Core.Diagnostics;
using SpinFire.IO.Data.Analysis.RuleBasedColoring;

namespace SpinFire.IO.Models.Analysis.RuleBasedColoring
{
    /// <summary>
    /// Wrapper class around the <see cref="RuleData"/>, to hold additional runtime information.
    /// </summary>
    public class RuleModel
    {
        readonly RuleData _ruleData;

        /// <summary>
        /// The <see cref="RuleData"/> that <see cref="RuleModel"/> class is wrapping.
        /// </summary>
        public RuleData RuleData
        {
            get { return this._ruleData; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RuleModel"/> class.
        /// </summary>
        /// <param name="ruleData">The saved data for the new rules.</param>
        public RuleModel(RuleData ruleData)
        {
            _ruleData = ruleData;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RuleModel"/> class.
        /// </summary>
        public RuleModel()
        {
            // The parameterless form wraps a fresh RuleData, so RuleData is never null for rules
            // created this way; the other constructor stores whatever it is given, null included.
            _ruleData = new RuleData();
        }
    }

    /// <summary>
    /// Holds a collection of <see cref="RuleModel"/> instances.
    /// </summary>
    public class RulesModel
    {
        private List<RuleModel> _Rules;

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="RulesModel"/> class based on the specified <see cref="RulesData"/>.
        /// </summary>
        /// <param name="rulesData">The rules data used to initialize the new instance.</param>
        public RulesModel(RulesData rulesData) : this()
        {
            // Throws if rulesData or its Rules list is null, unlike the instance loader, which
            // tolerates a null Rules list.
            foreach (RuleData ruleData in rulesData.Rules)
            {
                Rules.Add(new RuleModel(ruleData));
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RulesModel"/> class.
        /// </summary>
        public RulesModel()
        {
            Rules = new List<RuleModel>();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the rules.
        /// </summary>
        public List<RuleModel> Rules
        {
            get { return _Rules; }
            private set { _Rules = value; }
        }
        #endregion

        #region Methods
        #region Save/Load methods
        private static bool LoadRules(string fileName,
            out RulesData rulesData, out ErrorData errorData)
        {
            errorData = default(ErrorData);
            rulesData = null;
            try
            {
                // Any exception from deserializing is turned into errorData and false, with
                // rulesData left null.
                rulesData =
                    SpinFire.IO.Data.Utilities.SerializationUtilities.Deserialize<RulesData>(fileName);
                return true;
            }
            catch (System.Exception ex)
            {
                errorData = ex;
                return false;
            }
        }

        /// <summary>
        /// Loads the rules data. Doesn't alter the data that <see cref="RulesModel"/> instance stores.
        /// </summary>
        /// <param name="fileName">The name of the file that will be loaded.
        /// Leave it <c>null</c> to use saved data for the rules.</param>
        /// <param name="rulesData">A list of <see cref="RuleData" /> is returned as an out parameter</param>
        /// <param name="errorData">The error that occurred during loading, if any.</param>
        /// <returns><c>true</c> if the data was loaded successfully; otherwise, <c>false</c>.</returns>
        public static bool
            LoadRulesData(string fileName, out RulesData rulesData, out ErrorData errorData)
        {
            errorData = default(ErrorData);
            // Only an empty name uses the default "Rules.xml" in the data folder; when that
            // default is absent the result is an empty rule set and true, while an explicitly
            // named missing file fails in LoadRules.
            if (string.IsNullOrEmpty(fileName))
            {
                fileName = ZlpPathHelper.Combine(RaldaVoModelData.DataFolderPath, "Rules.xml");
                if (!System.IO.File.Exists(fileName))
                {
                    rulesData = new RulesData { Rules = new List<RuleData>() };
                    return true;
                }
            }

            return LoadRules(fileName, out rulesData, out errorData);
        }

        /// <summary>
        /// Loads the rules data.
        /// </summary>
        /// <param name="filename">The name of the file that will be loaded.
        /// If <c>null</c> is specified, the it loads from the default file name.</param>
        /// <param name="errorData">The error that occurred during loading, if any.</param>
        /// <returns><c>true</c> if the data was loaded successfully; otherwise, <c>false</c>.</returns>
        public bool LoadRulesData(string filename, out ErrorData errorData)
        {
            // Replaced with a new list before loading, so callers holding the old list keep the
            // old rules, and a failed load leaves Rules empty.
            Rules = new List<RuleModel>();
            if (LoadRulesData(filename, out RulesData rData, out errorData))
            {
                // A file may deserialize with no Rules element; that is taken as zero rules and
                // still reported as success.
                if (rData.Rules != null)
                {
                    foreach (RuleData rule in rData.Rules)
                    {
                        Rules.Add(new RuleModel(rule));
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Saves the rules saved in the data manager to the specified file location.
        /// It operates directly on the data.
        /// </summary>
        /// <param name="fileName">The name of the file that will be saved.</param>
        /// <param name="rulesData">The data that should be saved.</param>
        /// <param name="errorData">The error that occurred during saving, if any.</param>
        /// <returns><c>true</c> if all the data was successfully saved; otherwise, <c>false</c>.</returns>
        public static bool
            SaveRulesDataToFile(string fileName, RulesData rulesData, out ErrorData errorData)
        {
            errorData = default(ErrorData);
            try
            {
                // Serialization failures are captured into errorData and reported as false rather
                // than thrown.
                SpinFire.IO.Data.Utilities.SerializationUtilities.Serialize(rulesData, fileName);
                return true;
            }
            catch (System.Exception ex)
            {
                errorData = ex;
                return false;
            }
        }

        /// <summary>
        /// Saves the rules.
        /// </summary>
        /// <param name="fileName">The name of the file that will be saved.
        /// Leave it <c>null</c> to use the defaults.</param>
        /// <param name="errorData">The error that occurred during saving, if any.</param>
        /// <returns><c>true</c> if all the data was successfully saved; otherwise, <c>false</c>.</returns>
        public bool Save(ref string fileName, out ErrorData errorData)
        {
            // Builds the saved data from the wrapped records themselves, so edits made through
            // each RuleData are what gets written.
            RulesData file = new RulesData() { Rules = new List<RuleData>() };
            foreach (RuleModel rule in Rules)
            {
                file.Rules.Add(rule.RuleData);
            }
            // The fileName is passed by ref so a caller who passed null or empty gets back the
            // default path that was actually written.
            if (string.IsNullOrEmpty(fileName))
            {
                fileName = ZlpPathHelper.Combine(RaldaVoModelData.DataFolderPath, "Rules.xml");
            }
            return SaveRulesDataToFile(fileName, file, out errorData);
        }
        #endregion
        #endregion
    }
}
