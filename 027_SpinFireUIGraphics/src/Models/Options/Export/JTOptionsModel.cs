/*
 * Gathers the JT export settings (content, hidden objects, PMI and format version), which are
 * persisted through ExportJTSettings. The constructor registers this model with the export model,
 * builds each option and seeds the save path with ".jt" appended. The two small enum option
 * classes bind the content and version choices to the export model by key.
 */
using SpinFire.Common;
using SpinFire.Common.Attributes;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Controls.Utilities;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Export;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Export;
using SpinFire.UI.Graphics.Models.Export;
using System.Collections.Generic;

namespace SpinFire.UI.Graphics.Models.Options.Export
{
    public class JTOptionsModel : ExportOptionsModel	
    {
        #region Member variables

        private readonly JTContentOptionModel _contentOptionModel;
        private readonly BoolOptionModel _hiddenObjectsOptionModel;
        private readonly BoolOptionModel _pmiOptionModel;
        private readonly JTVersionOptionModel _versionOptionModel;

        #endregion

        #region Properties

        #region Option model properties

        /// <summary>
        /// Like the other properties here, the setter writes only Value and leaves the option's
        /// NewValue untouched.
        /// </summary>
        public JTContent Content
        {
            get { return _contentOptionModel.Value; }
            set { _contentOptionModel.Value = value; }
        }

        public bool HiddenObjects
        {
            get { return _hiddenObjectsOptionModel.Value; }
            set { _hiddenObjectsOptionModel.Value = value; }
        }

        public bool PMI
        {
            get { return _pmiOptionModel.Value; }
            set { _pmiOptionModel.Value = value; }
        }

        public JTVersionOptionModel.Version Version
        {
            get { return _versionOptionModel.Value; }
            set { _versionOptionModel.Value = value; }
        }

        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// Appends the four JT options to the base list; the final order comes from SortOptions.
        /// </summary>
        public override List<OptionModel> GetOptions()
        {
            var optionModels = base.GetOptions();
            optionModels.Add(_contentOptionModel);
            optionModels.Add(_hiddenObjectsOptionModel);
            optionModels.Add(_pmiOptionModel);
            optionModels.Add(_versionOptionModel);

            return ImportExportOptionsModel.SortOptions(optionModels);
        }

        #endregion

        #region Public interface

        /// <summary>
        /// Hides the base Extension; the constructor uses it to complete the file path, and the
        /// save-path option filters with JTFilter.
        /// </summary>
        public new const string Extension = ".jt";

        #endregion

        #region Constructors

        /// <summary>
        /// ImportExportModel is assigned before the options are created because each option is
        /// constructed with it.
        /// </summary>
        public JTOptionsModel(string filePath, SpinFire.UI.Graphics.Models.Export.JTExportModel jtExportModel)
            : base(jtExportModel.Name, new ApplicationSettingsWrapper(ExportJTSettings.Default))
        {
            ImportExportModel = jtExportModel;
            ImportExportModel.OptionsModel = this;

            // _onlyVisibleOptionModel and _saveFilePathOptionModel are inherited fields that this
            // constructor fills in for the JT format.
            _onlyVisibleOptionModel = new BoolOptionModel(ImportExportModel, ExportOptionsModel.OnlyVisibleOptionName, true);
            _contentOptionModel = new JTContentOptionModel(jtExportModel);
            _hiddenObjectsOptionModel = new BoolOptionModel(ImportExportModel, "HiddenObjects", true);
            _pmiOptionModel = new BoolOptionModel(ImportExportModel, "PMI", true);
            _versionOptionModel = new JTVersionOptionModel(jtExportModel);

            _saveFilePathOptionModel = new SaveFilePathOptionModel(ImportExportModel, SaveFilePathOptionName,
                FileFiltersUtilities.JTFilter, 0, false,
                IOUtilities.AppendFileExtension(filePath, Extension));
        }

        #endregion
    }

    /// <summary>
    /// Enum option over JTContent, stored under the key "Content".
    /// </summary>
    public class JTContentOptionModel : EnumOptionModel<JTContent>
    {
        #region Constructors

        public JTContentOptionModel(SpinFire.Graphics.Models.Export.JTExportModel jtExportModel)
            : base(jtExportModel, "Content") { }

        #endregion
    }

    public class JTVersionOptionModel : EnumOptionModel<JTVersionOptionModel.Version>
    {
        #region Public interface

        /// <summary>
        /// FieldDisplayName supplies the text shown for each value, so JT95 appears as "9.5".
        /// </summary>
        public enum Version
        {
            [FieldDisplayName("8.1")]
            JT81,

            [FieldDisplayName("9.5")]
            JT95,

            [FieldDisplayName("10.0")]
            JT100
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Enum option over Version, stored under the key "JTVersion".
        /// </summary>
        public JTVersionOptionModel(SpinFire.Graphics.Models.Export.JTExportModel jtExportModel)
            : base(jtExportModel, "JTVersion") { }

        #endregion
    }
}
