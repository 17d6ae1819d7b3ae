/*
 * An enum option registered under the fixed name "SessionColor". The caller supplies only the
 * ProEngineerCreo import model and an optional group, which defaults to null.
 */
using SpinFire.IO.Options.Import;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
  public class ProEngineerCreoSessionColorOptionModel : 
    SpinFire.Graphics.Models.Options.EnumOptionModel<ProEngineerCreoSessionColor>
  {
    public ProEngineerCreoSessionColorOptionModel(
      SpinFire.Graphics.Models.Import.ProEngineerCreoImportModel proEngineerCreoImportModel,
      string                                            groupName = null)
      : base(proEngineerCreoImportModel,
             "SessionColor",
             false, 
             0, 
             0, 
             groupName,
             null)
    {
    }
  }
}
