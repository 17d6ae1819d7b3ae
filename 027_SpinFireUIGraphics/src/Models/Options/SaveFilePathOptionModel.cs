using SpinFire.Graphics.Interfaces;

namespace SpinFire.UI.Graphics.Models.Options
{
    /// <summary>
    /// Save path option. Multiselect is always false, and the group name is left at its default.
    /// </summary>
    public class SaveFilePathOptionModel : PathOptionModel
    {
        private string _filter;

        /// <summary>
        /// Gets the filter.
        /// </summary>
        public string Filter
        {
            get { return _filter; }
            // The setter is private so that filter changes go only through UpdateFilter, which
            // sets both values together.
            private set { _filter = value; }
        }

        private int _filterIndex;

        /// <summary>
        /// Gets the index of the filter.
        /// </summary>
        public int FilterIndex
        {
            get { return _filterIndex; }
            private set { _filterIndex = value; }
        }

        private readonly bool _overwritePrompt;

        /// <summary>
        /// Gets the flag that determines whether a dialog should prompt the user for confirmation if they try to overwrite a file.
        /// </summary>
        public bool OverwritePrompt
        {
            get { return _overwritePrompt; }
        }

        /// <summary>
        /// Allows the user to change the filters.
        /// </summary>
        /// <param name="newFilter"></param>
        /// <param name="newIndex"></param>
        public void UpdateFilter(string newFilter, int newIndex)
        {
            // The index is assumed to refer to an entry in newFilter. It is not checked against
            // it.
            Filter = newFilter;
            FilterIndex = newIndex;
        }

        /// <summary>
        /// Initializes a new instance of the SaveFilePathOptionModel class.
        /// </summary>
        /// <param name="importExportModel"></param>
        /// <param name="optionName"></param>
        /// <param name="filter"></param>
        /// <param name="filterIndex"></param>
        /// <param name="isStored"></param>
        /// <param name="defaultNotStoredOptionValue"></param>
        /// <param name="groupNumber"></param>
        /// <param name="orderNumberInsideGroup"></param>
        /// <param name="overwritePrompt"></param>
        public SaveFilePathOptionModel(
            IImportExportModel importExportModel,
            string optionName,
            string filter,
            int filterIndex,
            bool isStored = true,
            object defaultNotStoredOptionValue = null,
            int groupNumber = 0,
            int orderNumberInsideGroup = 0,
            bool overwritePrompt = true) :
                base(importExportModel, optionName, false, isStored, defaultNotStoredOptionValue, groupNumber, orderNumberInsideGroup)
        {
            this.Filter = filter;

            this.FilterIndex = filterIndex;

            this._overwritePrompt = overwritePrompt;

            // Save paths can never be unlocked, whatever the caller passes.
            this.CanBeUnlocked = false;
        }
    }
}
