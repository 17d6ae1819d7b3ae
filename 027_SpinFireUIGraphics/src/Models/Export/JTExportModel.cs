/*
 * Extends the JT export model with a JTOptionsModel that holds the user-editable settings, and
 * copies them into the base Options object. SaveFilePath is stored on the options model. The
 * constructor creates that model, installs it as OptionsModel and syncs once. UpdateOptionModel
 * syncs again after the base has handled each change.
 */
namespace SpinFire.UI.Graphics.Models.Export
{
  using global::SpinFire.Common.Interfaces;
  using global::SpinFire.Graphics.Models;
  using global::SpinFire.Graphics.Models.Export;
  using global::SpinFire.Graphics.Models.Options;
  using global::SpinFire.UI.Graphics.Models.Options.Export;
  using global::SpinFire.IO.Options.Export;
  using System;

  public class JTExportModel : global::SpinFire.Graphics.Models.Export.JTExportModel
  {
    /// <summary>
    /// An <see cref="JTOptionsModel"/> instance used for export to JT file
    /// </summary>
    private readonly JTOptionsModel jtOptionsModel;


    /// <inheritdoc/>
    public override string SaveFilePath
    {
      get
      {
        return this.jtOptionsModel.SaveFilePath;
      }
      set
      {
        this.jtOptionsModel.SaveFilePath = value;
      }
    }


    private void UpdateOptions()
    {
      this.Options.Content = this.jtOptionsModel.Content;
      // The version is carried across by member name, not by numeric value. The model's value is
      // turned into its name and parsed as a JTVersion, so a name missing from JTVersion makes
      // Enum.Parse throw ArgumentException.
      this.Options.JTVersion = (JTVersion)Enum.Parse(typeof(JTVersion), this.jtOptionsModel.Version.ToString());
      this.Options.OnlyVisible = this.jtOptionsModel.OnlyVisible;
      this.Options.PMI = this.jtOptionsModel.PMI;
    }


    private JTOptionsModel CreateOptionsModel(string filePath)
    {
      return new JTOptionsModel(filePath, this);
    }
    

    /// <inheritdoc/>
    public override void UpdateOptionModel(OptionModel changedOptionModel)
    {
      base.UpdateOptionModel(changedOptionModel);
      this.UpdateOptions();
    }


    /**
     * <summary>
     * Initialize new instance of the <see cref="JTExportModel"/> class.
     * See <see cref="global::SpinFire.Graphics.Models.Export.JTExportModel.FilePath"/>
     * parameter description for more info about <paramref name="filePath"/> parameter.
     * </summary>
     */

    public JTExportModel(string filePath)
        : base(filePath, new JTOptions())
    {
      // This must come before UpdateOptions, which reads from this field.
      this.jtOptionsModel = this.CreateOptionsModel(filePath);
      this.OptionsModel = this.jtOptionsModel;
      this.UpdateOptions();
    }
  }
}
