/*
 * Extends the HSF export model with an HSFOptionsModel that holds the user-editable settings and
 * copies them into the base Options object. The save path is kept only in the options model, so
 * reading or writing SaveFilePath goes straight through to it. The constructor builds the options
 * model after the base has been given a fresh HSFOptions, installs it as OptionsModel, then copies
 * its values across once. Each later UpdateOptionModel call repeats that copy after the base
 * handling.
 */
namespace SpinFire.UI.Graphics.Models.Export
{
  using System;
  using global::SpinFire.Common.Interfaces;
  using global::SpinFire.Graphics.Models;
  using global::SpinFire.Graphics.Models.Options;
  using global::SpinFire.IO.Options.Export;
  using global::SpinFire.UI.Graphics.Models.Options.Export;


  /**
   * <summary>
   * Defines an instance associated with HSF export
   * </summary>
   */

  public class HSFExportModel : global::SpinFire.Graphics.Models.Export.HSFExportModel
  {

    /// <summary>
    /// An <see cref="HSFOptionsModel"/> instance used for export to HSF file
    /// </summary>
    private readonly HSFOptionsModel hsfOptionsModel;



    /// <inheritdoc/>
    public override string SaveFilePath
    {
      get
      {
        return this.hsfOptionsModel.SaveFilePath;
      }
      set
      {
        this.hsfOptionsModel.SaveFilePath = value;
      }
    }


    private void UpdateOptions()
    {
      // Compression levels are converted to unsigned integers. A number outside the unsigned range
      // throws OverflowException, and a fractional number is rounded to nearest with halves to
      // even, so 2.5 becomes 2.
      this.Options.ColorCompression = Convert.ToUInt32(this.hsfOptionsModel.ColorCompression);
      this.Options.ColorCompressionEnabled = this.hsfOptionsModel.ColorCompressionEnabled;
      this.Options.ConnectivityCompressionEnabled = this.hsfOptionsModel.ConnectivityCompressionEnabled;
      // Image compression alone is passed as a float, so it keeps its fractional part.
      this.Options.ImageCompression = Convert.ToSingle(this.hsfOptionsModel.ImageCompression);
      this.Options.ImageCompressionEnabled = this.hsfOptionsModel.ImageCompressionEnabled;
      this.Options.IndexCompression = Convert.ToUInt32(this.hsfOptionsModel.IndexCompression);
      this.Options.IndexCompressionEnabled = this.hsfOptionsModel.IndexCompressionEnabled;
      this.Options.NormalCompression = Convert.ToUInt32(this.hsfOptionsModel.NormalCompression);
      this.Options.NormalCompressionEnabled = this.hsfOptionsModel.NormalCompressionEnabled;
      this.Options.ParameterCompression = Convert.ToUInt32(this.hsfOptionsModel.ParameterCompression);
      this.Options.ParameterCompressionEnabled = this.hsfOptionsModel.ParameterCompressionEnabled;
      this.Options.VertexCompression = Convert.ToUInt32(this.hsfOptionsModel.VertexCompression);
      this.Options.VertexCompressionEnabled = this.hsfOptionsModel.VertexCompressionEnabled;
    }


    private HSFOptionsModel CreateOptionsModel(string filePath)
    {
      return new HSFOptionsModel(filePath, this);
    }


    /// <inheritdoc/>
    public override void UpdateOptionModel(OptionModel changedOptionModel)
    {
      // The base handling runs first and the copy second, so Options reflect the change just made.
      base.UpdateOptionModel(changedOptionModel);
      this.UpdateOptions();
    }


    /**
     * <summary>
     * Initialize new instance of the <see cref="HSFExportModel"/> class.
     * See <see cref="HSFExportModel.FilePath"/>
     * parameter description for more info about <paramref name="filePath"/> parameter.
     * </summary>
     */

    public HSFExportModel(string filePath)
        : base(filePath, new HSFOptions())
    {
      this.hsfOptionsModel = this.CreateOptionsModel(filePath);
      this.OptionsModel = this.hsfOptionsModel;
      this.UpdateOptions();
    }
  }
}
