/*
 * Holds the settings for a PRC export as option models over the export model, exposing four PRC
 * options as typed properties beside the base options. GetOptions appends them to the base list
 * and sorts it, and UpdateDependencies keeps BRep compression enabled only while BRep removal is
 * unchecked. The constructor links the export model and this object both ways before creating the
 * options, then records that dependency and applies the rule once for the stored values.
 */
using System.Collections.Generic;

using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Controls.Utilities;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Export;
using SpinFire.UI.Graphics.Models.Export;

namespace SpinFire.UI.Graphics.Models.Options.Export
{
    public class PRCOptionsModel : ExportOptionsModel
    {
        /// <summary>
        /// Hides the base Extension; the constructor appends .prc to the given path for the default
        /// save file name.
        /// </summary>
        public new const string Extension = ".prc";

        private readonly BoolOptionModel _attributeRemovalOptionModel;
        private readonly PRCBRepCompressionOptionModel _BRepCompressionOptionModel;
        private readonly BoolOptionModel _BRepRemovalOptionModel;
        private readonly BoolOptionModel _tessellationCompressionOptionModel;

        public bool AttributeRemoval
        {
            get => _attributeRemovalOptionModel.Value;
            set => _attributeRemovalOptionModel.Value = value;
        }
        public PRCBRepCompression BRepCompression
        {
            get => _BRepCompressionOptionModel.Value;
            set => _BRepCompressionOptionModel.Value = value;
        }
        public bool BRepRemoval
        {
            get => _BRepRemovalOptionModel.Value;
            set => _BRepRemovalOptionModel.Value = value;
        }
        public bool TessellationCompression
        {
            get => _tessellationCompressionOptionModel.Value;
            set => _tessellationCompressionOptionModel.Value = value;
        }

        /// <summary>
        /// The returned order is whatever SortOptions makes of the base options plus these four.
        /// </summary>
        public override List<OptionModel> GetOptions()
        {
            var options = base.GetOptions();

            options.Add(_attributeRemovalOptionModel);
            options.Add(_BRepCompressionOptionModel);
            options.Add(_BRepRemovalOptionModel);
            options.Add(_tessellationCompressionOptionModel);

            return SortOptions(options);
        }

        public override void UpdateDependencies(OptionModel changedOptionModel)
        {
            base.UpdateDependencies(changedOptionModel);

            if (changedOptionModel == _BRepRemovalOptionModel)
            {
                // Unlike the PDF 3D rule, this checks only BRep removal's value: removal checked
                // disables compression, unchecked enables it.
                _BRepCompressionOptionModel.IsEnabled = !_BRepRemovalOptionModel.NewValue;
            }
        }

        public PRCOptionsModel(string filePath, PRCExportModel prcExportModel)
            : base(prcExportModel.Name, new ApplicationSettingsWrapper(ExportPRCSettings.Default))
        {
            // Set before the options are built, since each is created over ImportExportModel.
            ImportExportModel = prcExportModel;
            ImportExportModel.OptionsModel = this;

            _onlyVisibleOptionModel = new BoolOptionModel(this.ImportExportModel, OnlyVisibleOptionName, true);
            _attributeRemovalOptionModel = new BoolOptionModel(this.ImportExportModel, "AttributeRemoval", true);
            _BRepCompressionOptionModel = new PRCBRepCompressionOptionModel(this.ImportExportModel);
            _BRepRemovalOptionModel = new BoolOptionModel(this.ImportExportModel, "BRepRemoval", true);
            _tessellationCompressionOptionModel = new BoolOptionModel(this.ImportExportModel, "TessellationCompression", true);
            // The default save path is filePath with .prc appended, offered with the PRC file
            // filter.
            _saveFilePathOptionModel = new SaveFilePathOptionModel(this.ImportExportModel, SaveFilePathOptionName, FileFiltersUtilities.PRCFilter, 0, false, IOUtilities.AppendFileExtension(filePath, PRCOptionsModel.Extension), 0, 0, true);

            // Lists BRep compression as the one option affected by BRep removal, matching the
            // branch in UpdateDependencies.
            _BRepRemovalOptionModel.Dependencies = new System.Collections.Generic.List<OptionModel>() { _BRepCompressionOptionModel };

            _BRepCompressionOptionModel.IsEnabled = !_BRepRemovalOptionModel.NewValue;
        }
    }
}
