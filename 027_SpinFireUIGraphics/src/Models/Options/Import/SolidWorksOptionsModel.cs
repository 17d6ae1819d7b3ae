/*
 * Extends the BRep and PMI exchange import options with drawing, filter, assembly and general
 * settings for the "SolidWorks" format. Each public property forwards to the Value of one private
 * option model. InitializeOptions creates those models once and then calls the base. GetOptions
 * appends the models to the base list, sorts the list with SortOptions and caches it in
 * OptionModels, so it needs InitializeOptions to have run first. The constructor fixes the regular
 * expression pattern for drawing file names, exposed through DrawingExtensionRegexPattern.
 */
using SpinFire.Graphics.Models.Options;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
  public class SolidWorksOptionsModel :
    ExchangeImportWithBRepAndPMIOptionsModel
  {
    /// <summary>
    /// Every option field stays null until InitializeOptions assigns it. Reading or setting a
    /// property earlier throws a NullReferenceException.
    /// </summary>
    private BoolOptionModel lineThickness;
    private BoolOptionModel blackAndWhite;
    private BoolOptionModel shadedViews;
    private BoolOptionModel importAttributes;
    private BoolOptionModel importHiddenObjects;
    /// <summary>
    /// The only enum-valued option here, holding a ConfigurationTypes value. It is created with a
    /// cast of the shared import model rather than as a BoolOptionModel.
    /// </summary>
    private ConfigurationOptionModel configuration;
    private BoolOptionModel checkForMissingParts;
    private FolderPathOptionModel searchDirectories;
    private BoolOptionModel recursiveDirectorySearch;
    private BoolOptionModel importHiddenEntities;
    /// <summary>
    /// A plain string set in the constructor. It is not an option model, so GetOptions never adds
    /// it.
    /// </summary>
    private readonly string drawingExtensionRegexPattern;
    private BoolOptionModel importConstructionEntities;
    private BoolOptionModel importFeatureTrees;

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

    public bool ShadedViews
    {
      get => this.shadedViews.Value;
      set => this.shadedViews.Value = value;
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

    public string DrawingExtensionRegexPattern => this.drawingExtensionRegexPattern;

    public SpinFire.IO.Options.Import.ConfigurationTypes Configuration
    {
      get => this.configuration.Value;
      set => this.configuration.Value = value;
    }

    public bool CheckForMissingParts
    {
      get => this.checkForMissingParts.Value;
      set => this.checkForMissingParts.Value = value;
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

    public bool ImportFeatureTrees
    {
      get => this.importFeatureTrees.Value;
      set => this.importFeatureTrees.Value = value;
    }

    /// <summary>
    /// Only the first call, while OptionModels is null, does any work: it appends this class's
    /// option models to base.GetOptions(), runs the list through SortOptions and caches the result.
    /// Later calls return the cached list as is. The fields are read here, so calling this method
    /// before InitializeOptions appends null entries.
    /// </summary>
    public override System.Collections.Generic.List<OptionModel> GetOptions()
    {
      if (this.OptionModels == null)
      {
        System.Collections.Generic.List<OptionModel> options = base.GetOptions();
        options.Add(this.lineThickness);
        options.Add(this.blackAndWhite);
        options.Add(this.shadedViews);
        options.Add(this.configuration);
        options.Add(this.checkForMissingParts);
        options.Add(this.importAttributes);
        options.Add(this.importHiddenObjects);
        options.Add(this.searchDirectories);
        options.Add(this.recursiveDirectorySearch);
        options.Add(this.importHiddenEntities);
        options.Add(this.importConstructionEntities);
        options.Add(this.importFeatureTrees);
        this.OptionModels = SpinFire.Graphics.Models.ImportExportOptionsModel.SortOptions(options);
      }
      return this.OptionModels;
    }

    /// <summary>
    /// Once AreOptionsInitialized is true, the early return keeps this class from replacing option
    /// objects that the properties and a cached OptionModels list already refer to. All fields are
    /// created before the base call at the end.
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
      // Shaded views joins line thickness, black and white, hidden entities and construction
      // entities in DrawingsGroupName, each with a null subgroup.
      this.shadedViews = new BoolOptionModel(this.ImportExportModel, 
                                    ShadedViewsOptionName, 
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
      // Feature trees and configuration are the two options placed in GeneralGroupName with
      // MiscGroupName as a subgroup.
      this.importFeatureTrees = new BoolOptionModel(this.ImportExportModel, 
                                    FeatureTreesOptionName, 
                                    true,
                                    null, 
                                    0, 
                                    0, 
                                    GeneralGroupName, 
                                    MiscGroupName);
      this.importAttributes = new BoolOptionModel(this.ImportExportModel, 
                                    "Attributes", 
                                    true, 
                                    null,
                                    0,
                                    0, 
                                    FilterGroupName,
                                    null);
      // The explicit cast requires ImportExportModel to be a
      // SpinFire.Graphics.Models.Import.ExchangeImportModel; otherwise an InvalidCastException is
      // thrown.
      this.configuration = new ConfigurationOptionModel((SpinFire.Graphics.Models.Import.ExchangeImportModel) this.ImportExportModel, 
                                    GeneralGroupName, 
                                    MiscGroupName);
      this.checkForMissingParts = new BoolOptionModel(this.ImportExportModel, 
                                    CheckForMissingPartsOptionName, 
                                    true, 
                                    null, 
                                    0, 
                                    0, 
                                    AssembliesGroupName, 
                                    null);
      this.importHiddenObjects = new BoolOptionModel(
                               this.ImportExportModel,
                               "HiddenObjects", 
                               true, 
                               null, 
                               0, 
                               0, 
                               FilterGroupName, 
                               null);
      // Together with checkForMissingParts and recursiveDirectorySearch, this option fills
      // AssembliesGroupName. The recursive boolean differs from its siblings only in the sixth
      // argument, 2 instead of 0.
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

    public SolidWorksOptionsModel(Models.Import.SolidWorksImportModel solidWorksImportModel, 
                                  SpinFire.Common.Interfaces.ISettingsWrapper settings)
      : base(solidWorksImportModel, 
             "SolidWorks", 
             settings)
    {
      // Matches names that end in ".slddrw", such as "base.slddrw". The anchor rejects anything
      // after the extension, such as "base.slddrw.bak".
      this.drawingExtensionRegexPattern = "\\.slddrw$";
    }
  }
}
