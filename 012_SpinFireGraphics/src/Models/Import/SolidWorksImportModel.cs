namespace SpinFire.Graphics.Models.Import
{
    #region Using Statements

    using static HPS.Exchange;
    using Interfaces;
    using Options;
    using SpinFire.Common.Interfaces;
    using System.Collections.Generic;
    using SpinFire.IO;
    using SpinFire.IO.Options.Import;

    #endregion
    /// <summary> This model holds all of the information that is needed to perform an import of a 
    /// SolidWorks (SWDM) file. </summary>
    public class SolidWorksImportModel : ExchangeImportWithBRepAndPMIModel, ISelectConfiguration, ICheckForMissingParts,
        IDrawingOptions, IHasDrawingExtension, IImportConstructionEntities, IImportFeatureTrees, IImportHiddenEntities,
        IImportHiddenObjects, IImportShadedViews, ILoadOnlyAssemblyTree
    {
        private readonly SolidWorksOptions _solidWorksOptions;
        private readonly string _drawingExtensionRegexPattern;

        /// <summary>The options for this import. Shared between import model and options model.</summary>
        public SolidWorksOptions Options => _solidWorksOptions;

        /// <summary> Gets or sets whether to make line thickness.</summary>
        /// <value> The line thickness flag.</value>
        public bool LineThickness
        {
            get => Options.LineThickness;
            set => Options.LineThickness = value;
        }

        /// <summary> Gets or sets the black and white flag.</summary>
        /// <value> The black and white flag.</value>
        public bool BlackAndWhite
        {
            get => Options.BlackAndWhite;
            set => Options.BlackAndWhite = value;
        }
        
        /// <summary> Gets or sets whether to import shaded views.</summary>
        /// <value> The import shaded views flag.</value>
        public bool ImportShadedViews
        {
            get => Options.ShadedViews;
            set => Options.ShadedViews = value;
        }

        /// <summary> Gets or sets whether to import hidden objects.</summary>
        /// <value> The import hidden objected flag.</value>
        public bool ImportHiddenObjects
        {
            get => Options.HiddenObjects;
            set => Options.HiddenObjects = value;
        }

        /// <summary> Gets the drawing extensions drawings regex pattern.</summary>
        /// <value> The regex pattern of the drawing extensions.</value>
        public string DrawingExtensionRegexPattern => _drawingExtensionRegexPattern;

        /// <summary> Gets or sets the file configuration.</summary>
        /// <value> The file configuration.</value>
        public ConfigurationTypes Configuration
        {
            get => Options.Configuration;
            set => Options.Configuration = value;
        }


        /// <summary>
        /// Reads and writes the shared options, so a change here is seen by the option model too.
        /// </summary>
        public bool CheckForMissingParts
        {
            get => Options.CheckForMissingParts;
            set => Options.CheckForMissingParts = value;
        }

        public bool ImportHiddenEntities
        {
            get => Options.HiddenEntities;
            set => Options.HiddenEntities = value;
        }

        /// <summary>Whether to import construction entities from the solid works file model.</summary>
        /// <value>the import construction entities setting.</value>
        public bool ImportConstructionEntities 
        {
            get => Options.ConstructionEntities;
            set => Options.ConstructionEntities = value;
        }

        /// <summary>Whether to import the features tree from the SW file.</summary>
        /// <value>the import feature trees setting.</value>
        public bool ImportFeatureTrees
        {
            get => Options.FeatureTrees;
            set => Options.FeatureTrees = value;
        }

        /// <inheritdoc />
        public string AssemblyExtensions => ".sldasm";

        /// <summary>Creates and returns the HPS Import Options Kit based on the settings in
        /// this file model for import.</summary>
        /// <returns>the solidworks import kit.</returns>
        public override ImportOptionsKit GetImportOptionsKit()
        {
            // Hidden objects come from the model property while attributes and feature trees come
            // straight from the options; both read the same shared options object.
            ImportOptionsKit importOptionsKit = base.GetImportOptionsKit()
                .SetAttributes(_solidWorksOptions.Attributes)
                .SetHiddenObjects(ImportHiddenObjects)
                .SetFeatureTrees(_solidWorksOptions.FeatureTrees);

            // Search directories are applied to the kit after the chained setters, and only this
            // method's kit receives them, so referenced parts in other folders are only found
            // through these settings.
            SetSearchDirectories(_solidWorksOptions.SearchDirectories, importOptionsKit,
                _solidWorksOptions.RecursiveDirectorySearch);

            return importOptionsKit;
        }

        public override void UpdateOptionModel(OptionModel changedOptionModel)
        {
            base.UpdateOptionModel(changedOptionModel);
            // The base updates the option model first, then the shared options object is refreshed
            // from it, so the properties above reflect the change.
            UpdateOptions(Options);
        }

        /// <summary>Makes a copy of these settings.</summary>
        /// <returns>the copy.</returns>
        public override ImportModel Copy()
        {
            // The copy starts from a fresh default options object; the base Copy is relied on to
            // carry the settings over.
            return Copy(new SolidWorksImportModel());
        }

        /// <summary> Initializes a new instance of the <see cref="SolidWorksImportModel" /> class.</summary>
        /// <param name="solidWorksOptions">The SolidWorks options.</param>
        public SolidWorksImportModel(SolidWorksOptions solidWorksOptions)
            : base("SolidWorks", solidWorksOptions, 
                new ImportExportOptionsModel("SolidWorks", GetSettings(solidWorksOptions)))
        {
            DisplayName = SolidWorksName;
            ContentTypes = new List<ZetaLongPaths.ZlpContentType> {ZetaLongPaths.ZlpContentType.SolidWorks};
            Extensions = ".sldasm, .sldprt, .slddrw";
            // Matches only the end of the name, so a path like "part.sldprt.bak" is not treated as
            // a SolidWorks file.
            ExtensionRegexPattern = @"\.(sldasm|sldprt|slddrw)$";
            // Drawing files are a subset of the import pattern; a .slddrw file matches both
            // patterns.
            _drawingExtensionRegexPattern = @"\.slddrw$";
            // The options object is stored, not copied, so setting a property here also changes
            // the instance handed to the base and to the option model.
            _solidWorksOptions = solidWorksOptions;
        }

        /// <summary>Initializes a new instance of the <see cref="SolidWorksImportModel" /> class.</summary>
        public SolidWorksImportModel()
            : this(new SolidWorksOptions())
        {

        }
    }
}
