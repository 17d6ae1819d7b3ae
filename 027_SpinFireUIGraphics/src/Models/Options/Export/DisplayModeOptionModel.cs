/*
 * Defines a three-valued enum option. Its constructor passes FromView to the base, along with the
 * export model, the option name, the group number and the in-group order.
 */
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Options;
using SpinFire.Common.Utilities;

namespace SpinFire.UI.Graphics.Models.Options.Export
{
    public class DisplayModeOptionModel : EnumOptionModel<DisplayModeOptionModel.DisplayMode>
    {
        public enum DisplayMode
        {
            All,
            FromView,
            None
        }

        public DisplayModeOptionModel(IImportExportModel exportModel, string optionName, int groupNumber = 0, int orderNumberInsideGroup = 0) 
            : base(exportModel, optionName, true, DisplayMode.FromView, groupNumber, orderNumberInsideGroup)
        {
            
        }
    }
}
