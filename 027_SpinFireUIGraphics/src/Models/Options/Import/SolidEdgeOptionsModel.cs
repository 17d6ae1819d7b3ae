using SpinFire.Graphics.Models.Options;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
  /// <summary>
  /// Option set for this format, on the B-Rep base without the PMI options.
  /// </summary>
  public class SolidEdgeOptionsModel :
    ExchangeImportWithBRepOptionsModel
  {
    private BoolOptionModel lineThickness;
    private BoolOptionModel blackAndWhite;
    private BoolOptionModel importAttributes;
    private ConstructionAndReferencesOptionModel importConstructionAndReferences;
    private BoolOptionModel importHiddenObjects;
    private BoolOptionModel importWireframes;
    private FolderPathOptionModel searchDirectories;
    private BoolOptionModel recursiveDirectorySearch;
    private readonly string drawingExtensionRegexPattern;
    private BoolOptionModel importHiddenEntities;
    private BoolOptionModel importConstructionEntities;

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

    public SpinFire.IO.Options.Import.ConstructionAndReferences ImportConstructionAndReferences
    {
      get => this.importConstructionAndReferences.Value;
      set => this.importConstructionAndReferences.Value = value;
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

    public string DrawingExtensionRegexPattern => this.drawingExtensionRegexPattern;

    /// <summary>
    /// Builds the list once and caches it; InitializeOptions must have run first or null fields get
    /// cached.
    /// </summary>
    public override System.Collections.Generic.List<OptionModel> GetOptions()
    {
      if (this.OptionModels == null)
      {
        System.Collections.Generic.List<OptionModel> options = base.GetOptions();
        options.Add((OptionModel) this.lineThickness);
        options.Add((OptionModel) this.blackAndWhite);
        options.Add((OptionModel) this.importAttributes);
        options.Add((OptionModel) this.importConstructionAndReferences);
        options.Add((OptionModel) this.importHiddenObjects);
        options.Add((OptionModel) this.importWireframes);
        options.Add((OptionModel) this.searchDirectories);
        options.Add((OptionModel) this.recursiveDirectorySearch);
        options.Add((OptionModel) this.importHiddenEntities);
        options.Add((OptionModel) this.importConstructionEntities);
        // Display order comes from SortOptions, not from the order of the Add calls.
        this.OptionModels = SpinFire.Graphics.Models.ImportExportOptionsModel.SortOptions(options);
      }
      return this.OptionModels;
    }

    /// <summary>
    /// Creates each option model once; the guard makes repeated calls do nothing.
    /// </summary>
    public override void InitializeOptions()
    {
      if (this.AreOptionsInitialized)
        return;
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
      this.importAttributes = new BoolOptionModel((SpinFire.Graphics.Interfaces.IImportExportModel) this.ImportExportModel, 
                                    "Attributes",
                                    true, 
                                    (object) null, 
                                    0,
                                    0, 
                                    FilterGroupName,
                                    (string)null);
      // An enum option for construction and reference geometry placed in the filter group, unlike
      // the Boolean flags around it.
      this.importConstructionAndReferences = new ConstructionAndReferencesOptionModel((SpinFire.Graphics.Models.Import.ExchangeImportModel) this.ImportExportModel, 
                                    FilterGroupName,
                                    null);
      this.importHiddenObjects = new BoolOptionModel((SpinFire.Graphics.Interfaces.IImportExportModel) this.ImportExportModel,
                                    "HiddenObjects",
                                    true, 
                                    (object) null,
                                    0, 
                                    0,
                                    FilterGroupName, 
                                    (string)null);
      this.importWireframes = new BoolOptionModel((SpinFire.Graphics.Interfaces.IImportExportModel) this.ImportExportModel, 
                                    "Wireframes", 
                                    true,
                                    (object) null,
                                    0, 
                                    0,
                                    FilterGroupName, 
                                    (string)null);
      // The 1 and 2 order values keep the folder list ahead of the recursive-search flag within
      // the Assemblies group.
      this.searchDirectories = new FolderPathOptionModel(
                               (SpinFire.Graphics.Interfaces.IImportExportModel) this.ImportExportModel, 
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
                                    (string) null);
      // Runs last so the base step sees the fields above already created.
      base.InitializeOptions();
    }

    public SolidEdgeOptionsModel(Models.Import.SolidEdgeImportModel solidEdgeImportModel, 
                                 SpinFire.Common.Interfaces.ISettingsWrapper settings)
      : base((SpinFire.Graphics.Models.Import.ExchangeImportWithBRepModel) solidEdgeImportModel, 
             "SolidEdge", 
             settings)
    {
      // Only names ending exactly in ".dft" count as drawings; the regex is case-sensitive, so
      // ".DFT" does not match.
      this.drawingExtensionRegexPattern = "\\.dft$";
    }
  }
}
