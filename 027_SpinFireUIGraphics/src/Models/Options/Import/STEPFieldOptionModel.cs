/*
 * An enum option over STEPField under the fixed name "Field", built on a STEP import model with an
 * optional group that defaults to null.
 */
using SpinFire.IO.Options.Import;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
  public class STEPFieldOptionModel : 
    SpinFire.Graphics.Models.Options.EnumOptionModel<STEPField>
  {
    public STEPFieldOptionModel(SpinFire.Graphics.Models.Import.STEPImportModel stepImportModel, string groupName = null)
      : base(stepImportModel, 
             "Field", 
             false, 
             0, 
             0, 
             groupName,
             null)
    {
    }
  }
}
