/*
 * Holds the ProEngineerCreo import settings as option objects, and each public property reads or
 * writes the Value of one private option model. InitializeOptions must run first. It creates every
 * option model against the shared ImportExportModel, puts them into the drawings, filter,
 * assemblies and general groups or leaves them ungrouped, and then calls the base. GetOptions then
 * appends these models to the base list, runs the list through SortOptions and caches the result
 * in OptionModels. The constructor passes the "ProEngineerCreo" key to the base and fixes a
 * regular expression pattern for drawing file names.
 */
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Import;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
  public class ProEngineerCreoOptionsModel :
    ExchangeImportWithBRepAndPMIOptionsModel
  {
    /// <summary>
    /// The option model fields stay null until InitializeOptions assigns them. Reading or setting
    /// any property below before that call throws a NullReferenceException.
    /// </summary>
    private BoolOptionModel randomColors;
    private BoolOptionModel lineThickness;
    private BoolOptionModel blackAndWhite;
    private BoolOptionModel importAttributes;
    private BoolOptionModel importHiddenObjects;
    private BoolOptionModel importWireframes;
    private BoolOptionModel checkForMissingParts;
    private FolderPathOptionModel searchDirectories;
    private BoolOptionModel recursiveDirectorySearch;
    private ProEngineerCreoConstructionEntitiesOptionModel constructionEntitiesMode;
    private BoolOptionModel datum;
    private BoolOptionModel dimensionTolerance;
    private BoolOptionModel explodedViews;
    private ProEngineerCreoFamilyTableSourceOptionModel familyTableSource;
    private BoolOptionModel homeView;
    private BoolOptionModel missingBoolean;
    private BoolOptionModel missingFlexibleComponent;
    private ProEngineerCreoSessionColorOptionModel sessionColor;
    private BoolOptionModel skeletons;
    private BoolOptionModel subpartPMI;
    private BoolOptionModel importHiddenEntities;
    /// <summary>
    /// Set once in the constructor and exposed read-only through DrawingExtensionRegexPattern.
    /// Unlike its neighbours this is a plain string, not an option model, so GetOptions never adds
    /// it to the option list.
    /// </summary>
    private readonly string drawingExtensionRegexPattern;
    private BoolOptionModel importConstructionEntities;
    private BoolOptionModel importFeatureTrees;

    /// <summary>
    /// Each property below only forwards to the Value of its option model field. None of them adds
    /// validation, range checks or change handling of its own.
    /// </summary>
    public bool RandomColors
    {
      get => this.randomColors.Value;
      set => this.randomColors.Value = value;
    }

    public bool LineThickness
    {
      get => this.lineThickness.Value;
      set => this.lineThickness.Value = value;
    }

    public bool BlackAndWhite
    {
      get => this.blackAndWhite.Value;
      set => this.blackAndWhite.Value = value;
    }

    public bool ImportAttributes
    {
      get => this.importAttributes.Value;
      set => this.importAttributes.Value = value;
    }

    public bool ImportHiddenObjects
    {
      get => this.importHiddenObjects.Value;
      set => this.importHiddenObjects.Value = value;
    }

    public bool ImportWireframes
    {
      get => this.importWireframes.Value;
      set => this.importWireframes.Value = value;
    }

    public string SearchDirectories
    {
      get => this.searchDirectories.Value;
      set => this.searchDirectories.Value = value;
    }

    public bool RecursiveDirectorySearch
    {
      get => this.recursiveDirectorySearch.Value;
      set => this.recursiveDirectorySearch.Value = value;
    }

    /// <summary>
    /// This property is enum-valued and is backed by a dedicated option model class rather than
    /// BoolOptionModel. FamilyTableSource and SessionColor follow the same pattern.
    /// </summary>
    public ProEngineerCreoConstructionEntitiesMode ConstructionEntitiesMode
    {
      get => this.constructionEntitiesMode.Value;
      set => this.constructionEntitiesMode.Value = value;
    }

    public bool Datum
    {
      get => this.datum.Value;
      set => this.datum.Value = value;
    }

    public bool DimensionTolerance
    {
      get => this.dimensionTolerance.Value;
      set => this.dimensionTolerance.Value = value;
    }

    public bool ExplodedViews
    {
      get => this.explodedViews.Value;
      set => this.explodedViews.Value = value;
    }

    public ProEngineerCreoFamilyTableSource FamilyTableSource
    {
      get => this.familyTableSource.Value;
      set => this.familyTableSource.Value = value;
    }

    public bool HomeView
    {
      get => this.homeView.Value;
      set => this.homeView.Value = value;
    }

    public bool MissingBoolean
    {
      get => this.missingBoolean.Value;
      set => this.missingBoolean.Value = value;
    }

    public bool MissingFlexibleComponent
    {
      get => this.missingFlexibleComponent.Value;
      set => this.missingFlexibleComponent.Value = value;
    }

    public ProEngineerCreoSessionColor SessionColor
    {
      get => this.sessionColor.Value;
      set => this.sessionColor.Value = value;
    }

    public bool Skeletons
    {
      get => this.skeletons.Value;
      set => this.skeletons.Value = value;
    }

    public bool SubpartPMI
    {
      get => this.subpartPMI.Value;
      set => this.subpartPMI.Value = value;
    }

    public string DrawingExtensionRegexPattern => this.drawingExtensionRegexPattern;

    public bool CheckForMissingParts
    {
      get => this.checkForMissingParts.Value;
      set => this.checkForMissingParts.Value = value;
    }

    public bool ImportHiddenEntities
    {
      get => this.importHiddenEntities.Value;
      set => this.importHiddenEntities.Value = value;
    }

    public bool ImportConstructionEntities
    {
      get => this.importConstructionEntities.Value;
      set => this.importConstructionEntities.Value = value;
    }

    public bool ImportFeatureTrees
    {
      get => this.importFeatureTrees.Value;
      set => this.importFeatureTrees.Value = value;
    }

    /// <summary>
    /// Only the first call, while OptionModels is null, builds the list: it starts from
    /// base.GetOptions(), appends every option model field of this class and caches the sorted
    /// result. Every later call returns that cached list unchanged. The fields are read here, so
    /// InitializeOptions must already have run, or null entries are appended.
    /// </summary>
    public override System.Collections.Generic.List<OptionModel> GetOptions()
    {
      if (this.OptionModels == null)
      {
        // The base list is extended in place. The append order below does not follow the field
        // order, and the order that is kept is whatever SortOptions produces.
        System.Collections.Generic.List<OptionModel> options = base.GetOptions();
        options.Add(this.lineThickness);
        options.Add(this.blackAndWhite);
        options.Add(this.importAttributes);
        options.Add(this.checkForMissingParts);
        options.Add(this.importHiddenObjects);
        options.Add(this.importWireframes);
        options.Add(this.searchDirectories);
        options.Add(this.recursiveDirectorySearch);
        options.Add(this.constructionEntitiesMode);
        options.Add(this.datum);
        options.Add(this.dimensionTolerance);
        options.Add(this.explodedViews);
        options.Add(this.familyTableSource);
        options.Add(this.homeView);
        options.Add(this.missingBoolean);
        options.Add(this.missingFlexibleComponent);
        options.Add(this.sessionColor);
        options.Add(this.skeletons);
        options.Add(this.subpartPMI);
        options.Add(this.randomColors);
        options.Add(this.importHiddenEntities);
        options.Add(this.importConstructionEntities);
        options.Add(this.importFeatureTrees);
        // The cached result is what makes later calls skip the whole block. If the fields were
        // ever replaced after this point, the cached list would still hold the earlier option
        // objects.
        this.OptionModels = SpinFire.Graphics.Models.ImportExportOptionsModel.SortOptions(options);
      }
      return this.OptionModels;
    }

    /// <summary>
    /// Builds every option model, then calls base.InitializeOptions last. Once
    /// AreOptionsInitialized is true, the early return stops a repeat call from replacing option
    /// objects that the properties and any cached OptionModels list already refer to.
    /// </summary>
    public override void InitializeOptions()
    {
      if (this.AreOptionsInitialized)
        return;
      // Line thickness, black and white, hidden entities and construction entities share
      // DrawingsGroupName with a null subgroup. Their names come from named constants, not string
      // literals.
      this.lineThickness = new BoolOptionModel(this.ImportExportModel, 
                                    LineThicknessOptionName, 
                                    true, 
                                    null, 
                                    0, 
                                    0, 
                                    DrawingsGroupName, 
                                    null);
      this.blackAndWhite = new BoolOptionModel(this.ImportExportModel, 
                                    BlackAndWhiteOptionName,
                                    true, 
                                    null, 
                                    0, 
                                    0, 
                                    DrawingsGroupName,
                                    null);
      this.importHiddenEntities = new BoolOptionModel(this.ImportExportModel, 
                                    HiddenEntitiesOptionName,
                                    true, 
                                    null, 
                                    0, 
                                    0, 
                                    DrawingsGroupName,
                                    null);
      this.importConstructionEntities = new BoolOptionModel(this.ImportExportModel, 
                                    ConstructionEntitiesOptionName,
                                    true, 
                                    null, 
                                    0, 
                                    0, 
                                    DrawingsGroupName,
                                    null);
      // Attributes, HiddenObjects and Wireframes are named with string literals and placed in
      // FilterGroupName.
      this.importAttributes = new BoolOptionModel(this.ImportExportModel, 
                                    "Attributes", 
                                    true, 
                                    null,
                                    0,
                                    0, 
                                    FilterGroupName,
                                    null);
      this.checkForMissingParts = new BoolOptionModel(this.ImportExportModel, 
                                    CheckForMissingPartsOptionName,
                                    true, 
                                    null, 
                                    0, 
                                    0, 
                                    AssembliesGroupName,
                                    null);
      // Feature trees and random colors are the only options in this class that pass
      // GeneralGroupName together with MiscGroupName as the last argument instead of null.
      this.importFeatureTrees = new BoolOptionModel(this.ImportExportModel, 
                                    FeatureTreesOptionName,
                                    true, 
                                    null, 
                                    0, 
                                    0, 
                                    GeneralGroupName, 
                                    MiscGroupName);
      this.importHiddenObjects = new BoolOptionModel(this.ImportExportModel, 
                                    "HiddenObjects", 
                                    true, 
                                    null, 
                                    0, 
                                    0, 
                                    FilterGroupName,
                                    null);
      this.importWireframes = new BoolOptionModel(this.ImportExportModel, 
                                    "Wireframes",
                                    true, 
                                    null, 
                                    0, 
                                    0, 
                                    FilterGroupName,
                                    null);
      // This option, checkForMissingParts and recursiveDirectorySearch together make up
      // AssembliesGroupName. FolderPathOptionModel takes a different argument list, with the group
      // name fourth. The recursive option below differs from the other booleans only in its sixth
      // argument, 2 instead of 0.
      this.searchDirectories = new FolderPathOptionModel(this.ImportExportModel, 
                                    SearchDirectoriesOptionName, 
                                    true, 
                                    AssembliesGroupName, 
                                    1, 
                                    true,
                                    false);
      this.recursiveDirectorySearch = new BoolOptionModel(this.ImportExportModel, 
                                    RecursiveDirectorySearchOptionName,
                                    true, 
                                    null, 
                                    0, 
                                    2, 
                                    AssembliesGroupName,
                                    null);
      // The explicit cast requires ImportExportModel to be a
      // SpinFire.Graphics.Models.Import.ProEngineerCreoImportModel here, otherwise an
      // InvalidCastException is thrown. familyTableSource and sessionColor make the same cast. The
      // null group argument leaves these enum options outside the named groups.
      this.constructionEntitiesMode = new ProEngineerCreoConstructionEntitiesOptionModel((SpinFire.Graphics.Models.Import.ProEngineerCreoImportModel) this.ImportExportModel, null);
      // Datum, DimensionTolerance, ExplodedViews, HomeView, MissingBoolean,
      // MissingFlexibleComponent, Skeletons and SubpartPMI are booleans created with both group
      // arguments null.
      this.datum = new BoolOptionModel(this.ImportExportModel, 
                                    "Datum", 
                                    true, 
                                    null, 
                                    0, 
                                    0, 
                                    null,
                                    null);
      this.dimensionTolerance = new BoolOptionModel(this.ImportExportModel, 
                                    "DimensionTolerance",
                                    true, 
                                    null,
                                    0,
                                    0,
                                    null,
                                    null);
      this.explodedViews = new BoolOptionModel(this.ImportExportModel, 
                                    "ExplodedViews",
                                    true, 
                                    null,
                                    0,
                                    0,
                                    null,
                                    null);
      this.familyTableSource = new ProEngineerCreoFamilyTableSourceOptionModel((SpinFire.Graphics.Models.Import.ProEngineerCreoImportModel) this.ImportExportModel, null);
      this.homeView = new BoolOptionModel(this.ImportExportModel, 
                                    "HomeView", 
                                    true, 
                                    null, 
                                    0,
                                    0, 
                                    null, 
                                    null);
      this.missingBoolean = new BoolOptionModel(this.ImportExportModel,
                                    "MissingBoolean",
                                    true, 
                                    null, 
                                    0,
                                    0,
                                    null,
                                    null);
      this.missingFlexibleComponent = new BoolOptionModel(this.ImportExportModel, 
                                    "MissingFlexibleComponent",
                                    true, 
                                    null,
                                    0,
                                    0,
                                    null,
                                    null);
      this.sessionColor = new ProEngineerCreoSessionColorOptionModel((SpinFire.Graphics.Models.Import.ProEngineerCreoImportModel) this.ImportExportModel, null);
      this.skeletons = new BoolOptionModel(this.ImportExportModel,
                                    "Skeletons", 
                                    true, 
                                    null, 
                                    0, 
                                    0, 
                                    null,
                                    null);
      this.subpartPMI = new BoolOptionModel(this.ImportExportModel, 
                                    "SubpartPMI", 
                                    true, 
                                    null, 
                                    0, 
                                    0, 
                                    null,
                                    null);
      this.randomColors = new BoolOptionModel(this.ImportExportModel, 
                                    RandomColorsOptionName,
                                    true, 
                                    null, 
                                    0, 
                                    0, 
                                    GeneralGroupName, 
                                    MiscGroupName);
      // The base call comes after every field here is assigned, so whatever the base does during
      // initialization runs with this class's options already created.
      base.InitializeOptions();
    }

    public ProEngineerCreoOptionsModel(Models.Import.ProEngineerCreoImportModel proEngineerCreoImportModel, 
                                       SpinFire.Common.Interfaces.ISettingsWrapper settings)
      : base(proEngineerCreoImportModel, "ProEngineerCreo", settings)
    {
      // As a .NET regular expression, this pattern matches text ending in .drw, optionally
      // followed by a dot and digits. "frame.drw" and "frame.drw.7" match, and so does
      // "frame.drw7" because the dot is optional. "frame.drw.x" does not match, because nothing
      // but digits may follow before the end.
      this.drawingExtensionRegexPattern = "\\.drw\\.?\\d*$";
    }
  }
}
