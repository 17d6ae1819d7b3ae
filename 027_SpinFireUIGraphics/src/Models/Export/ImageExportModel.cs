namespace SpinFire.UI.Graphics.Models.Export
{
  using System;
  using System.Windows;
  using global::SpinFire.Graphics;
  using global::SpinFire.Graphics.Models;
  using global::SpinFire.Graphics.Models.Options;
  using global::SpinFire.IO.Options.Export;
  using global::SpinFire.UI.Graphics.Models.Options.Export;

  public class ImageExportModel : global::SpinFire.Graphics.Models.Export.ImageExportModel
  {
    /// <summary>
    /// An <see cref="ImageOptionsModel"/> instance that describes parameters of Image export
    /// </summary>
    private readonly ImageOptionsModel imageOptionsModel;


    /// <summary>
    /// An <see cref="ImageOptionsModel"/> instance that describes parameters of Image export
    /// </summary>
    public ImageOptionsModel ImageOptionsModel
    {
      get { return this.imageOptionsModel; }
    }


    /// <inheritdoc/>
    public override string SaveFilePath
    {
      get
      {
        return this.ImageOptionsModel.SaveFilePath;
      }
      set
      {
        this.ImageOptionsModel.SaveFilePath = value;
      }
    }


    /// <summary>
    /// Creates <see cref="ImageOptionsModel"/> instance based on currently used <see cref="GraphicsModel" />.
    /// </summary>
    private ImageOptionsModel CreateOptionsModel(string filePath, GraphicsModel graphicsModel)
    {

      return new ImageOptionsModel(filePath, this, graphicsModel);
    }


    private void UpdateOptions()
    {
      // Height and width are cast to float, so values outside float precision are rounded.
      this.Options.Height = (float)this.ImageOptionsModel.Height;
      this.Options.KeepAspectRatio = this.ImageOptionsModel.KeepAspectRatio;
      // The resolution is converted with Convert, which throws on a value it cannot turn into a
      // float.
      this.Options.Resolution = Convert.ToSingle(this.ImageOptionsModel.Resolution);
      this.Options.Vectorized = this.ImageOptionsModel.Vectorized;
      this.Options.Width = (float)this.ImageOptionsModel.Width;
      this.Options.WYSIWYG = this.ImageOptionsModel.WYSIWYG;
    }
    /// <inheritdoc/>
    public override void UpdateNonImageSettingsOptions()
    {
      // The base runs first, then the copy, so the exporter reflects whatever the base refreshed.
      base.UpdateNonImageSettingsOptions();
      this.UpdateOptions();
    }


    /// <summary>
    /// Update options of the export
    /// </summary>
    public override void UpdateOptionModel(OptionModel changedOptionModel)
    {
      // The base runs first so the model holds the new value before it is copied.
      base.UpdateOptionModel(changedOptionModel);
      this.UpdateOptions();
    }


    /// <summary>
    /// Initialize a new instance of the <see cref="ImageExportModel"/> class.
    /// See <see cref="ImageExportModel.FilePath"/>
    /// parameter description for more info about <paramref name="filePath"/> parameter.
    /// </summary>

    public ImageExportModel(string filePath, GraphicsModel graphicsModel)
      : base(filePath, graphicsModel, new ImageOptions())
    {
      // The same instance backs both OptionsModel and the typed property, so edits through either
      // are seen by the other.
      this.OptionsModel = this.imageOptionsModel = this.CreateOptionsModel(filePath, graphicsModel);
      this.UpdateOptions();
      // If the "ImageDisplayName" resource is missing, TryFindResource returns null and calling
      // ToString on it throws.
      this.DisplayName = Application.Current.TryFindResource("ImageDisplayName").ToString();
    }
  }
}
