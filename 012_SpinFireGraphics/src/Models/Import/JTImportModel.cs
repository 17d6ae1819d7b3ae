/*
 * Describes how .jt files are imported through the HPS Exchange reader, with B-rep and PMI
 * handling from the base class. The flag properties and the construction-and-references choice are
 * views over the shared JTOptions object. GetImportOptionsKit copies those values onto the kit
 * built by the base and adds no search directories.
 */
using System.Collections.Generic;
using HPS;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Import;
using static SpinFire.IO.Options.Import.JTOptions;
using ZetaLongPaths;

namespace SpinFire.Graphics.Models.Import
{
    public class JTImportModel : ExchangeImportWithBRepAndPMIModel, ICheckForMissingParts, IImportWireframes, ILoadOnlyAssemblyTree
    {
        private readonly JTOptions options;
        public JTOptions Options => options;

        /// <summary>
        /// Overridden so that reads and writes of this choice go to JTOptions.
        /// </summary>
        public override ConstructionAndReferences ImportConstructionAndReferences
        {
            get => Options.ConstructionAndReferences;
            set => Options.ConstructionAndReferences = value;
        }

        public bool CheckForMissingParts
        {
            get => Options.CheckForMissingParts;
            set => Options.CheckForMissingParts = value;
        }

        public bool ImportWireframes
        {
            get => Options.Wireframes;
            set => Options.Wireframes = value;
        }

        /// <summary>
        /// The assembly extension is the same single extension that the model imports.
        /// </summary>
        public string AssemblyExtensions => ".jt";

        public override HPS.Exchange.ImportOptionsKit GetImportOptionsKit()
        {
            // The kit only takes a yes/no for construction and references, so every choice other
            // than DoNotImport turns it on.
            return base.GetImportOptionsKit()
                .SetAttributes(Options.Attributes)
                .SetWireframes(ImportWireframes)
                .SetConstructionAndReferences(ImportConstructionAndReferences != ConstructionAndReferences.DoNotImport)
                ;
        }


        public override void UpdateOptionModel(OptionModel changedOptionModel)
        {
            base.UpdateOptionModel(changedOptionModel);

            // Runs after the base update so that the JT options are refreshed last.
            UpdateOptions(Options);
        }

        public override ImportModel Copy()
        {
            return Copy(new JTImportModel());
        }

        public JTImportModel(JTOptions jtOptions) : base("JT", jtOptions, new ImportExportOptionsModel("JT", GetSettings<JTOptions>(jtOptions)))
        {
            DisplayName = JTName;
            ContentTypes = new List<ZlpContentType>() { ZlpContentType.JT };
            Extensions = ".jt";
            // Anchored, so "engine.jt" matches and "engine.jt.old" does not.
            ExtensionRegexPattern = @"\.(jt)$";

            this.options = jtOptions;
        }

        public JTImportModel() : this(new JTOptions())
        {
        }
    }
}
