/*
 * Holds the HSF export settings as option models: an on/off switch plus a numeric level for each
 * of colour, image, index, normal, parameter and vertex compression, a lone switch for
 * connectivity compression, and the save path. The constructor links itself to the export model,
 * builds every option model against it, then wires each switch to its level so that the level's
 * IsEnabled follows the switch. GetOptions hands the full sorted list out, UpdateDependencies
 * keeps the enabled states in step while values are edited, and the typed properties read and
 * write the committed values.
 */
using System.Collections.Generic;

using SpinFire.Common.Utilities;
using SpinFire.Common;
using SpinFire.Common.Properties;
using SpinFire.Controls.Utilities;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Export;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.Models.Export;
using HSFExportModel = SpinFire.UI.Graphics.Models.Export.HSFExportModel;

namespace SpinFire.UI.Graphics.Models.Options.Export
{

    /// <summary>
    /// Class representing HSFOptionsModel.
    /// </summary>
    public class HSFOptionsModel : ExportOptionsModel
    {
        /// <summary>
        /// HSF_EXTENSION constant.
        /// </summary>
        public const string Extension = ".hsf";

        /// <summary>
        /// Each compression kind except connectivity is a pair: a BoolOptionModel switch and a
        /// numeric level model whose IsEnabled tracks the switch's NewValue. The pairing is set up
        /// in the constructor and maintained in UpdateDependencies.
        /// </summary>
        readonly BoolOptionModel _colorCompressionEnabledOptionModel;
        readonly IntegerOptionModel _colorCompressionOptionModel;
        /// <summary>
        /// Connectivity compression has only a switch and no level, so it gets no dependency list
        /// in the constructor and no branch in UpdateDependencies.
        /// </summary>
        readonly BoolOptionModel _connectivityCompressionEnabledOptionModel;
        readonly BoolOptionModel _imageCompressionEnabledOptionModel;
        /// <summary>
        /// Image compression is the one level held as a double, ranging from 0 to 1 in steps of
        /// 0.01; every other level is an integer.
        /// </summary>
        readonly DoubleOptionModel _imageCompressionOptionModel;
        readonly BoolOptionModel _indexCompressionEnabledOptionModel;
        readonly IntegerOptionModel _indexCompressionOptionModel;
        readonly BoolOptionModel _normalCompressionEnabledOptionModel;
        readonly IntegerOptionModel _normalCompressionOptionModel;
        readonly BoolOptionModel _parameterCompressionEnabledOptionModel;
        readonly IntegerOptionModel _parameterCompressionOptionModel;
        readonly BoolOptionModel _vertexCompressionEnabledOptionModel;
        readonly IntegerOptionModel _vertexCompressionOptionModel;

        /// <summary>
        /// ColorCompressionEnabled property.
        /// </summary>
        public bool ColorCompressionEnabled
        {
            // Every property here reads and writes the option model's Value, while
            // UpdateDependencies works on NewValue, the value currently being edited.
            get { return _colorCompressionEnabledOptionModel.Value; }
            set { _colorCompressionEnabledOptionModel.Value = value; }
        }

        /// <summary>
        /// ColorCompression property.
        /// </summary>
        public int ColorCompression
        {
            get { return _colorCompressionOptionModel.Value; }
            set { _colorCompressionOptionModel.Value = value; }
        }

        /// <summary>
        /// ConnectivityCompressionEnabled property.
        /// </summary>
        public bool ConnectivityCompressionEnabled
        {
            get { return _connectivityCompressionEnabledOptionModel.Value; }
            set { _connectivityCompressionEnabledOptionModel.Value = value; }
        }

        /// <summary>
        /// ImageCompressionEnabled property.
        /// </summary>
        public bool ImageCompressionEnabled
        {
            get { return _imageCompressionEnabledOptionModel.Value; }
            set { _imageCompressionEnabledOptionModel.Value = value; }
        }

        /// <summary>
        /// ImageCompression property.
        /// </summary>
        public double ImageCompression
        {
            get { return _imageCompressionOptionModel.Value; }
            set { _imageCompressionOptionModel.Value = value; }
        }

        /// <summary>
        /// IndexCompressionEnabled property.
        /// </summary>
        public bool IndexCompressionEnabled
        {
            get { return _indexCompressionEnabledOptionModel.Value; }
            set { _indexCompressionEnabledOptionModel.Value = value; }
        }

        /// <summary>
        /// IndexCompression property.
        /// </summary>
        public int IndexCompression
        {
            get { return _indexCompressionOptionModel.Value; }
            set { _indexCompressionOptionModel.Value = value; }
        }

        /// <summary>
        /// NormalCompressionEnabled property.
        /// </summary>
        public bool NormalCompressionEnabled
        {
            get { return _normalCompressionEnabledOptionModel.Value; }
            set { _normalCompressionEnabledOptionModel.Value = value; }
        }

