/*
 * Extends the IGES export model with an IGESOptionsModel that holds the user-editable settings,
 * and keeps the base Options in step with it. SaveFilePath reads and writes the path on the
 * options model, and UpdateOptions copies five flags across unchanged. The constructor creates the
 * options model, makes it the OptionsModel and syncs once. Each later UpdateOptionModel call syncs
 * again after the base has handled the change.
 */
namespace SpinFire.UI.Graphics.Models.Export
{
  using global::SpinFire.Common.Interfaces;
  using global::SpinFire.Graphics.Models;
  using global::SpinFire.Graphics.Models.Export;
  using global::SpinFire.Graphics.Models.Options;
  using global::SpinFire.IO.Options.Export;
  using global::SpinFire.UI.Graphics.Models.Options.Export;

  public class IGESExportModel : global::SpinFire.Graphics.Models.Export.IGESExportModel
  {
    /// <summary>
    /// An <see cref="IGESOptionsModel"/> instance used for export to IGES file
    /// </summary>
    private readonly IGESOptionsModel igesOptionsModel;


    /// <inheritdoc/>
    public override string SaveFilePath
    {
      get
      {
        return this.igesOptionsModel.SaveFilePath;
      }
      set
      {
        this.igesOptionsModel.SaveFilePath = value;
      }
    }


    private void UpdateOptions()
    {
      this.Options.AnalyticsAsNURBS = this.igesOptionsModel.AnalyticsAsNURBS;
      this.Options.FacetedAsWireframe = this.igesOptionsModel.FacetedAsWireframe;
      this.Options.OnlyVisible = this.igesOptionsModel.OnlyVisible;
      this.Options.SolidsAsFaces = this.igesOptionsModel.SolidsAsFaces;
      this.Options.Tessellation = this.igesOptionsModel.Tessellation;
    }


    private IGESOptionsModel CreateOptionsModel(string filePath)
    {
      return new IGESOptionsModel(filePath, this);
    }


    /// <inheritdoc/>
    public override void UpdateOptionModel(OptionModel changedOptionModel)
    {
      // Base handling comes first so that the copy that follows picks up the changed value.
      base.UpdateOptionModel(changedOptionModel);
      this.UpdateOptions();
    }


    /// <summary>
    /// Initialize new instance of the <see cref="IGESExportModel"/> class.
    /// See <see cref="global::SpinFire.Graphics.Models.Export.IGESExportModel.FilePath"/>
    /// parameter description for more info about <paramref name="filePath"/> parameter.
    /// </summary>
    public IGESExportModel(string filePath)
        : base(filePath, new IGESOptions())
    {
      // The field has to be set before UpdateOptions runs, since that method reads every value
      // from it.
      this.igesOptionsModel = this.CreateOptionsModel(filePath);
      this.OptionsModel = this.igesOptionsModel;
      this.UpdateOptions();
    }
  }
}
