/*
 * A string option with its own type; its constructor forwards everything except a group name, so
 * the base's groupName default of null applies.
 */
using SpinFire.Graphics.Interfaces;

namespace SpinFire.UI.Graphics.Models.Options
{
    public class UriOptionModel : StringOptionModel
    {
        public UriOptionModel(
            IImportExportModel importExportModel,
            string optionName,
            bool isStored = true,
            object defaultNotStoredOptionValue = null,
            int groupNumber = 0,
            int orderNumberInsideGroup = 0) :
                base(importExportModel, optionName, isStored, defaultNotStoredOptionValue, groupNumber, orderNumberInsideGroup)
        {
        }
    }
}