        /// <summary>
        /// NormalCompression property.
        /// </summary>
        public int NormalCompression
        {
            get { return _normalCompressionOptionModel.Value; }
            set { _normalCompressionOptionModel.Value = value; }
        }

        /// <summary>
        /// ParameterCompressionEnabled property.
        /// </summary>
        public bool ParameterCompressionEnabled
        {
            get { return _parameterCompressionEnabledOptionModel.Value; }
            set { _parameterCompressionEnabledOptionModel.Value = value; }
        }

        /// <summary>
        /// ParameterCompression property.
        /// </summary>
        public int ParameterCompression
        {
            get { return _parameterCompressionOptionModel.Value; }
            set { _parameterCompressionOptionModel.Value = value; }
        }

        /// <summary>
        /// VertexCompressionEnabled property.
        /// </summary>
        public bool VertexCompressionEnabled
        {
            // Vertex level uses the same 0 to 72 integer range as colour and normal.
            get { return _vertexCompressionEnabledOptionModel.Value; }
            set { _vertexCompressionEnabledOptionModel.Value = value; }
        }

        /// <summary>
        /// VertexCompression property.
        /// </summary>
        public int VertexCompression
        {
            get { return _vertexCompressionOptionModel.Value; }
            set { _vertexCompressionOptionModel.Value = value; }
        }

        /// <summary>
        /// Get all options.
        /// </summary>
        /// <returns>Options list.</returns>
        public override List<OptionModel> GetOptions()
        {
            // Starts from the list the base class returns and appends all thirteen HSF-specific
            // option models, switches and levels alike.
            List<OptionModel> options = base.GetOptions();
            options.Add(_colorCompressionEnabledOptionModel);
            options.Add(_colorCompressionOptionModel);
            options.Add(_connectivityCompressionEnabledOptionModel);
            options.Add(_imageCompressionEnabledOptionModel);
            options.Add(_imageCompressionOptionModel);
            options.Add(_indexCompressionEnabledOptionModel);
            options.Add(_indexCompressionOptionModel);
            options.Add(_normalCompressionEnabledOptionModel);
            options.Add(_normalCompressionOptionModel);
            options.Add(_parameterCompressionEnabledOptionModel);
            options.Add(_parameterCompressionOptionModel);
            options.Add(_vertexCompressionEnabledOptionModel);
            options.Add(_vertexCompressionOptionModel);

            // The combined list goes through SortOptions, so the order of the Add calls above is
            // not necessarily the order that is returned.
            return ImportExportOptionsModel.SortOptions(options);
        }

        /// <summary>
        /// Update states of options models.
        /// </summary>
        /// <param name="changedOptionModel">Changed option model.</param>
        public override void UpdateDependencies(OptionModel changedOptionModel)
        {
            // The base class handles its own options first. Each check below reacts only when one
            // of the six compression switches is the changed model. They are separate if
            // statements, but at most one can match, because the six switch models are distinct
            // objects.
            base.UpdateDependencies(changedOptionModel);

            // Uses NewValue, the pending switch state, so the level follows the box as it is
            // toggled. For example, unticking colour compression sets the 0 to 72 colour level's
            // IsEnabled to false at once.
            if (changedOptionModel == _colorCompressionEnabledOptionModel)
            {
                _colorCompressionOptionModel.IsEnabled = _colorCompressionEnabledOptionModel.NewValue;
            }
            if (changedOptionModel == _imageCompressionEnabledOptionModel)
            {
                _imageCompressionOptionModel.IsEnabled = _imageCompressionEnabledOptionModel.NewValue;
            }
            if (changedOptionModel == _indexCompressionEnabledOptionModel)
            {
                _indexCompressionOptionModel.IsEnabled = _indexCompressionEnabledOptionModel.NewValue;
            }
            if (changedOptionModel == _normalCompressionEnabledOptionModel)
            {
                _normalCompressionOptionModel.IsEnabled = _normalCompressionEnabledOptionModel.NewValue;
            }
            if (changedOptionModel == _parameterCompressionEnabledOptionModel)
            {
                _parameterCompressionOptionModel.IsEnabled = _parameterCompressionEnabledOptionModel.NewValue;
            }
            if (changedOptionModel == _vertexCompressionEnabledOptionModel)
            {
                _vertexCompressionOptionModel.IsEnabled = _vertexCompressionEnabledOptionModel.NewValue;
            }
        }

