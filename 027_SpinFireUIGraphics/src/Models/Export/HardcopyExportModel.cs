namespace SpinFire.UI.Graphics.Models.Export
{
  using System;
  using System.Windows;
  using global::SpinFire.Graphics;
  using global::SpinFire.Graphics.Models;
  using global::SpinFire.Graphics.Models.Options;
  using global::SpinFire.IO.Options.Export;
  using global::SpinFire.UI.Graphics.Models.Options.Export;

  public class HardcopyExportModel : global::SpinFire.Graphics.Models.Export.HardcopyExportModel
  {
    /// <summary>
    /// An <see cref="HardcopyOptionsModel"/> instance that describes parameters of Hardcopy export
    /// </summary>
    private readonly HardcopyOptionsModel hardcopyOptionsModel;


    /// <summary>
    /// An <see cref="HardcopyOptionsModel"/> instance that describes parameters of Hardcopy export
    /// </summary>
    public HardcopyOptionsModel HardcopyOptionsModel
    {
      get { return this.hardcopyOptionsModel; }
    }


    /// <inheritdoc/>
    public override string SaveFilePath
    {
      get
      {
        return this.HardcopyOptionsModel.SaveFilePath;
      }
      set
      {
        this.HardcopyOptionsModel.SaveFilePath = value;
      }
    }


    /// <summary>
    /// Creates <see cref="HardcopyOptionsModel"/> instance based on currently used <see cref="GraphicsModel" />.
    /// </summary>
    private HardcopyOptionsModel CreateOptionsModel(string filePath, GraphicsModel graphicsModel)
    {
      return new HardcopyOptionsModel(filePath, this, graphicsModel);
    }


    /// <summary>
    /// Iterates over every option and assign it properties to Export.
    /// </summary>
    private void UpdateOptions()
    {
      this.Options.Height = this.HardcopyOptionsModel.Height;
      this.Options.KeepAspectRatio = this.HardcopyOptionsModel.KeepAspectRatio;
      // The resolution is converted because the exporter stores it as a float, so fractional
      // precision beyond float range is lost.
      this.Options.Resolution = Convert.ToSingle(this.HardcopyOptionsModel.Resolution);
      this.Options.SizeType = this.HardcopyOptionsModel.SizeType;
      this.Options.Units = this.HardcopyOptionsModel.Units;
      this.Options.WYSIWYG = this.HardcopyOptionsModel.WYSIWYG;
      this.Options.Width = this.HardcopyOptionsModel.Width;
    }


    /// <inheritdoc/>
    public override void OnOptionChanged(OptionModel optionModel, object newValue, object oldValue)
    {
      base.OnOptionChanged(optionModel, newValue, oldValue);
      // Only the WYSIWYG option is committed immediately: its pending value becomes the current
      // value, and the change is re-announced.
      if (this.HardcopyOptionsModel.WysiwygOptionModel == optionModel)
      {
        // The value is assigned before notifying so that listeners read the committed value, not
        // the old one.
        optionModel.Value = optionModel.NewValue;
        this.NotifyOptionChanged(optionModel, newValue, oldValue);
      }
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
    /// Initialize a new instance of the <see cref="HardcopyExportModel"/> class.   
    /// See <see cref="global::SpinFire.Graphics.Models.Export.HardcopyExportModel.FilePath"/>
    /// parameter description for more info about <paramref name="filePath"/> parameter.
    /// </summary>
    public HardcopyExportModel(string filePath, GraphicsModel graphicsModel)
      : base(filePath, graphicsModel, new HardcopyOptions())
    {
      // The same instance backs both OptionsModel and the typed property, so edits through either
      // are seen by the other.
      this.OptionsModel = this.hardcopyOptionsModel = this.CreateOptionsModel(filePath, graphicsModel);
      this.UpdateOptions();
      // If the "HardcopyDisplayName" resource is missing, TryFindResource returns null and calling
      // ToString on it throws.
      this.DisplayName = Application.Current.TryFindResource("HardcopyDisplayName").ToString();
    }
  }
}
