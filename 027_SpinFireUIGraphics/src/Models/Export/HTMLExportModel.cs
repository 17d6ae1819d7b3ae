namespace SpinFire.UI.Graphics.Models.Export
{
  using global::SpinFire.Common.Interfaces;
  using global::SpinFire.Graphics.Models;
  using global::SpinFire.Graphics.Models.Export;
  using global::SpinFire.Graphics.Models.Options;
  using global::SpinFire.IO.Options.Export;
  using global::SpinFire.UI.Graphics.Models.Options.Export;

  public class HTMLExportModel : global::SpinFire.Graphics.Models.Export.HTMLExportModel
  {
    /// <summary>
    /// An <see cref="HTMLOptionsModel"/> instance used for export to HTML file
    /// </summary>
    private readonly HTMLOptionsModel htmlOptionsModel;


    /// <inheritdoc/>
    public override string SaveFilePath
    {
      get
      {
        return this.htmlOptionsModel.SaveFilePath;
      }
      set
      {
        this.htmlOptionsModel.SaveFilePath = value;
      }
    }


    private void UpdateOptions()
    {
      // Only visibility is copied; all other HTML options keep their defaults.
      this.Options.OnlyVisible = this.htmlOptionsModel.OnlyVisible;
    }


    private HTMLOptionsModel CreateOptionsModel(string filePath)
    {
      return new HTMLOptionsModel(filePath, this);
    }


    /// <inheritdoc/>
    public override void UpdateOptionModel(OptionModel changedOptionModel)
    {
      // The base runs first so the model holds the new value before it is copied.
      base.UpdateOptionModel(changedOptionModel);
      this.UpdateOptions();
    }


    /// <summary>
    /// Initialize new instance of the <see cref="HTMLExportModel"/> class.
    /// See <see cref="HTMLExportModel.FilePath"/>
    /// parameter description for more info about <paramref name="filePath"/> parameter.
    /// </summary>
    public HTMLExportModel(string filePath)
        : base(filePath, new HTMLOptions())
    {
      // The options model must exist before SaveFilePath is read, because that property delegates
      // to it.
      this.htmlOptionsModel = this.CreateOptionsModel(filePath);
      this.OptionsModel = this.htmlOptionsModel;
      // Copies the initial choices so the exporter options match the model before any edit.
      this.UpdateOptions();
    }
  }
}
