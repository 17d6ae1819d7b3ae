namespace SpinFire.UI.Graphics.Models.Export
{
  using global::System.Configuration;
  using global::SpinFire.Common.Interfaces;
  using global::SpinFire.Common.Properties;
  using global::SpinFire.Graphics;
  using global::SpinFire.Graphics.Models;
  using global::SpinFire.Graphics.Models.Options;
  using global::SpinFire.IO.Options.Export;
  using global::SpinFire.UI.Graphics.Models.Options.Export;

  public class PellenixExportModel : global::SpinFire.Graphics.Models.Export.PellenixExportModel
  {
    /// <summary>
    /// An <see cref="PellenixOptionsModel"/> instance that describes parameters of export.
    /// </summary>
    private readonly PellenixOptionsModel pellenixOptionsModel;

    public PellenixOptionsModel PellenixOptionsModel
    {
      get { return this.pellenixOptionsModel; }
    }


    /// <inheritdoc/>
    public override string SaveFilePath
    {
      get { return this.PellenixOptionsModel.SaveFilePath; }

      set { this.PellenixOptionsModel.SaveFilePath = value; }
    }


    /**
     * <summary>
     * Creates export options based on the options model or on the given model
     * </summary>
     *
     * <param name="graphics3DModel">
     * Graphics3DModel model to take options from. If used, settingsOptionsModel won't be used. On the first export should be null.
     * </param>
     * 
     * <returns>
     * The instance of <see cref="PellenixOptions"/>
     * </returns>
     */

    private static PellenixOptions CreateOptions(PellenixOptionsModel optionsModel, Graphics3DModel graphics3DModel = null)
    {
      // If the settings are not of the Pellenix settings type, plain default options are returned
      // and both the model and the given graphics model are ignored.
      if (!(optionsModel.Settings.GetApplicationSettingsBase() is ExportPellenixSettings))
      {

        return new PellenixOptions();
      }

      // A non-null graphics model wins for every field; otherwise each value comes from the
      // matching option model.
      return new PellenixOptions
      {
        TessellationCompression = graphics3DModel != null ? graphics3DModel.TessellationCompression : optionsModel.CompressTessellation.Value,
        BRepCompression = graphics3DModel != null ? graphics3DModel.BRepCompression : optionsModel.CompressBRepOptionModel.Value,
        IncludeBRep = graphics3DModel != null ? graphics3DModel.IncludeBRep : optionsModel.IncludeBRep.Value,
        SavePreview3D = graphics3DModel != null ? graphics3DModel.SavePreview3D : optionsModel.SavePreview3D.Value
      };
    }


    private PellenixOptionsModel CreateOptionsModel(string filePath, ISettingsWrapper settings = null)
    {
      return new PellenixOptionsModel(filePath, this, settings);
    }


    /// <inheritdoc/>
    public override void UpdateOptionModel(OptionModel changedOptionModel)
    {
      base.UpdateOptionModel(changedOptionModel);
      // No graphics model is passed here, so after an edit the values always come from the option
      // model, not from the first-export source.
      var newOptions = CreateOptions(PellenixOptionsModel);
      this.Options.TessellationCompression = newOptions.TessellationCompression;
      this.Options.BRepCompression = newOptions.BRepCompression;
      this.Options.IncludeBRep = newOptions.IncludeBRep;
      // The fields are copied onto the existing options object rather than replacing it, so any
      // other references to it stay valid.
      this.Options.SavePreview3D = newOptions.SavePreview3D;
    }


    /**
     * <summary>
     * Initialize new instance of <see cref="PellenixExportModel"/> class.
     * </summary>
     */

    public PellenixExportModel(
        string filePath,
        ApplicationSettingsBase settings = null,
        bool saveShatteredAssembly = false,
        Graphics3DModel graphics3DModel = null)
        : base(filePath, null, saveShatteredAssembly)
    {
      // The base receives null options, so Options must be assigned before any code reads it.
      this.OptionsModel = this.pellenixOptionsModel = this.CreateOptionsModel(
          filePath,
          settings != null ? new ApplicationSettingsWrapper(settings) : null);
      // The graphics model is consulted only here; later edits read from the option model alone.
      this.Options = CreateOptions(this.PellenixOptionsModel, graphics3DModel);
    }
  }
}
