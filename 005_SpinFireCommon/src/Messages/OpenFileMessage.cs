/*
 * Describes a request to open a file: the path is the only required argument, and every other
 * option falls back to false, null or its default. Path, share link, assembly-tree-only flag,
 * preset mode and option list are fixed at construction, while the Centro fields and
 * IsLoadedLocally can be reassigned by any holder of the message.
 */
using System.Collections.Generic;
using System.ComponentModel;
using SpinFire.Common.Models;

namespace SpinFire.Common.Messages
{
	/// <summary>
	/// Message to communicate that file should be opened.
	/// </summary>
	public class OpenFileMessage
	{
		#region Properties

		private readonly string filePath;
        private readonly string shareLink;
        private readonly bool loadOnlyAssemblyTree;

        /// <summary>
        /// These five have public setters, so a receiver may fill or change them after the message
        /// is built.
        /// </summary>
        public string ResourceVersionKey { get; set; }
        public string PartKey { get; set; }
        public string VersionNumber { get; set; }
        public string ProjectName { get; set; }
        public bool IsLoadedLocally { get; set; }

        /// <summary>
        /// Null means no performance preset was given.
        /// </summary>
        private readonly PerformanceMode? presetMode;
        private readonly List<OptionModelData> optionsData;

        public string FilePath => filePath;
        public string FileShareLink => shareLink;
        public bool LoadOnlyAssemblyTree => loadOnlyAssemblyTree;
        public PerformanceMode? PresetMode => presetMode;
        /// <summary>
        /// Returns the list passed in, not a copy, so later changes to it by the sender are visible
        /// here.
        /// </summary>
        public List<OptionModelData> OptionsData => optionsData;
        #endregion

        /// <summary>
        /// Enum type
        /// </summary>
        public enum PerformanceMode
		{
			// Low performance setting
			[Description("LowImporterPerformanceModeDescription")]
			Low,
			[Description("BalancedImporterPerformanceDescription")]
			Balanced,
			[Description("HighImporterPerformanceModeDescription")]
			High,
			[Description("HighestImporterPerformanceModeDescription")]
			Highest,
			/// <summary>
			/// Members use default C# numbering, from Low at 0 up to Custom at 4.
			/// </summary>
			[Description("CustomImporterPerformanceMode")]
			Custom
		}

		#region Constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		public OpenFileMessage(string filePath, bool loadOnlyAssemblyTree = false, string fileShareLink = default,
			string resourceVersionKey = default, string partKey = default, string versionNumber = default,
			string projectName = default, bool isLoadedLocally = default, 
			PerformanceMode? presetMode = null, List<OptionModelData> optionsData = null)
		{
			this.filePath = filePath;
            this.shareLink = fileShareLink;
            this.loadOnlyAssemblyTree = loadOnlyAssemblyTree;
            this.ResourceVersionKey = resourceVersionKey;
            this.PartKey = partKey;
            this.VersionNumber = versionNumber;
            this.ProjectName = projectName;
            this.IsLoadedLocally = isLoadedLocally;
            this.presetMode = presetMode;
            this.optionsData = optionsData;
        }

		#endregion
	}
}
