/*
 * Holds the options for Pellenix output: B-rep compression, B-rep inclusion, tessellation
 * compression and a 3D preview flag, alongside the base save-path option. GetExportOptions returns
 * just these four format options. GetOptions appends them to the base list. Neither method sorts,
 * so both keep the order compression, B-rep, tessellation, preview.
 */
using System.Collections.Generic;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Controls.Utilities;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.Models.Export;

namespace SpinFire.UI.Graphics.Models.Options.Export
{
    /// <summary>
    /// Pellenix export options expose the option models themselves rather than their values.
    /// </summary>
    public class PellenixOptionsModel : ExportOptionsModel
    {
        private readonly BoolOptionModel _savePreview3DOptionModel;

        /// <summary>
        /// Backs CompressTessellation. Its setting name is TessellationCompression, not the
        /// property name.
        /// </summary>
        private readonly BoolOptionModel _compressPreview3DOptionModel;

        private readonly BoolOptionModel _includeBRepOptionModel;

        private readonly PRCBRepCompressionOptionModel _prcBrepCompressionOptionModel;

        public BoolOptionModel SavePreview3D
        {
            get { return this._savePreview3DOptionModel; }
        }

        public BoolOptionModel CompressTessellation
        {
            get { return _compressPreview3DOptionModel; }
        }

        public BoolOptionModel IncludeBRep
        {
            get { return this._includeBRepOptionModel; }
        }

        public PRCBRepCompressionOptionModel CompressBRepOptionModel
        {
            get { return _prcBrepCompressionOptionModel; }
        }

        /// <summary>
        /// Builds a new list on each call, without the save-path or only-visible options.
        /// </summary>
        public List<OptionModel> GetExportOptions()
        {
            return new List<OptionModel>()
            {
                this.CompressBRepOptionModel,
                this.IncludeBRep,
                this.CompressTessellation,
                this.SavePreview3D,
            };
        }

       
        /// <summary>
        /// Unlike the other export models, this list is not passed through SortOptions. Its order
        /// is the base entries followed by the four format options in the order they are added.
        /// </summary>
        public override List<OptionModel> GetOptions()
        {
            List<OptionModel> options = base.GetOptions();
            options.Add(this.CompressBRepOptionModel);
            options.Add(this.IncludeBRep);
            options.Add(this.CompressTessellation);
            options.Add(this.SavePreview3D);

            return options;
        }

        /// <summary>
        /// The options are read from the given settings, or from the stored Pellenix export settings when none are
        /// given; the save path starts at the file path with the Pellenix extension.
        /// </summary>
        public PellenixOptionsModel(string filePath, PellenixExportModel pellenixExportModel, ISettingsWrapper settings = null)
            : base(pellenixExportModel.Name, settings ?? new ApplicationSettingsWrapper(ExportPellenixSettings.Default))
        {
            ImportExportModel = pellenixExportModel;
            ImportExportModel.OptionsModel = this;

            // Of the base pair, only the save-path option is created here. The only-visible field
            // is left unassigned, and base GetOptions skips it while OnlyVisibleEnabled stays
            // false.
            _prcBrepCompressionOptionModel = new PRCBRepCompressionOptionModel(ImportExportModel);
            // The three Boolean options pass an extra true argument after the name, which the
            // only-visible options in the other export models do not.
            _includeBRepOptionModel = new BoolOptionModel(ImportExportModel, "IncludeBRep", true);
            _compressPreview3DOptionModel = new BoolOptionModel(ImportExportModel, "TessellationCompression", true);
            _savePreview3DOptionModel = new BoolOptionModel(ImportExportModel, "SavePreview3D", true);
            // Uses the general save-file filter and the Pellenix 3D extension instead of a
            // format-specific filter.
            _saveFilePathOptionModel = new SaveFilePathOptionModel(ImportExportModel, SaveFilePathOptionName, FileFiltersUtilities.SpinFireSaveFilter,
                0, false, IOUtilities.AppendFileExtension(filePath, SpinFire.Graphics.Utilities.PellenixImportExportUtilities.Pellenix3DFileExtension), 0, 0, true);
        }
    }
}
