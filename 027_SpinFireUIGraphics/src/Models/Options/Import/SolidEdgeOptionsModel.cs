/*
 * Extends the BRep-capable exchange import options with drawing, filter and assembly settings for
 * the "SolidEdge" format. Each public property reads or writes the Value of one private option
 * model. InitializeOptions creates those models, and GetOptions later appends them to the base
 * list, sorts the list and caches it. The constructor fixes the pattern used for drawing file
 * names. Unlike the ProEngineerCreo and SolidWorks models, this class has no missing-parts check
 * and no feature tree option.
 */
using SpinFire.Graphics.Models.Options;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
  public class SolidEdgeOptionsModel :
    ExchangeImportWithBRepOptionsModel
  {
    /// <summary>
    /// All option fields are null until InitializeOptions runs. Any property access before that
    /// throws a NullReferenceException.
    /// </summary>
    private BoolOptionModel lineThickness;
    private BoolOptionModel blackAndWhite;
    private BoolOptionModel importAttributes;
    /// <summary>
    /// The only non-boolean option besides the folder path. It holds a ConstructionAndReferences
    /// enum value and sits in FilterGroupName next to attributes, hidden objects and wireframes.
    /// </summary>
    private ConstructionAndReferencesOptionModel importConstructionAndReferences;
    private BoolOptionModel importHiddenObjects;
    private BoolOptionModel importWireframes;
    private FolderPathOptionModel searchDirectories;
    private BoolOptionModel recursiveDirectorySearch;
    /// <summary>
    /// A plain string set in the constructor and exposed read-only. It is not an option model, so
    /// GetOptions never lists it.
    /// </summary>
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
    /// Builds the list only while OptionModels is null: the base options come first, then every
    /// option field of this class, and the sorted result is cached. Every later call returns that
    /// cached list. InitializeOptions must have run first, or null entries are appended.
    /// </summary>
    public override System.Collections.Generic.List<OptionModel> GetOptions()
    {
      if (this.OptionModels == null)
      {
        System.Collections.Generic.List<OptionModel> options = base.GetOptions();
        options.Add(this.lineThickness);
        options.Add(this.blackAndWhite);
        options.Add(this.importAttributes);
        options.Add(this.importConstructionAndReferences);
        options.Add(this.importHiddenObjects);
        options.Add(this.importWireframes);
        options.Add(this.searchDirectories);
        options.Add(this.recursiveDirectorySearch);
        options.Add(this.importHiddenEntities);
        options.Add(this.importConstructionEntities);
        this.OptionModels = SpinFire.Graphics.Models.ImportExportOptionsModel.SortOptions(options);
      }
      return this.OptionModels;
    }

    /// <summary>
    /// Once AreOptionsInitialized is true, the early return prevents the fields from being replaced
    /// by new objects that the cached option list would not contain. The base call runs last, after
    /// every field here is set.
    /// </summary>
    public override void InitializeOptions()
    {
      if (this.AreOptionsInitialized)
        return;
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
      this.importAttributes = new BoolOptionModel(this.ImportExportModel, 
                                    "Attributes",
                                    true, 
                                    null, 
                                    0,
                                    0, 
                                    FilterGroupName,
                                    null);
      // The explicit cast throws an InvalidCastException unless ImportExportModel is a
      // SpinFire.Graphics.Models.Import.ExchangeImportModel.
      this.importConstructionAndReferences = new ConstructionAndReferencesOptionModel((SpinFire.Graphics.Models.Import.ExchangeImportModel) this.ImportExportModel, 
                                    FilterGroupName,
                                    null);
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
      // This option and recursiveDirectorySearch form AssembliesGroupName. The recursive boolean
      // differs from the other booleans only in its sixth argument, 2 instead of 0.
      this.searchDirectories = new FolderPathOptionModel(
                               this.ImportExportModel, 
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
      base.InitializeOptions();
    }

    public SolidEdgeOptionsModel(Models.Import.SolidEdgeImportModel solidEdgeImportModel, 
                                 SpinFire.Common.Interfaces.ISettingsWrapper settings)
      : base(solidEdgeImportModel, 
             "SolidEdge", 
             settings)
    {
      // Matches names ending in ".dft", such as "plate.dft". The anchor means "plate.dft.1" does
      // not match.
      this.drawingExtensionRegexPattern = "\\.dft$";
    }
  }
}
