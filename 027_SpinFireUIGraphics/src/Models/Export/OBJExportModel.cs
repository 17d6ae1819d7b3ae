namespace SpinFire.UI.Graphics.Models.Export
{
  using global::SpinFire.Common.Interfaces;
  using global::SpinFire.Graphics.Models;
  using global::SpinFire.Graphics.Models.Export;
  using global::SpinFire.Graphics.Models.Options;
  using global::SpinFire.IO.Options.Export;
  using global::SpinFire.UI.Graphics.Models.Options.Export;

  public class OBJExportModel : global::SpinFire.Graphics.Models.Export.OBJExportModel
  {
    /// <summary>
    /// An <see cref="OBJOptionsModel"/> instance used for export to OBJ file
    /// </summary>
    private readonly OBJOptionsModel objOptionsModel;


    /// <inheritdoc/>
    public override string SaveFilePath
    {
      get
      {
        return this.objOptionsModel.SaveFilePath;
      }
      set
      {
        this.objOptionsModel.SaveFilePath = value;
      }
    }


    private void UpdateOptions()
    {
      // Only visibility is copied; all other OBJ options keep their defaults.
      this.Options.OnlyVisible = this.objOptionsModel.OnlyVisible;
    }


    private OBJOptionsModel CreateOptionsModel(string filePath)
    {
      return new OBJOptionsModel(filePath, this);
    }


    /// <inheritdoc/>
    public override void UpdateOptionModel(OptionModel changedOptionModel)
    {
      // The base runs first so the model holds the new value before it is copied.
      base.UpdateOptionModel(changedOptionModel);
      this.UpdateOptions();
    }


    /// <summary>
    /// Initialize new instance of the <see cref="OBJExportModel"/> class.
    /// See <see cref="OBJExportModel.FilePath"/>
    /// parameter description for more info about <paramref name="filePath"/> parameter.
    /// </summary>

    public OBJExportModel(string filePath)
        : base(filePath, new OBJOptions())
    {
      // The options model must exist before SaveFilePath is read, because that property delegates
      // to it.
      this.objOptionsModel = this.CreateOptionsModel(filePath);
      this.OptionsModel = this.objOptionsModel;
      // Copies the initial choices so the exporter options match the model before any edit.
      this.UpdateOptions();
    }
  }
}
