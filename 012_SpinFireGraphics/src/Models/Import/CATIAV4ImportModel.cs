/*
 * Describes the CATIA V4 import format on top of the Exchange import model with B-rep and PMI
 * support. Most interface properties read and write the CATIAV4Options object directly, so that
 * object is the single store for their values. When the Exchange options kit is built, the base
 * kit is extended with CATIA V4 values read from the options, and search directories are added
 * last. After a changed option model is handled by the base class, the format options are
 * refreshed.
 */
using SpinFire.Common.Models;
using SpinFire.Enums;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Import;
using System;
using System.Collections.Generic;

namespace SpinFire.Graphics.Models.Import
{
    public class CATIAV4ImportModel : ExchangeImportWithBRepAndPMIModel, 
        IDrawingOptions, 
        IImportConstructionEntities, 
        IImportDocumentTypes, 
        IImportHiddenEntities,
        IImportHiddenObjects,
        IImportWireframes,
        ILoadOnlyAssemblyTree,
        ISelectConfiguration
    {
        private readonly CATIAV4Options _catiaV4Options;
        public CATIAV4Options Options => _catiaV4Options;

        public virtual bool BlackAndWhite { get => Options.BlackAndWhite; set => Options.BlackAndWhite = value; }

        public virtual bool LineThickness { get => Options.LineThickness; set => Options.LineThickness = value; }

        public virtual bool ImportConstructionEntities { get => Options.ConstructionEntities; set => Options.ConstructionEntities = value; }

        /// <summary>
        /// Converts between the option's enum and the DocumentTypes enum by name through Enum.Parse
        /// in both directions, so the member names must match or Enum.Parse throws an
        /// ArgumentException.
        /// </summary>
        public virtual SpinFire.IO.Options.Import.DocumentTypes DocumentTypes { get => (SpinFire.IO.Options.Import.DocumentTypes)Enum.Parse(typeof(SpinFire.IO.Options.Import.DocumentTypes), Options.DocumentTypes.ToString()); set => Options.DocumentTypes = (SpinFire.IO.Options.Import.DocumentTypes)Enum.Parse(typeof(SpinFire.IO.Options.Import.DocumentTypes), value.ToString()); }

        public virtual bool ImportHiddenEntities { get => Options.HiddenEntities; set => Options.HiddenEntities = value; }

        public virtual bool ImportHiddenObjects { get => Options.HiddenObjects; set => Options.HiddenObjects = value; }

        public virtual bool ImportWireframes { get => Options.Wireframes; set => Options.Wireframes = value; }

        /// <summary>
        /// A fixed list that holds the same four extensions as Extensions, in a different order.
        /// </summary>
        public string AssemblyExtensions => ".model, .dlv, .exp, .session";

        public ConfigurationTypes Configuration { get => Options.Configuration; set => Options.Configuration = value; }
        
        public override ConstructionAndReferences ImportConstructionAndReferences { get => Options.ConstructionAndReferences; set => Options.ConstructionAndReferences = value; }

        public override HPS.Exchange.ImportOptionsKit GetImportOptionsKit()
        {
            // Every value is read from Options at call time, so the kit reflects the options as
            // they are when it is built. HiddenObjects and Wireframes come from the same storage
            // that ImportHiddenObjects and ImportWireframes write to.
            var importOptions = base.GetImportOptionsKit()
                .SetActiveFilter(Options.ActiveFilter)
                .SetAttributes(Options.Attributes)
                .SetConstructionAndReferences(ImportConstructionAndReferences != 0)
                .SetCatiaV4LogicalNameForRootDirectory(Options.LogicalNameForRootDirectory)
                .SetCatiaV4LogicalNameSearching(Options.LogicalNameSearching)
                .SetHiddenObjects(Options.HiddenObjects)
                .SetWireframes(Options.Wireframes);

            // Adds the configured directories to the same kit object that is returned, passing the
            // recursive-search flag along. It runs after the chain because it modifies that kit in
            // place.
            SetSearchDirectories(Options.SearchDirectories, importOptions, Options.RecursiveDirectorySearch);

            return importOptions;
        }

        public override void UpdateOptionModel(OptionModel changedOptionModel)
        {
            base.UpdateOptionModel(changedOptionModel);
            UpdateOptions(_catiaV4Options);
        }

        public override ImportModel Copy() => Copy(new CATIAV4ImportModel());
        
        public CATIAV4ImportModel(CATIAV4Options catiaV4Options) : 
            base("CATIAV4", catiaV4Options, new ImportExportOptionsModel("CATIAV4", GetSettings(catiaV4Options)))
        {
            DisplayName = "CATIA V4";
            // Restricted replaces the Unsafe default that the ImportModel constructor sets,
            // because this assignment runs after the base constructors.
            ThreadSafety = new List<ThreadSafetyMode>() { ThreadSafetyMode.Restricted };
            Extensions = ".model, .session, .dlv, .exp";
            ExtensionRegexPattern = "\\.(model|session|dlv|exp)$";
            _catiaV4Options = catiaV4Options;
        }

        /// <summary>
        /// Copy uses this form, and the fresh CATIAV4Options is then overwritten with the source
        /// model's values.
        /// </summary>
        public CATIAV4ImportModel() : 
            this(new CATIAV4Options())
        {

        }
    }
}
