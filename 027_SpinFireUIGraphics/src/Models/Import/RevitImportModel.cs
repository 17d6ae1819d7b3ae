/*
 * Gives the graphics-layer Revit import model a UI options model backed by the stored Revit import
 * settings. The constructor initializes that model, exposes it as OptionsModel and copies its few
 * values into Options. UpdateOptionModel repeats the copy after the base class handles a change,
 * and Copy builds a fully set-up new instance for the base class.
 */
using SpinFire.UI.Graphics.Models.Options.Import;
using SpinFire.Graphics.Models;
using SpinFire.IO.Options.Import;
using ImportModel = SpinFire.Graphics.Models.Import.ImportModel;

namespace SpinFire.UI.Graphics.Models.Import
{
    public class RevitImportModel : SpinFire.Graphics.Models.Import.RevitImportModel
    {
        private readonly RevitOptionsModel _optionsModel;

        /// <summary>
        /// Copies the five settings this format maps, with ImportOpenShells becoming Surfaces and
        /// ImportSolids becoming Solids.
        /// </summary>
        internal override void UpdateImportExportOptions()
        {
            Options.Solids = _optionsModel.ImportSolids;
            Options.Surfaces = _optionsModel.ImportOpenShells;
            Options.PreventThumbnailCreation = _optionsModel.PreventThumbnailCreation;
            Options.LoadSurfacesOnDemand = _optionsModel.LoadSurfacesOnDemand;
            Options.StaticModelEnabled = _optionsModel.StaticModelEnabled;
        }

        public override void UpdateOptionModel(SpinFire.Graphics.Models.Options.OptionModel changedOptionModel)
        {
            base.UpdateOptionModel(changedOptionModel);
            UpdateImportExportOptions();
        }

        public override ImportModel Copy()
        {
            return base.Copy(new RevitImportModel());
        }

        #region Constructor
        public RevitImportModel()
            : base(new RevitOptions())
        {
            // Wraps the default Revit import settings as the options model's backing store.
            _optionsModel = new RevitOptionsModel(this, new ApplicationSettingsWrapper(Common.Properties.ImportRevitSettings.Default));
            _optionsModel.InitializeOptions();
            OptionsModel = _optionsModel;
            // Must follow the field assignment, or reading _optionsModel would throw.
            UpdateImportExportOptions();
        }
        #endregion
    }
}
