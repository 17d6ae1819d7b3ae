namespace SpinFire.UI.Graphics.Models.Export
{
  using global::SpinFire.Common.Interfaces;
  using global::SpinFire.Graphics.Models;
  using global::SpinFire.Graphics.Models.Options;
  using global::SpinFire.IO.Options.Export;
  using global::SpinFire.UI.Graphics.Models.Options.Export;

  public class ACISExportModel : global::SpinFire.Graphics.Models.Export.ACISExportModel
  {
    /// <summary>
    /// An <see cref="ACISOptionsModel"/> instance used for export to ACIS file
    /// </summary>
    private readonly ACISOptionsModel acisOptionsModel;


    /// <inheritdoc/>
    public override string SaveFilePath
    {
      get
      {
        return this.acisOptionsModel.SaveFilePath;
      }
      set
      {
        this.acisOptionsModel.SaveFilePath = value;
      }
    }


    /// <summary>
    /// Only units and visibility are copied; every other field of the exporter options keeps its
    /// value from construction.
    /// </summary>
    private void UpdateOptions()
    {
      this.Options.MillimeterUnits = this.acisOptionsModel.MillimeterUnits;
      this.Options.OnlyVisible = this.acisOptionsModel.OnlyVisible;
    }


    private ACISOptionsModel CreateOptionsModel(string filePath)
    {
      return new ACISOptionsModel(filePath, this);
    }


    /// <inheritdoc/>
    public override void UpdateOptionModel(OptionModel changedOptionModel)
    {
      // The base runs first so the option model holds the new value before it is copied into the
      // exporter options.
      base.UpdateOptionModel(changedOptionModel);
      this.UpdateOptions();
    }


    /**
     * <summary>
     * Initialize new instance of the <see cref="ACISExportModel"/> class.
     * See <see cref="global::SpinFire.Graphics.Models.Export.ACISExportModel.FilePath"/>
     * parameter description for more info about <paramref name="filePath"/> parameter.
     * </summary>
     */

    public ACISExportModel(string filePath)
        : base(filePath, new ACISOptions())
    {
      // The options model must exist before SaveFilePath is read, because that property delegates
      // to it.
      this.acisOptionsModel = this.CreateOptionsModel(filePath);
      this.OptionsModel = this.acisOptionsModel;
      // Copies the initial choices so the exporter options match the model before any edit.
      this.UpdateOptions();
    }
  }
}
