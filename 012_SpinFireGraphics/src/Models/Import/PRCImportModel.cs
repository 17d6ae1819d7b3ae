/*
 * Describes how .prc files are imported through the HPS Exchange reader, with B-rep and PMI
 * handling from the base class. Each flag property is a view over the shared PRCOptions object.
 * GetImportOptionsKit copies hidden objects, wireframes, feature trees and construction and
 * references onto the base kit, then adds search directories. UpdateOptionModel lets the base
 * react first and refreshes the PRC options afterwards.
 */
using System.Collections.Generic;
using SpinFire.Graphics.Interfaces;
using SpinFire.IO.Options.Import;
using static SpinFire.IO.Options.Import.PRCOptions;
using HPS;
using SpinFire.Graphics.Models.Options;
using ZetaLongPaths;

namespace SpinFire.Graphics.Models.Import
{
    public class PRCImportModel : ExchangeImportWithBRepAndPMIModel, IImportFeatureTrees, IImportHiddenObjects, IImportWireframes
    {
        private readonly PRCOptions options;
        public PRCOptions Options => options;


        /// <summary>
        /// Overridden so this choice lives in PRCOptions, where the kit builder reads it.
        /// </summary>
        public override ConstructionAndReferences ImportConstructionAndReferences
        {
            get => Options.ConstructionAndReferences;
            set => Options.ConstructionAndReferences = value;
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

        public bool GenerateMissingEdges
        {
            get => Options.GenerateMissingEdges;
            set => Options.GenerateMissingEdges = value;
        }

        public bool ImportFeatureTrees
        {
            get => Options.FeatureTrees;
            set => Options.FeatureTrees = value;
        }

        public override HPS.Exchange.ImportOptionsKit GetImportOptionsKit()
        {
            // Construction and references becomes a single yes/no on the kit: every choice except
            // DoNotImport enables it.
            var retVal = base.GetImportOptionsKit()
                .SetHiddenObjects(Options.HiddenObjects)
                .SetWireframes(Options.Wireframes)
                .SetFeatureTrees(Options.FeatureTrees)
                .SetConstructionAndReferences(ImportConstructionAndReferences != ConstructionAndReferences.DoNotImport)
                ;

            // Runs after the chained setters, on the same kit object that is returned.
            SetSearchDirectories(Options.SearchDirectories, retVal, Options.RecursiveDirectorySearch);

            return retVal;
        }

        public override void UpdateOptionModel(OptionModel changedOptionModel)
        {
            // The base update goes first, and the PRC options are refreshed after it.
            base.UpdateOptionModel(changedOptionModel);

            UpdateOptions(Options);
        }
        public override ImportModel Copy()
        {
            return Copy(new PRCImportModel());
        }

        public PRCImportModel(PRCOptions prcOptions) : base("PRC", prcOptions, new ImportExportOptionsModel("PRC", GetSettings<PRCOptions>(prcOptions)))
        {
            DisplayName = PRCName;
            ContentTypes = new List<ZlpContentType>() { ZlpContentType.PRC };
            Extensions = ".prc";
            // Anchored, so "model.prc" matches and "model.prc.tmp" does not.
            ExtensionRegexPattern = @"\.(prc)$";

            this.options = prcOptions;
        }

        public PRCImportModel() : this(new PRCOptions())
        {
        }
    }
}
