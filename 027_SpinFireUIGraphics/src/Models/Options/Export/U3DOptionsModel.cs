/*
 * Builds the option set for exporting to U3D. The constructor links this object and its export
 * model in both directions, then creates a compression level, a format version selector, the
 * visible-only flag and a save path. GetOptions adds the compression and version to the base
 * options before sorting. No option depends on another, so UpdateDependencies is left as the base
 * class provides it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.IO.Options.Export;
using SpinFire.Controls.Utilities;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.Models.Export;

namespace SpinFire.UI.Graphics.Models.Options.Export
{
    /// <summary>
    /// Model for U3D export options.
    /// </summary>
    public class U3DOptionsModel : ExportOptionsModel
    {
        /// <summary>
        /// Appended to the caller's path to form the default save path.
        /// </summary>
        public const string Extension = ".u3d";

        /// <summary>
        /// Integer option whose bounds in the constructor, 0 and 100, match the range stated on
        /// Compression.
        /// </summary>
        private readonly IntegerOptionModel _compressionOptionModel;

        /// <summary>
        /// Gets or sets the compression level to use when exporting. Between 0 - 100.
        /// </summary>
        public int Compression
        {
            get { return _compressionOptionModel.Value; }
            set { _compressionOptionModel.Value = value; }
        }

        private readonly U3DVersionOptionModel _versionOptionModel;

        /// <summary>
        /// Gets or sets the version to export.
        /// </summary>
        public U3DVersion Version
        {
            get { return _versionOptionModel.Value; }
            set { _versionOptionModel.Value = value; }
        }

        /// <summary>
        /// Adds the two U3D options to the base list; the order returned comes from SortOptions.
        /// </summary>
        public override List<OptionModel> GetOptions()
        {
            List<OptionModel> options = base.GetOptions();

            // Add options
            options.Add(_compressionOptionModel);
            options.Add(_versionOptionModel);

            return SortOptions(options);
        }

        /// <summary>
        /// The base gets the export model's name and the U3D settings wrapped in an
        /// ApplicationSettingsWrapper.
        /// </summary>
        public U3DOptionsModel(string filePath, U3DExportModel u3dExportModel)
            : base(u3dExportModel.Name, new ApplicationSettingsWrapper(ExportU3DSettings.Default))
        {
            // Assigned before any option model is created, since each is built against
            // ImportExportModel.
            ImportExportModel = u3dExportModel;
            ImportExportModel.OptionsModel = this;

            // Formatted with "N0", so the compression shows as a whole number.
            _compressionOptionModel = new IntegerOptionModel(ImportExportModel, "Compression", true, "N0", 0, 100, 1, true, false, true, TextAlignment.Right, true, null, 0, 0, null, false);
            // Takes the typed U3D export model rather than ImportExportModel.
            _versionOptionModel = new U3DVersionOptionModel(u3dExportModel);
            _onlyVisibleOptionModel = new BoolOptionModel(ImportExportModel, OnlyVisibleOptionName, true);
            _saveFilePathOptionModel = new SaveFilePathOptionModel(ImportExportModel, SaveFilePathOptionName, FileFiltersUtilities.U3DFilter, 0, false, IOUtilities.AppendFileExtension(filePath, Extension), 0, 0, true);
        }
    }
}
