namespace SpinFire.UI.Graphics.Models.Export
{
  using global::SpinFire.Common.Interfaces;
  using global::SpinFire.Graphics.Models;
  using global::SpinFire.Graphics.Models.Export;
  using global::SpinFire.Graphics.Models.Options;
  using global::SpinFire.IO.Options.Export;
  using global::SpinFire.UI.Graphics.Models.Options.Export;

  public class AutoCADExportModel : global::SpinFire.Graphics.Models.Export.AutoCADExportModel
  {
    /// <summary>
    /// An <see cref="AutoCADOptionsModel"/> instance used for export to AutoCAD file
    /// </summary>
    private readonly AutoCADOptionsModel autoCADOptionsModel;


    /// <inheritdoc/>
    public override string SaveFilePath
    {
      get
      {
        return this.autoCADOptionsModel.SaveFilePath;
      }
      set
      {
        this.autoCADOptionsModel.SaveFilePath = value;
      }
    }


    private void UpdateOptions()
    {
      // Only visibility is copied; all other AutoCAD options keep their constructor values.
      this.Options.OnlyVisible = this.autoCADOptionsModel.OnlyVisible;
    }


    private AutoCADOptionsModel CreateOptionsModel(string filePath)
    {
      return new AutoCADOptionsModel(filePath, this);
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
     * Initialize new instance of the <see cref="AutoCADExportModel"/> class.
     * See <see cref="AutoCADExportModel.FilePath"/>
     * parameter description for more info about <paramref name="filePath"/> parameter.
     * </summary>
     */

    public AutoCADExportModel(string filePath)
        : base(filePath, new AutoCADOptions())
    {
      // The options model must exist before SaveFilePath is read, because that property delegates
      // to it.
      this.autoCADOptionsModel = this.CreateOptionsModel(filePath);
      this.OptionsModel = this.autoCADOptionsModel;
      // Copies the initial choices so the exporter options match the model before any edit.
      this.UpdateOptions();
    }
  }
}