        /// <summary>
        /// HSFOptionsModel constructor.
        /// </summary>
        /// <param name="saveFilePath">File path to export to.</param>
        /// <param name="hsfExportModel">hsf export model.</param>
        public HSFOptionsModel(string saveFilePath, HSFExportModel hsfExportModel)
            : base(hsfExportModel.Name, new ApplicationSettingsWrapper(ExportHSFSettings.Default))
        {
            // Attach options model to the export model.
            ImportExportModel = hsfExportModel;
            // ImportExportModel must be assigned before the option models below are built, because
            // each of them is constructed with it.
            ImportExportModel.OptionsModel = this;

            // Create option models.
            _colorCompressionEnabledOptionModel = new BoolOptionModel(ImportExportModel, "ColorCompressionEnabled", true);
            // Colour level: an integer from 0 to 72 in steps of 1, formatted with "G" and
            // right-aligned. The normal and vertex levels use the same settings.
            _colorCompressionOptionModel = new IntegerOptionModel(ImportExportModel, "ColorCompression", true, "G", 0, 72, 1, true, false, true, System.Windows.TextAlignment.Right);
            _connectivityCompressionEnabledOptionModel = new BoolOptionModel(ImportExportModel, "ConnectivityCompressionEnabled", true);
            _imageCompressionEnabledOptionModel = new BoolOptionModel(ImportExportModel, "ImageCompressionEnabled", true);
            _imageCompressionOptionModel = new DoubleOptionModel(ImportExportModel, "ImageCompression", true, "G", 0, 1, 0.01, true, false, true, System.Windows.TextAlignment.Right);
            _indexCompressionEnabledOptionModel = new BoolOptionModel(ImportExportModel, "IndexCompressionEnabled", true);
            // Index and parameter levels use a narrower integer range, from 0 to 24.
            _indexCompressionOptionModel = new IntegerOptionModel(ImportExportModel, "IndexCompression", true, "G", 0, 24, 1, true, false, true, System.Windows.TextAlignment.Right);
            _normalCompressionEnabledOptionModel = new BoolOptionModel(ImportExportModel, "NormalCompressionEnabled", true);
            _normalCompressionOptionModel = new IntegerOptionModel(ImportExportModel, "NormalCompression", true, "G", 0, 72, 1, true, false, true, System.Windows.TextAlignment.Right);
            _parameterCompressionEnabledOptionModel = new BoolOptionModel(ImportExportModel, "ParameterCompressionEnabled", true);
            _parameterCompressionOptionModel = new IntegerOptionModel(ImportExportModel, "ParameterCompression", true, "G", 0, 24, 1, true, false, true, System.Windows.TextAlignment.Right);
            _vertexCompressionEnabledOptionModel = new BoolOptionModel(ImportExportModel, "VertexCompressionEnabled", true);
            _vertexCompressionOptionModel = new IntegerOptionModel(ImportExportModel, "VertexCompression", true, "G", 0, 72, 1, true, false, true, System.Windows.TextAlignment.Right);
            // The default save path is the given path passed through AppendFileExtension with
            // ".hsf", and it is offered with the HSF file filter.
            _saveFilePathOptionModel = new SaveFilePathOptionModel(ImportExportModel, SaveFilePathOptionName, FileFiltersUtilities.HSFFilter,
                0, false, IOUtilities.AppendFileExtension(saveFilePath, Extension), 0, 0, true);

            // Create and set dependencies.
            _colorCompressionEnabledOptionModel.Dependencies = new List<OptionModel>() { _colorCompressionOptionModel };
            _imageCompressionEnabledOptionModel.Dependencies = new List<OptionModel>() { _imageCompressionOptionModel };
            _indexCompressionEnabledOptionModel.Dependencies = new List<OptionModel>() { _indexCompressionOptionModel };
            _normalCompressionEnabledOptionModel.Dependencies = new List<OptionModel>() { _normalCompressionOptionModel };
            _parameterCompressionEnabledOptionModel.Dependencies = new List<OptionModel>() { _parameterCompressionOptionModel };
            _vertexCompressionEnabledOptionModel.Dependencies = new List<OptionModel>() { _vertexCompressionOptionModel };

            // UpdateDependencies only runs after a change, so each level's IsEnabled is synced
            // here once from its switch's starting NewValue. Without this, a level could show as
            // enabled while its switch is off.
            _colorCompressionOptionModel.IsEnabled = _colorCompressionEnabledOptionModel.NewValue;
            _imageCompressionOptionModel.IsEnabled = _imageCompressionEnabledOptionModel.NewValue;
            _indexCompressionOptionModel.IsEnabled = _indexCompressionEnabledOptionModel.NewValue;
            _normalCompressionOptionModel.IsEnabled = _normalCompressionEnabledOptionModel.NewValue;
            _parameterCompressionOptionModel.IsEnabled = _parameterCompressionEnabledOptionModel.NewValue;
            _vertexCompressionOptionModel.IsEnabled = _vertexCompressionEnabledOptionModel.NewValue;
        }
    }
}
