/*
 * Describes how .ipt and .iam files are imported through the HPS Exchange reader, with B-rep
 * support from the base class. Each public flag reads and writes straight through to one shared
 * InventorOptions object, so a change made through an interface is a change to the options
 * themselves. GetImportOptionsKit later copies those options onto the kit that the base builds.
 * UpdateOptionModel refreshes the options after an option model changes.
 */
using System.Collections.Generic;
using SpinFire.Graphics.Interfaces;
using SpinFire.IO.Options.Import;
using HPS;
using static SpinFire.IO.Options.Import.InventorOptions;
using SpinFire.Graphics.Models.Options;
using ZetaLongPaths;

namespace SpinFire.Graphics.Models.Import
{
    public class InventorImportModel : ExchangeImportWithBRepModel, ICheckForMissingParts, IImportHiddenObjects, IImportWireframes
    {
        /// <summary>
        /// Set once in the constructor and read by every flag property and by the kit builder, so
        /// they all see the same values.
        /// </summary>
        private readonly InventorOptions options;
        public InventorOptions Options => options;

        public bool CheckForMissingParts
        {
            get => Options.CheckForMissingParts;
            set => Options.CheckForMissingParts = value;
        }

        public bool ImportHiddenObjects
        {
            get => Options.HiddenObjects;
            set => Options.HiddenObjects = value;
        }

        public bool ImportWireframes
        {
            get => Options.Wireframes;
            set => Options.Wireframes = value;
        }

        public override HPS.Exchange.ImportOptionsKit GetImportOptionsKit()
        {
            // Starts from the kit the base class builds, then adds the attribute, hidden-object,
            // wireframe and embedded-tessellation flags taken from the options.
            var retVal = base.GetImportOptionsKit()
                .SetAttributes(Options.Attributes)
                .SetHiddenObjects(Options.HiddenObjects)
                .SetWireframes(Options.Wireframes)
                .SetInventorEmbeddedTessellation(Options.EmbeddedTessellation)
                ;

            // Search directories and the recursion flag go onto the same kit object that the
            // chained setters returned, and that object is what the method returns.
            SetSearchDirectories(Options.SearchDirectories, retVal, Options.RecursiveDirectorySearch);

            return retVal;
        }

        public override void UpdateOptionModel(OptionModel changedOptionModel)
        {
            // The base update runs first, and only after it are this format's options refreshed.
            base.UpdateOptionModel(changedOptionModel);

            UpdateOptions(Options);
        }
        public override ImportModel Copy()
        {
            // The base Copy gets a new default-constructed instance, not this one, as its
            // argument.
            return Copy(new InventorImportModel());
        }

        public InventorImportModel(InventorOptions inventorOptions) : base("Inventor", inventorOptions, new ImportExportOptionsModel("Inventor", GetSettings<InventorOptions>(inventorOptions)))
        {
            DisplayName = "Autodesk Inventor";
            ContentTypes = new List<ZlpContentType>() { ZlpContentType.Inventor };
            Extensions = ".ipt, .iam";
            // Anchored at the end, so "bracket.iam" matches but "bracket.iam.bak" does not.
            ExtensionRegexPattern = @"\.(ipt|iam)$";

            this.options = inventorOptions;
        }

        public InventorImportModel() : this(new InventorOptions())
        {
        }
    }
}
