namespace SpinFire.UI.Graphics.Models.Export
{
  using global::SpinFire.Common.Interfaces;
  using global::SpinFire.Graphics.Models;
  using global::SpinFire.Graphics.Models.Export;
  using global::SpinFire.Graphics.Models.Options;
  using global::SpinFire.IO.Options.Export;
  using global::SpinFire.UI.Graphics.Models.Options.Export;

  public class GlTFExportModel : global::SpinFire.Graphics.Models.Export.GlTFExportModel
  {
    /// <summary>
    /// An <see cref="GlTFOptionsModel"/> instance used for export to GlTF file
    /// </summary>
    private readonly GlTFOptionsModel glTFOptionsModel;


    /// <inheritdoc/>
    public override string SaveFilePath
    {
      get
      {
        return this.glTFOptionsModel.SaveFilePath;
      }
      set
      {
        this.glTFOptionsModel.SaveFilePath = value;
      }
    }


    private void UpdateOptions()
    {
      // Only visibility is copied; all other glTF options keep their defaults.
      this.Options.OnlyVisible = this.glTFOptionsModel.OnlyVisible;
    }


    private GlTFOptionsModel CreateOptionsModel(string filePath)
    {
      return new GlTFOptionsModel(filePath, this);
    }


    /// <inheritdoc/>
    public override void UpdateOptionModel(OptionModel changedOptionModel)
    {
      // The base runs first so the model holds the new value before it is copied.
      base.UpdateOptionModel(changedOptionModel);
      this.UpdateOptions();
    }


    /// <summary>
    /// Initialize new instance of the <see cref="GlTFExportModel"/> class.
    /// See <see cref="global::SpinFire.Graphics.Models.Export.GlTFExportModel.FilePath"/>
    /// parameter description for more info about <paramref name="filePath"/> parameter.
    /// </summary>
    public GlTFExportModel(string filePath)
      : base(filePath, new GlTFOptions())
    {
      // The options model must exist before SaveFilePath is read, because that property delegates
      // to it.
      this.glTFOptionsModel = this.CreateOptionsModel(filePath);
      this.OptionsModel = this.glTFOptionsModel;
      // Copies the initial choices so the exporter options match the model before any edit.
      this.UpdateOptions();
    }
  }
}
