/*
 * Keeps the AutoCAD importer's Options in step with an options model backed by stored AutoCAD
 * settings. The constructor builds and initializes that model, installs it as OptionsModel, and
 * pushes its values. UpdateOptionModel pushes them again after the base class handles a change.
 * GetRenderModelTypeStringObject turns the chosen render model type into a localized resource
 * object.
 */
using System.Windows;
using Caliburn.Micro;
using SpinFire.Common.Models;
using SpinFire.Common.Properties;
using SpinFire.Graphics;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Import;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Import;
using SpinFire.IO.Options.Visualization;
using SpinFire.UI.Graphics.Models.Options.Import;

namespace SpinFire.UI.Graphics.Models.Import
{
    public class AutoCADImportModel : SpinFire.Graphics.Models.Import.AutoCADImportModel
    {
        private readonly AutoCADOptionsModel autoCADOptionsModel;

        /// <summary>
        /// Pushes ten values on every call. ImportHiddenObjects maps to HiddenObjects and
        /// ImportWireframes maps to Wireframes.
        /// </summary>
        internal override void UpdateImportExportOptions()
        {
            Options.AutoCADDefaultUnits = autoCADOptionsModel.AutoCADDefaultUnits;

            Options.ModelLayoutToPaperSpaceViewType = autoCADOptionsModel.ModelLayoutToPaperSpaceViewType;

            Options.BlackAndWhite = autoCADOptionsModel.BlackAndWhite;

            Options.DocumentTypes = autoCADOptionsModel.DocumentTypes;

            Options.FontDirectories = autoCADOptionsModel.FontDirectories;

            Options.HiddenObjects = autoCADOptionsModel.ImportHiddenObjects;

            Options.RenderModelType = autoCADOptionsModel.RenderModelType;

            Options.Wireframes = autoCADOptionsModel.ImportWireframes;

            Options.PreventThumbnailCreation = autoCADOptionsModel.PreventThumbnailCreation;

            Options.LineThickness = autoCADOptionsModel.LineThickness;
        }

        /// <summary>
        /// Reads from the options model rather than from Options, so the label matches the current
        /// choice even before a push. TryFindResource gives null when the resource key is missing.
        /// </summary>
        protected override object GetRenderModelTypeStringObject()
        {
            switch (autoCADOptionsModel.RenderModelType)
            {
                case AutoCADRenderModelType.Auto:
                    return Application.Current.TryFindResource("Auto");

                case AutoCADRenderModelType.Space3D:
                    return Application.Current.TryFindResource("Space3D");

                case AutoCADRenderModelType.PaperSpace:
                    return Application.Current.TryFindResource("PaperSpace");

                // Any render model type other than the three listed gives no label.
                default:
                    return null;
            }
        }

        public override void UpdateOptionModel(OptionModel changedOptionModel)
        {
            base.UpdateOptionModel(changedOptionModel);

            UpdateImportExportOptions();
        }

        public override ImportModel Copy()
        {
            // Passes a freshly built instance, which has already loaded the stored settings, to
            // the base Copy overload.
            return Copy(new AutoCADImportModel());
        }

        public AutoCADImportModel() 
            : base(new AutoCADOptions())
        {
            // The constructor creates, initializes and installs the options model before the first
            // push, because UpdateImportExportOptions reads from it.
            autoCADOptionsModel = new AutoCADOptionsModel(this, new ApplicationSettingsWrapper(ImportAutoCADSettings.Default));

            autoCADOptionsModel.InitializeOptions();

            OptionsModel = autoCADOptionsModel;

            UpdateImportExportOptions();
        }
    }
}
