namespace SpinFire.UI.Graphics.Models.Export
{
  using global::SpinFire.Common.Interfaces;
  using global::SpinFire.Graphics.Models;
  using global::SpinFire.Graphics.Models.Export;
  using global::SpinFire.Graphics.Models.Options;
  using global::SpinFire.IO.Options.Export;
  using global::SpinFire.UI.Graphics.Models.Options.Export;

  public class FBXExportModel : global::SpinFire.Graphics.Models.Export.FBXExportModel
  {
    /// <summary>
    /// An <see cref="FBXOptionsModel"/> instance used for export to FBX file
    /// </summary>
    private readonly FBXOptionsModel fbxOptionsModel;


    /// <inheritdoc/>
    public override string SaveFilePath
    {
      get
      {
        return this.fbxOptionsModel.SaveFilePath;
      }
      set
      {
        this.fbxOptionsModel.SaveFilePath = value;
      }
    }


    private void UpdateOptions()
    {
      // Binary and visibility are the only fields copied; all other FBX options keep their
      // defaults.
      this.Options.Binary = this.fbxOptionsModel.Binary;
      this.Options.OnlyVisible = this.fbxOptionsModel.OnlyVisible;
    }


    private FBXOptionsModel CreateOptionsModel(string filePath)
    {
      return new FBXOptionsModel(filePath, this);
    }


    /// <inheritdoc/>
    public override void UpdateOptionModel(OptionModel changedOptionModel)
    {
      // The base runs first so the model holds the new value before it is copied.
      base.UpdateOptionModel(changedOptionModel);
      this.UpdateOptions();
    }


    /**
     * <summary>
     * Initialize new instance of the <see cref="FBXExportModel"/> class.
     * See <see cref="global::SpinFire.Graphics.Models.Export.FBXExportModel.FilePath"/>
     * parameter description for more info about <paramref name="filePath"/> parameter.
     * </summary>
     */

    public FBXExportModel(string filePath)
        : base(filePath, new FBXOptions())
    {
      // The options model must exist before SaveFilePath is read, because that property delegates
      // to it.
      this.fbxOptionsModel = this.CreateOptionsModel(filePath);
      this.OptionsModel = this.fbxOptionsModel;
      // Copies the initial choices so the exporter options match the model before any edit.
      this.UpdateOptions();
    }
  }
}
