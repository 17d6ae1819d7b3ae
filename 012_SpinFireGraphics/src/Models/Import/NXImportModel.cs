/*
 * Describes how .prt files are imported through the HPS Exchange reader, with B-rep and PMI
 * handling from the base class. Many small properties expose single NXOptions values for the
 * shared import interfaces: drawing look, hidden and construction entities, feature trees,
 * wireframes and document types. Each of them reads and writes the options object directly.
 * GetImportOptionsKit turns those options into kit settings, adding reference sets and search
 * directories. UpdateOptionModel refreshes the options after the base has handled a changed option
 * model.
 */
using System;
using System.Collections.Generic;
using SpinFire.IO.Options.Import;
using HPS;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Options;
using static SpinFire.IO.Options.Import.NXOptions;
using ZetaLongPaths;

namespace SpinFire.Graphics.Models.Import
{
    public class NXImportModel : ExchangeImportWithBRepAndPMIModel, ICheckForMissingParts, IDrawingOptions, IImportConstructionEntities, IImportDocumentTypes, IImportFeatureTrees,
        IImportHiddenEntities, IImportHiddenObjects, IImportShadedViews, IImportWireframes, ILoadOnlyAssemblyTree
    {
        private readonly NXOptions options;
        public NXOptions Options => options;

        public bool CheckForMissingParts
        {
            get => Options.CheckForMissingParts;
            set => Options.CheckForMissingParts = value;
        }

        public bool BlackAndWhite
        {
            get => Options.BlackAndWhite;
            set => Options.BlackAndWhite = value;
        }

        public bool LineThickness
        {
            get => Options.LineThickness;
            set => Options.LineThickness = value;
        }

        public bool ImportShadedViews
        {
            get => Options.ShadedViews;
            set => Options.ShadedViews = value;
        }

        public bool ImportConstructionEntities
        {
            get => Options.ConstructionEntities;
            set => Options.ConstructionEntities = value;
        }

        /// <summary>
        /// Exposes the document-type choice as the shared enum that the interface uses, while
        /// NXOptions stores its own enum type.
        /// </summary>
        public virtual SpinFire.IO.Options.Import.DocumentTypes DocumentTypes
        {
            get
            {
                // Converts by member name: the stored value's name is parsed into the shared enum.
                // Both enums must therefore share member names, or Enum.Parse throws
                // ArgumentException.
                return (SpinFire.IO.Options.Import.DocumentTypes)Enum.Parse(typeof(SpinFire.IO.Options.Import.DocumentTypes), Options.DocumentTypes.ToString());
            }
            set
            {
                // The reverse mapping, again by name, so a shared-enum member with no counterpart
                // in the options enum throws.
                Options.DocumentTypes = (SpinFire.IO.Options.Import.DocumentTypes)Enum.Parse(typeof(SpinFire.IO.Options.Import.DocumentTypes), value.ToString());
            }
        }

        public bool ImportHiddenEntities
        {
            get => Options.HiddenEntities;
            set => Options.HiddenEntities = value;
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

        /// <summary>
        /// Overridden so the choice is stored in NXOptions, and the kit builder reads it from
        /// there.
        /// </summary>
        public override ConstructionAndReferences ImportConstructionAndReferences
        {
            get => Options.ConstructionAndReferences;
            set => Options.ConstructionAndReferences = value;
        }

        public bool ImportFeatureTrees
        {
            get => Options.FeatureTrees;
            set => Options.FeatureTrees = value;
        }

        /// <summary>
        /// Only .prt is listed, the same extension the model imports, so one file type covers both
        /// parts and assemblies.
        /// </summary>
        public string AssemblyExtensions => ".prt";

        public override HPS.Exchange.ImportOptionsKit GetImportOptionsKit()
        {
            // Adds the active filter, attributes, construction and references, hidden objects,
            // wireframes, fitted camera and feature trees to the base kit. Construction and
            // references is on for every choice except DoNotImport.
            var retVal = base.GetImportOptionsKit()                
                .SetActiveFilter(Options.ActiveFilter)
                .SetAttributes(Options.Attributes)
                .SetConstructionAndReferences(ImportConstructionAndReferences != ConstructionAndReferences.DoNotImport)
                .SetHiddenObjects(Options.HiddenObjects)
                .SetWireframes(Options.Wireframes)
                .SetUnigraphicsFittedCamera(Options.FittedCamera)
                .SetFeatureTrees(Options.FeatureTrees)
                ;

            // Preferred reference sets go to the kit only while the ReferenceSets switch is on;
            // otherwise this setter is not called.
            if (Options.ReferenceSets)
            {
                // The semicolon-separated string becomes an array, so "MODEL;BODY" gives two
                // names, "MODEL" and "BODY", in that order.
                retVal.SetUnigraphicsPreferredReferenceSets(Options.PreferredReferenceSet.Split(';'), true);
            }

            // Applied last, to the same kit object that is returned.
            SetSearchDirectories(Options.SearchDirectories, retVal, Options.RecursiveDirectorySearch);

            return retVal;
        }

        public override void UpdateOptionModel(OptionModel changedOptionModel)
        {
            base.UpdateOptionModel(changedOptionModel);

            UpdateOptions(Options);
        }

        public override ImportModel Copy()
        {
            return Copy(new NXImportModel());
        }

        public NXImportModel(NXOptions nxOptions) : base("NX", nxOptions, new ImportExportOptionsModel("NX", GetSettings<NXOptions>(nxOptions)))
        {
            DisplayName = "Siemens PLM Software's NX";
            ContentTypes = new List<ZlpContentType>() { ZlpContentType.NX };
            Extensions = ".prt";
            // Anchored right after prt, so "hub.prt" matches and "hub.prt.1" does not.
            ExtensionRegexPattern = @"\.(prt)$";

            this.options = nxOptions;
        }

        public NXImportModel() : this(new NXOptions())
        {
        }
    }
}
