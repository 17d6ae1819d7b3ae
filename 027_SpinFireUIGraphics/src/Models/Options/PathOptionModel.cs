using SpinFire.Graphics.Interfaces;

namespace SpinFire.UI.Graphics.Models.Options
{
    /// <summary>
    /// String path option. Multiselect and IsSingleValue are only carried here and are read by
    /// others.
    /// </summary>
    public class PathOptionModel : StringOptionModel
    {
        private readonly bool _multiselect;
        private readonly bool _isSingleValue;

        /// <summary>
        /// Whether multi-selection is enabled
        /// </summary>
        public bool Multiselect
        {
            get { return _multiselect; }
        }

        public bool IsSingleValue => _isSingleValue;

        /// <summary>
        /// Initializes a new instance of the PathOptionModel class.
        /// </summary>
        /// <param name="importExportModel"></param>
        /// <param name="optionName"></param>
        /// <param name="multiselect"></param>
        /// <param name="isStored"></param>
        /// <param name="defaultNotStoredOptionValue"></param>
        /// <param name="groupNumber"></param>
        /// <param name="orderNumberInsideGroup"></param>
        /// <param name="groupName"></param>
        /// <param name="isSingleValue"></param>
        public PathOptionModel(
            IImportExportModel importExportModel,
            string optionName,
            bool multiselect,
            bool isStored = true,
            object defaultNotStoredOptionValue = null,
            int groupNumber = 0,
            int orderNumberInsideGroup = 0,
            string groupName = null,
            bool isSingleValue = false) :
                base(importExportModel, optionName, isStored, defaultNotStoredOptionValue, groupNumber, orderNumberInsideGroup, groupName)
        {
            this._multiselect = multiselect;

            // Independent of multiselect. Both flags are stored as given, with no consistency
            // check between them.
            this._isSingleValue = isSingleValue;
        }
    }
}
