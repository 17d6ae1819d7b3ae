/*
 * Base for text options. Value reads the base value with "as", so a non-string value comes back as
 * null instead of throwing.
 */
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Options;

namespace SpinFire.UI.Graphics.Models.Options
{
    public class StringOptionModel : OptionModel
    {
        public new string Value
        {
            get
            {
                return base.Value as string;
            }
            set
            {
                base.Value = value;
            }
        }

        /// <summary>
        /// Passes typeof(string) as the option type and forwards the grouping and ordering
        /// arguments unchanged; the path and URI options build on this.
        /// </summary>
        public StringOptionModel(
            IImportExportModel importExportModel,
            string optionName,
            bool isStored = true,
            object defaultNotStoredOptionValue = null,
            int groupNumber = 0,
            int orderNumberInsideGroup = 0,
            string groupName = null) :
                base(importExportModel, optionName, isStored, defaultNotStoredOptionValue, typeof(string), groupNumber, orderNumberInsideGroup, groupName)
        {
        }
    }
}
