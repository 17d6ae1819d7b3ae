/*
 * Describes how Pro/Engineer and Creo files are imported through the HPS Exchange reader. That
 * covers assemblies, parts, neutral files and drawings, including names that carry a numeric
 * version suffix. The flag properties are views over one shared ProEngineerCreoOptions object.
 * GetImportOptionsKit copies many of those options onto the base kit and then adds search
 * directories. A separate drawing pattern, set in the constructor, lets callers of the drawing
 * interface pick out drawing files among the accepted extensions.
 */
using System.Collections.Generic;
using SpinFire.Graphics.Interfaces;
using SpinFire.IO.Options.Import;
using HPS;
using static SpinFire.IO.Options.Import.ProEngineerCreoOptions;
using SpinFire.Graphics.Models.Options;
using ZetaLongPaths;

namespace SpinFire.Graphics.Models.Import
{
    public class ProEngineerCreoImportModel : ExchangeImportWithBRepAndPMIModel, ICheckForMissingParts, IHasDrawingExtension, ILoadOnlyAssemblyTree, IDrawingOptions,
        IRandomColors, IImportFeatureTrees, IImportHiddenObjects, IImportWireframes, IImportHiddenEntities, IImportConstructionEntities

    {
        /// <summary>
        /// Set once in the constructor; every flag property and the kit builder read this same
        /// object.
        /// </summary>
        private readonly ProEngineerCreoOptions options;
        /// <summary>
        /// Assigned only in the constructor and exposed through DrawingExtensionRegexPattern.
        /// </summary>
        private readonly string drawingExtensionsRegexPattern;
        public ProEngineerCreoOptions Options => options;

        /// <summary>
        /// Lists the assembly extension with and without a trailing dot, matching the versioned
        /// naming that the import pattern accepts.
        /// </summary>
        public string AssemblyExtensions => ".asm, .asm.";

        /// <summary>
        /// Virtual, so a subclass can supply another drawing pattern.
        /// </summary>
        public virtual string DrawingExtensionRegexPattern => drawingExtensionsRegexPattern;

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

        public bool RandomColors
        {
            get => Options.RandomColors;
            set => Options.RandomColors = value;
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

        public bool ImportFeatureTrees
        {
            get => Options.FeatureTrees;
            set => Options.FeatureTrees = value;
        }

        public override HPS.Exchange.ImportOptionsKit GetImportOptionsKit()
        {
            // Adds attributes, hidden objects, wireframes, feature trees and the format's own
            // settings to the base kit. Those settings are construction entities, datums,
            // dimension tolerance, exploded views, family table source, home view, missing
            // booleans and flexible components, session color, skeletons and subpart PMI.
            var retVal = base.GetImportOptionsKit()
                .SetAttributes(Options.Attributes)
                .SetHiddenObjects(Options.HiddenObjects)
                .SetWireframes(Options.Wireframes)
                .SetProEConstructionEntities(Options.ConstructionEntitiesMode)
                .SetProEDatum(Options.Datum)
                .SetProEDimensionTolerance(Options.DimensionTolerance)
                .SetProEExplodedViews(Options.ExplodedViews)
                .SetProEFamilyTableSource(Options.FamilyTableSource)
                .SetProEHomeView(Options.HomeView)
                .SetProEMissingBoolean(Options.MissingBoolean)
                .SetProEMissingFlexibleComponent(Options.MissingFlexibleComponent)
                .SetProESessionColor(Options.SessionColor)
                .SetProESkeletons(Options.Skeletons)
                .SetProESubpartPMI(Options.SubpartPMI)
                .SetFeatureTrees(Options.FeatureTrees)
                ;

            // Search directories go onto the same kit object after all the setters have run.
            SetSearchDirectories(Options.SearchDirectories, retVal, Options.RecursiveDirectorySearch);

            return retVal;
        }

        public override void UpdateOptionModel(OptionModel changedOptionModel)
        {
            base.UpdateOptionModel(changedOptionModel);

            // Runs after the base update, so this format's options are refreshed last.
            UpdateOptions(Options);
        }
        public override ImportModel Copy()
        {
            // The base Copy gets a fresh default instance to work with, not this one.
            return Copy(new ProEngineerCreoImportModel());
        }

        public ProEngineerCreoImportModel(ProEngineerCreoOptions proEngineerCreoOptions) : base("ProEngineerCreo", proEngineerCreoOptions, new ImportExportOptionsModel("ProEngineerCreo", GetSettings<ProEngineerCreoOptions>(proEngineerCreoOptions)))
        {
            DisplayName = "Pro/Engineer & Creo Parametric";
            ContentTypes = new List<ZlpContentType>() { ZlpContentType.ProE_Creo };
            Extensions = ".asm, .asm., .neu, .neu., .prt, .prt., .xas, .xpr, .drw, .drw.";
            // The optional dot and digits after the extension accept versioned names: "gear.prt",
            // "gear.prt." and "gear.prt.7" all match.
            ExtensionRegexPattern = @"\.(asm|neu|prt|xas|xpr|drw)\.?\d*$";
            // Matches only drawings, versioned or not: "sheet.drw" and "sheet.drw.2" match, and
            // "gear.prt.2" does not.
            drawingExtensionsRegexPattern = @"\.drw\.?\d*$";

            this.options = proEngineerCreoOptions;
        }

        public ProEngineerCreoImportModel() : this(new ProEngineerCreoOptions())
        {
        }
    }
}
