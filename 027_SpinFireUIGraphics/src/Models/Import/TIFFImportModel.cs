/*
 * Connects TIFF image import to the UI. The options model is built from the stored TIFF settings
 * and initialized, and its values are copied into TIFFOptions at construction and on each
 * UpdateOptionModel call.
 */
using SpinFire.Common.Properties;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Import;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Import;
using SpinFire.UI.Graphics.Models.Options.Import;

namespace SpinFire.UI.Graphics.Models.Import
{
    public class TIFFImportModel : global::SpinFire.Graphics.Models.Import.TIFFImportModel
    {
        private readonly TIFFOptionsModel _optionsModel;

        #region Constructors

        public TIFFImportModel()
            : base(new TIFFOptions())
        {
            TIFFOptionsModel model = new TIFFOptionsModel(this, new ApplicationSettingsWrapper(ImportTIFFSettings.Default));
            model.InitializeOptions();
            OptionsModel = model;
            // Set before the copy call below, which would otherwise dereference null.
            _optionsModel = model;
            UpdateImportExportOptions();
        }

        #endregion
        #region Public Methods

        public override void UpdateOptionModel(OptionModel changedOptionModel)
        {
            base.UpdateOptionModel(changedOptionModel);
            // Base handling first, then both values are copied again.
            UpdateImportExportOptions();
        }

        public override ImportModel Copy()
        {
            return Copy(new TIFFImportModel());
        }

        #endregion
        #region Internal Methods

        internal override void UpdateImportExportOptions()
        {
            Options.BlackAndWhite = _optionsModel.BlackAndWhite;
            // Only these two flags are copied; no other TIFFOptions member is set here.
            Options.Smooth = _optionsModel.Smooth;
        }

        #endregion
    }
}
