namespace SpinFire.UI.Graphics.Models.Options.Export
{
    using System.Collections.Generic;

    using SpinFire.Common;
    using SpinFire.Common.Utilities;
    using SpinFire.Common.Properties;
    using SpinFire.Controls.Utilities;
    using SpinFire.Graphics.Models;
    using SpinFire.Graphics.Models.Options;
    using SpinFire.UI.Graphics.Models.Export;

    /// <summary>
    /// Class representing HTMLOptionsModel.
    /// </summary>
    public class HTMLOptionsModel : ExportOptionsModel
    {
        /// <summary>
        /// HTML_EXTENSION constant.
        /// </summary>
        public const string Extension = ".html";

        /// <summary>
        /// Get all options.
        /// </summary>
        /// <returns>Options models.</returns>
        public override List<OptionModel> GetOptions()
        {
            // HTML adds no options of its own; only the base options are sorted and returned.
            return ImportExportOptionsModel.SortOptions(base.GetOptions());
        }

        /// <summary>
        /// HTMLOptionsModel constructor.
        /// </summary>
        /// <param name="filePath">File path to export to.</param>
        /// <param name="htmlExportModel">html export model.</param>
        public HTMLOptionsModel(string filePath, HTMLExportModel htmlExportModel)
            : base(htmlExportModel.Name, new ApplicationSettingsWrapper(ExportHTMLSettings.Default))
        {
            // Attach options model to the export model.
            ImportExportModel = htmlExportModel;
            // This link must exist before the option models below are built from
            // ImportExportModel.
            ImportExportModel.OptionsModel = this;

            // Create option models.
            _onlyVisibleOptionModel = new BoolOptionModel(ImportExportModel, OnlyVisibleOptionName, true);
            _saveFilePathOptionModel = new SaveFilePathOptionModel(ImportExportModel, SaveFilePathOptionName, FileFiltersUtilities.HTMLFilter,
                0, false, IOUtilities.AppendFileExtension(filePath, Extension), 0, 0, true);
        }
    }
}
