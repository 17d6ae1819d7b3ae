/*
 * Keeps the Pellenix importer's Options in step with an options model backed by stored Pellenix
 * settings. Values are pushed at construction and again after each UpdateOptionModel call, once
 * the base class has handled the change. The constructor also sets the display name to "ACT3D".
 */
using System.ComponentModel;
using Caliburn.Micro;
using SpinFire.Common.Models;
using SpinFire.Common.Properties;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Import;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Import;
using SpinFire.IO.Options.Visualization;
using SpinFire.UI.Graphics.Models.Options.Import;

namespace SpinFire.UI.Graphics.Models.Import
{
    /// <summary>
    /// Maps the stored Pellenix settings onto the importer options; only four options are passed
    /// through.
    /// </summary>
    public class PellenixImportModel : SpinFire.Graphics.Models.Import.PellenixImportModel
    {
        /// <summary>
        /// This is the only source the push reads from, and it is also the installed OptionsModel.
        /// </summary>
        private readonly PellenixOptionsModel pellenixOptionsModel;

        /// <summary>
        /// Only these members are written here; any other Options member keeps the value it already
        /// had.
        /// </summary>
        internal override void UpdateImportExportOptions()
        {
            Options.PreventThumbnailCreation = pellenixOptionsModel.PreventThumbnailCreation;

            Options.LoadSurfacesOnDemand = pellenixOptionsModel.LoadSurfacesOnDemand;

            Options.StaticModelEnabled = pellenixOptionsModel.StaticModelEnabled;

            Options.FrontFacingPMI = pellenixOptionsModel.FrontFacingPMI;
        }

        public override void UpdateOptionModel(OptionModel changedOptionModel)
        {
            // The base class runs first, so the push reads the options model after it has handled
            // the change.
            base.UpdateOptionModel(changedOptionModel);

            UpdateImportExportOptions();
        }

        public override ImportModel Copy()
        {
            // The new instance has already loaded the stored settings before it is handed to the
            // base Copy overload.
            return Copy(new PellenixImportModel());
        }

        public PellenixImportModel()
            : base(new PellenixImportOptions())
        {
            // The options model is created, initialized and installed before the first push,
            // because that push reads from it.
            pellenixOptionsModel = new PellenixOptionsModel(this, new ApplicationSettingsWrapper(ImportPellenixSettings.Default));

            pellenixOptionsModel.InitializeOptions();

            OptionsModel = pellenixOptionsModel;

            // Assigned in the constructor body after the base constructor has finished, so this
            // name replaces any name set earlier during construction.
            DisplayName = "ACT3D";

            UpdateImportExportOptions();
        }
    }
}
