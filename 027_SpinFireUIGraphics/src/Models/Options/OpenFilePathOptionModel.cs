using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Options;
using System;

namespace SpinFire.UI.Graphics.Models.Options
{
    /// <summary>
    /// Stores an open file path for an AR component
    /// </summary>
    public class OpenFilePathOptionModel : PathOptionModel
    {
        private readonly string _filter;
        private readonly int _filterIndex;

        /// <summary>
        /// Gets the filter.
        /// </summary>
        public string Filter
        {
            get { return _filter; }
        }
        
        /// <summary>
        /// Gets the index of the filter.
        /// </summary>
        public int FilterIndex
        {
            get { return _filterIndex; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OpenFilePathOptionModel"/> class.
        /// </summary>
        /// <param name="importExportModel">The import export model.</param>
        /// <param name="optionName">Name of the option.</param>
        /// <param name="filter">The filter.</param>
        /// <param name="filterIndex">Index of the filter.</param>
        /// <param name="multiselect">if set to <c>true</c> [multiselect].</param>
        /// <param name="groupName">Name of the group.</param>
        public OpenFilePathOptionModel(IImportExportModel importExportModel,
            string optionName,
            string filter,
            int filterIndex,
            bool multiselect,
            string groupName = null) :
                base(importExportModel, optionName, multiselect, groupName: groupName)
        {
            // Filter and index are fixed after construction. Use SaveFilePathOptionModel when they
            // need to change.
            _filter = filter;
            _filterIndex = filterIndex;
        }
    }
}
