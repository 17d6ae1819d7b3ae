/*
 * Describes how .3dm files are imported through the HPS Exchange reader, with B-rep support from
 * the base class. The wireframe flag is a view over the shared RhinoOptions object.
 * GetImportOptionsKit adds wireframes and rendered-mode colors to the base kit, with no search
 * directories.
 */
using System.Collections.Generic;
using HPS;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Import;
using static SpinFire.IO.Options.Import.RhinoOptions;
using ZetaLongPaths;

namespace SpinFire.Graphics.Models.Import
{
    public class RhinoImportModel :  ExchangeImportWithBRepModel, IImportWireframes
    {
        private readonly RhinoOptions options;
        public RhinoOptions Options => options;

        public bool ImportWireframes
        {
            get => Options.Wireframes;
            set => Options.Wireframes = value;
        }

        public override HPS.Exchange.ImportOptionsKit GetImportOptionsKit()
        {
            // Wireframes come from the interface property, which reads the same option, and
            // rendered-mode colors come straight from the options.
            var retVal = base.GetImportOptionsKit()
                .SetWireframes(ImportWireframes)
                .SetRhinoForceRenderedModeColors(Options.RenderedModeColors)
                ;

            return retVal;
        }

        public override void UpdateOptionModel(OptionModel changedOptionModel)
        {
            base.UpdateOptionModel(changedOptionModel);

            // Runs after the base update so that the options are refreshed last.
            UpdateOptions(Options);
        }

        public override ImportModel Copy()
        {
            return Copy(new RhinoImportModel());
        }

        public RhinoImportModel(RhinoOptions rhinoOptions) : base("Rhino", rhinoOptions, new ImportExportOptionsModel("Rhino", GetSettings<RhinoOptions>(rhinoOptions)))
        {
            DisplayName = RhinoName;
            ContentTypes = new List<ZlpContentType>() { ZlpContentType.Rhino };
            Extensions = ".3dm";
            // Anchored, so "car.3dm" matches and "car.3dm.bak" does not.
            ExtensionRegexPattern = @"\.(3dm)$";

            this.options = rhinoOptions;
        }

        public RhinoImportModel() : this(new RhinoOptions())
        {
        }
    }
}
