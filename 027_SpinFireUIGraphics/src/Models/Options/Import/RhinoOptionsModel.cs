/*
 * Extends the BRep-capable exchange import options with two booleans: wireframes in
 * FilterGroupName, and rendered mode colors with no group. InitializeOptions creates both once and
 * then calls the base. GetOptions appends both to the base list, sorts it with SortOptions and
 * caches it in OptionModels. Both properties and GetOptions therefore depend on InitializeOptions
 * having run first, because until then the fields are null.
 */
using SpinFire.Graphics.Models.Options;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
  public class RhinoOptionsModel :
    ExchangeImportWithBRepOptionsModel
  {
    private BoolOptionModel importWireframes;
    private BoolOptionModel importRenderedModeColors;

    public bool ImportWireframes
    {
      get => this.importWireframes.Value;
      set => this.importWireframes.Value = value;
    }

    public bool ImportRenderedModeColors
    {
      get => this.importRenderedModeColors.Value;
      set => this.importRenderedModeColors.Value = value;
    }

    public override System.Collections.Generic.List<OptionModel> GetOptions()
    {
      if (this.OptionModels == null)
      {
        System.Collections.Generic.List<OptionModel> options = base.GetOptions();
        options.Add(this.importWireframes);
        options.Add(this.importRenderedModeColors);
        this.OptionModels = SpinFire.Graphics.Models.ImportExportOptionsModel.SortOptions(options);
      }
      return this.OptionModels;
    }

    public override void InitializeOptions()
    {
      // The guard keeps a second call from swapping in new option objects that an OptionModels
      // list already cached by GetOptions would not contain.
      if (this.AreOptionsInitialized)
        return;
      this.importWireframes = new BoolOptionModel(
                               this.ImportExportModel, 
                               "Wireframes",
                               true, 
                               null, 
                               0, 
                               0, 
                               FilterGroupName,
                               null);
      this.importRenderedModeColors = new BoolOptionModel(
                               this.ImportExportModel,
                               "RenderedModeColors", 
                               true, 
                               null, 
                               0, 
                               0, 
                               null,
                               null);
      base.InitializeOptions();
    }

    public RhinoOptionsModel(Models.Import.RhinoImportModel rhinoImportModel, SpinFire.Common.Interfaces.ISettingsWrapper settings)
      : base(rhinoImportModel, 
             "Rhino", 
             settings)
    {
    }
  }
}
