/*
 * Describes how Solid Edge files are imported through the HPS Exchange reader: assemblies, parts,
 * sheet metal, welds and drafts. Each flag property is a view over the shared SolidEdgeOptions
 * object. GetImportOptionsKit copies attributes, construction and references, hidden objects and
 * wireframes onto the base kit and adds search directories. A separate pattern picks out drafts as
 * drawings among the accepted extensions.
 */
using System.Collections.Generic;
using SpinFire.Graphics.Interfaces;
using SpinFire.IO.Options.Import;
using HPS;
using static SpinFire.IO.Options.Import.SolidEdgeOptions;
using SpinFire.Graphics.Models.Options;
using ZetaLongPaths;

namespace SpinFire.Graphics.Models.Import
{
    public class SolidEdgeImportModel : ExchangeImportWithBRepModel, IHasDrawingExtension, IDrawingOptions, IImportHiddenObjects, IImportWireframes, IImportHiddenEntities, IImportConstructionEntities
    {
        private readonly SolidEdgeOptions options;
        /// <summary>
        /// Assigned only in the constructor and returned by DrawingExtensionRegexPattern.
        /// </summary>
        private readonly string drawingExtensionsRegexPattern;
        public SolidEdgeOptions Options => options;

        public bool LineThickness
        {
            get => Options.LineThickness;
            set => Options.LineThickness = value;
        }

        public bool BlackAndWhite
        {
            get => Options.BlackAndWhite;
            set => Options.BlackAndWhite = value;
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

        public bool ImportHiddenEntities
        {
            get => Options.HiddenEntities;
            set => Options.HiddenEntities = value;
        }

        public bool ImportConstructionEntities
        {
            get => Options.ConstructionEntities;
            set => Options.ConstructionEntities = value;
        }

        public string DrawingExtensionRegexPattern => drawingExtensionsRegexPattern;

        /// <summary>
        /// Overridden so this choice lives in SolidEdgeOptions, where the kit builder reads it.
        /// </summary>
        public override ConstructionAndReferences ImportConstructionAndReferences
        {
            get => Options.ConstructionAndReferences;
            set => Options.ConstructionAndReferences = value;
        }

        public override HPS.Exchange.ImportOptionsKit GetImportOptionsKit()
        {
            // Hidden objects and wireframes are read through the interface properties, which
            // return the same option values. Construction and references is on for every choice
            // except DoNotImport.
            var retVal = base.GetImportOptionsKit()
                .SetAttributes(Options.Attributes)
                .SetConstructionAndReferences(ImportConstructionAndReferences != ConstructionAndReferences.DoNotImport)
                .SetHiddenObjects(ImportHiddenObjects)
                .SetWireframes(ImportWireframes)
                ;

            // Applied after the setters, to the same kit object that is returned.
            SetSearchDirectories(Options.SearchDirectories, retVal, Options.RecursiveDirectorySearch);

            return retVal;
        }

        public override void UpdateOptionModel(OptionModel changedOptionModel)
        {
            base.UpdateOptionModel(changedOptionModel);

            // The base update comes first, and only then are these options refreshed.
            UpdateOptions(Options);
        }
        public override ImportModel Copy()
        {
            return Copy(new SolidEdgeImportModel());
        }

        public SolidEdgeImportModel(SolidEdgeOptions solidEdgeOptions) : base("SolidEdge", solidEdgeOptions, new ImportExportOptionsModel("SolidEdge", GetSettings<SolidEdgeOptions>(solidEdgeOptions)))
        {
            DisplayName = "Solid Edge";
            ContentTypes = new List<ZlpContentType>() { ZlpContentType.SolidEdge };
            Extensions = ".asm, .par, .pwd, .psm, .dft";
            // Unlike the versioned patterns, this one ends right at the extension, so "frame.asm"
            // matches and "frame.asm.2" does not.
            ExtensionRegexPattern = @"\.(asm|par|pwd|psm|dft)$";
            // Marks only drafts as drawings: "layout.dft" matches, and "frame.par" does not.
            drawingExtensionsRegexPattern = @"\.dft$";

            this.options = solidEdgeOptions;
        }

        public SolidEdgeImportModel() : this(new SolidEdgeOptions())
        {
        }
    }
}
