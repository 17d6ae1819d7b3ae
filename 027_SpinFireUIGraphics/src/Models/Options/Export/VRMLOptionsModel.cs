/*
 * Builds the option set for exporting to VRML, which has only the shared options from the base
 * class: the visible-only flag and a save path.
 */
using System.Windows;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Controls.Utilities;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.Models.Export;

namespace SpinFire.UI.Graphics.Models.Options.Export
{
    /// <summary>
    /// Model for VRML export options.
    /// </summary>
    public class VRMLOptionsModel : ExportOptionsModel
    {
        public const string Extension = ".vrml";

        /// <summary>
        /// After linking this object and the export model both ways, fills the two inherited option
        /// fields; the default file path is the caller's path passed through
        /// IOUtilities.AppendFileExtension with ".vrml".
        /// </summary>
        public VRMLOptionsModel(string filePath, VRMLExportModel vrmlExportModel)
            : base(vrmlExportModel.Name, new ApplicationSettingsWrapper(ExportVRMLSettings.Default))
        {
            ImportExportModel = vrmlExportModel;
            ImportExportModel.OptionsModel = this;

            _onlyVisibleOptionModel = new BoolOptionModel(ImportExportModel, OnlyVisibleOptionName, true);
            _saveFilePathOptionModel = new SaveFilePathOptionModel(ImportExportModel, SaveFilePathOptionName, FileFiltersUtilities.VRMLFilter, 0, false, IOUtilities.AppendFileExtension(filePath, Extension), 0, 0, true);
        }
    }
}
