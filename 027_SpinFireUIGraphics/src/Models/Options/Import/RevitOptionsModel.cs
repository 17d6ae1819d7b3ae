/*
 * Adds nothing to ExchangeImportOptionsModel; the constructor only passes the import model, the
 * settings and the key "Revit" to the base.
 */
namespace SpinFire.UI.Graphics.Models.Options.Import
{
  public class RevitOptionsModel :
    ExchangeImportOptionsModel
  {
    public RevitOptionsModel(Models.Import.RevitImportModel revitImportModel,
                             SpinFire.Common.Interfaces.ISettingsWrapper settings)
      : base(revitImportModel, "Revit", settings)
    {
    }
  }
}
