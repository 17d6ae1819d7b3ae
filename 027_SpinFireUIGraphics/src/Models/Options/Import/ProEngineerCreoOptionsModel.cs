using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Import;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
  /// <summary>
  /// Option set for this format's import, adding drawing, filter, assembly, search-folder and
  /// format-specific settings to those of the B-Rep and PMI base.
  /// </summary>
  public class ProEngineerCreoOptionsModel :
    ExchangeImportWithBRepAndPMIOptionsModel
  {
    /// <summary>
    /// Each field below is created in InitializeOptions; the matching property throws if read
    /// before that runs.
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
    /// Set once in the constructor and not persisted, unlike the option models around it.
    /// </summary>
    private readonly string drawingExtensionRegexPattern;
    private BoolOptionModel importConstructionEntities;
    private BoolOptionModel importFeatureTrees;

    /// <summary>
    /// Each property reads or writes the option model's Value, so changes go through that model
    /// rather than through a local copy.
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

    /// <summary>
    /// Matches names ending in ".drw", optionally followed by a dot and digits, so "part.drw",
    /// "part.drw.3" and "part.drw3" all count as drawings.
    /// </summary>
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
    /// Builds the combined list once and caches it in OptionModels; later calls return the same
    /// list, so options added after the first call never appear.
    /// </summary>
    public override System.Collections.Generic.List<OptionModel> GetOptions()
    {
      // Must run after InitializeOptions, otherwise null fields would be added to the list.
      if (this.OptionModels == null)
      {
        // Starts from the base class options so the shared settings stay in the same list as the
        // ones added here.
        System.Collections.Generic.List<OptionModel> options = base.GetOptions();
        options.Add((OptionModel) this.lineThickness);
        options.Add((OptionModel) this.blackAndWhite);
        options.Add((OptionModel) this.importAttributes);
        options.Add((OptionModel) this.checkForMissingParts);
        options.Add((OptionModel) this.importHiddenObjects);
        options.Add((OptionModel) this.importWireframes);
        options.Add((OptionModel) this.searchDirectories);
        options.Add((OptionModel) this.recursiveDirectorySearch);
        options.Add((OptionModel) this.constructionEntitiesMode);
        options.Add((OptionModel) this.datum);
        options.Add((OptionModel) this.dimensionTolerance);
        options.Add((OptionModel) this.explodedViews);
        options.Add((OptionModel) this.familyTableSource);
        options.Add((OptionModel) this.homeView);
        options.Add((OptionModel) this.missingBoolean);
        options.Add((OptionModel) this.missingFlexibleComponent);
        options.Add((OptionModel) this.sessionColor);
        options.Add((OptionModel) this.skeletons);
        options.Add((OptionModel) this.subpartPMI);
        options.Add((OptionModel) this.randomColors);
        options.Add((OptionModel) this.importHiddenEntities);
        options.Add((OptionModel) this.importConstructionEntities);
        options.Add((OptionModel) this.importFeatureTrees);
        // Display order comes from SortOptions, not from the order of the Add calls above.
        this.OptionModels = SpinFire.Graphics.Models.ImportExportOptionsModel.SortOptions(options);
      }
      return this.OptionModels;
    }

    /// <summary>
    /// Creates every option model once; the AreOptionsInitialized guard makes repeated calls do
    /// nothing.
    /// </summary>
    public override void InitializeOptions()
    {
      if (this.AreOptionsInitialized)
        return;
      // The four drawing options share DrawingsGroupName so they are grouped together.
      this.lineThickness = new BoolOptionModel((SpinFire.Graphics.Interfaces.IImportExportModel) this.ImportExportModel, 
                                    LineThicknessOptionName, 
                                    true, 
                                    (object) null, 
                                    0, 
                                    0, 
                                    DrawingsGroupName, 
                                    (string) null);
      this.blackAndWhite = new BoolOptionModel((SpinFire.Graphics.Interfaces.IImportExportModel) this.ImportExportModel, 
                                    BlackAndWhiteOptionName,
                                    true, 
                                    (object) null, 
                                    0, 
                                    0, 
                                    DrawingsGroupName,
                                    (string) null);
      this.importHiddenEntities = new BoolOptionModel((SpinFire.Graphics.Interfaces.IImportExportModel) this.ImportExportModel, 
                                    HiddenEntitiesOptionName,
                                    true, 
                                    (object) null, 
                                    0, 
                                    0, 
                                    DrawingsGroupName,
                                    (string) null);
      this.importConstructionEntities = new BoolOptionModel((SpinFire.Graphics.Interfaces.IImportExportModel) this.ImportExportModel, 
                                    ConstructionEntitiesOptionName,
                                    true, 
                                    (object) null, 
                                    0, 
                                    0, 
                                    DrawingsGroupName,
                                    (string) null);
      // Options named with a literal string use the same setting key in every format that uses
      // that string.
      this.importAttributes = new BoolOptionModel((SpinFire.Graphics.Interfaces.IImportExportModel) this.ImportExportModel, 
                                    "Attributes", 
                                    true, 
                                    (object) null,
                                    0,
                                    0, 
                                    FilterGroupName,
                                    (string)null);
      this.checkForMissingParts = new BoolOptionModel((SpinFire.Graphics.Interfaces.IImportExportModel) this.ImportExportModel, 
                                    CheckForMissingPartsOptionName,
                                    true, 
                                    (object) null, 
                                    0, 
                                    0, 
                                    AssembliesGroupName,
                                    (string) null);
      // Unlike most options here, this one takes both a group and a subgroup, placing it under
      // General and Misc.
      this.importFeatureTrees = new BoolOptionModel((SpinFire.Graphics.Interfaces.IImportExportModel) this.ImportExportModel, 
                                    FeatureTreesOptionName,
                                    true, 
                                    (object) null, 
                                    0, 
                                    0, 
                                    GeneralGroupName, 
                                    MiscGroupName);
      this.importHiddenObjects = new BoolOptionModel((SpinFire.Graphics.Interfaces.IImportExportModel) this.ImportExportModel, 
                                    "HiddenObjects", 
                                    true, 
                                    (object) null, 
                                    0, 
                                    0, 
                                    FilterGroupName,
                                    (string) null);
      this.importWireframes = new BoolOptionModel((SpinFire.Graphics.Interfaces.IImportExportModel) this.ImportExportModel, 
                                    "Wireframes",
                                    true, 
                                    (object) null, 
                                    0, 
                                    0, 
                                    FilterGroupName,
                                    (string)null);
      // The 1 here and the 2 in recursiveDirectorySearch probably order these two within the
      // Assemblies group; the search folders come first.
      this.searchDirectories = new FolderPathOptionModel((SpinFire.Graphics.Interfaces.IImportExportModel) this.ImportExportModel, 
                                    SearchDirectoriesOptionName, 
                                    true, 
                                    AssembliesGroupName, 
                                    1, 
                                    true,
                                    false);
      this.recursiveDirectorySearch = new BoolOptionModel((SpinFire.Graphics.Interfaces.IImportExportModel) this.ImportExportModel, 
                                    RecursiveDirectorySearchOptionName,
                                    true, 
                                    (object) null, 
                                    0, 
                                    2, 
                                    AssembliesGroupName,
                                    (string)null);
      // The three format-specific enum options need the concrete import model type, so the cast
      // fails if ImportExportModel is any other model.
      this.constructionEntitiesMode = new ProEngineerCreoConstructionEntitiesOptionModel((SpinFire.Graphics.Models.Import.ProEngineerCreoImportModel) this.ImportExportModel, null);
      // Options with no group name are not placed in any named group.
      this.datum = new BoolOptionModel((SpinFire.Graphics.Interfaces.IImportExportModel) this.ImportExportModel, 
                                    "Datum", 
                                    true, 
                                    (object) null, 
                                    0, 
                                    0, 
                                    (string) null,
                                    (string) null);
      this.dimensionTolerance = new BoolOptionModel((SpinFire.Graphics.Interfaces.IImportExportModel) this.ImportExportModel, 
                                    "DimensionTolerance",
                                    true, 
                                    (object) null,
                                    0,
                                    0,
                                    (string) null,
                                    (string) null);
      this.explodedViews = new BoolOptionModel((SpinFire.Graphics.Interfaces.IImportExportModel) this.ImportExportModel, 
                                    "ExplodedViews",
                                    true, 
                                    (object) null,
                                    0,
                                    0,
                                    (string) null,
                                    (string) null);
      this.familyTableSource = new ProEngineerCreoFamilyTableSourceOptionModel((SpinFire.Graphics.Models.Import.ProEngineerCreoImportModel) this.ImportExportModel, null);
      this.homeView = new BoolOptionModel((SpinFire.Graphics.Interfaces.IImportExportModel) this.ImportExportModel, 
                                    "HomeView", 
                                    true, 
                                    (object) null, 
                                    0,
                                    0, 
                                    (string)null, 
                                    (string)null);
      this.missingBoolean = new BoolOptionModel((SpinFire.Graphics.Interfaces.IImportExportModel) this.ImportExportModel,
                                    "MissingBoolean",
                                    true, 
                                    (object) null, 
                                    0,
                                    0,
                                    (string) null,
                                    (string) null);
      this.missingFlexibleComponent = new BoolOptionModel((SpinFire.Graphics.Interfaces.IImportExportModel) this.ImportExportModel, 
                                    "MissingFlexibleComponent",
                                    true, 
                                    (object) null,
                                    0,
                                    0,
                                    (string) null,
                                    (string) null);
      this.sessionColor = new ProEngineerCreoSessionColorOptionModel((SpinFire.Graphics.Models.Import.ProEngineerCreoImportModel) this.ImportExportModel, null);
      this.skeletons = new BoolOptionModel((SpinFire.Graphics.Interfaces.IImportExportModel) this.ImportExportModel,
                                    "Skeletons", 
                                    true, 
                                    (object) null, 
                                    0, 
                                    0, 
                                    (string) null,
                                    (string) null);
      this.subpartPMI = new BoolOptionModel((SpinFire.Graphics.Interfaces.IImportExportModel) this.ImportExportModel, 
                                    "SubpartPMI", 
                                    true, 
                                    (object) null, 
                                    0, 
                                    0, 
                                    (string)null,
                                    (string) null);
      this.randomColors = new BoolOptionModel((SpinFire.Graphics.Interfaces.IImportExportModel) this.ImportExportModel, 
                                    RandomColorsOptionName,
                                    true, 
                                    (object) null, 
                                    0, 
                                    0, 
                                    GeneralGroupName, 
                                    MiscGroupName);
      // Runs after the fields above are set, since the base step may rely on them and sets
      // AreOptionsInitialized.
      base.InitializeOptions();
    }

    public ProEngineerCreoOptionsModel(Models.Import.ProEngineerCreoImportModel proEngineerCreoImportModel, 
                                       SpinFire.Common.Interfaces.ISettingsWrapper settings)
      : base((SpinFire.Graphics.Models.Import.ExchangeImportWithBRepAndPMIModel) proEngineerCreoImportModel, "ProEngineerCreo", settings)
    {
      // The pattern is matched against file names to pick out drawing files; see
      // DrawingExtensionRegexPattern for examples.
      this.drawingExtensionRegexPattern = "\\.drw\\.?\\d*$";
    }
  }
}
