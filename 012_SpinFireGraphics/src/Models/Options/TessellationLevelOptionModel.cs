/*
 * Enum option for TessellationLevel under the fixed option name "TessellationLevel", bound to
 * either an Exchange import or an Exchange export model. The false argument selects
 * sortDictionaryByValue in the base overload, so the option stays stored.
 */
namespace SpinFire.Graphics.Models.Options;

using Import;
using Export;
using IO.Options;

public class TessellationLevelOptionModel : EnumOptionModel<TessellationLevel>
{
   public TessellationLevelOptionModel(ExchangeImportModel exchangeImportModel, int groupNumber = 0, int orderNumberInsideGroup = 0, string groupName = null, string presetGroupName = null) :
      base(exchangeImportModel, "TessellationLevel", false, groupNumber, orderNumberInsideGroup, groupName, presetGroupName)
   {
   }

   public TessellationLevelOptionModel(ExchangeExportModel exchangeExportModel, int groupNumber = 0, int orderNumberInsideGroup = 0, string groupName = null, string presetGroupName = null) : 
      base(exchangeExportModel, "TessellationLevel", false, groupNumber, orderNumberInsideGroup, groupName, presetGroupName)
   {
   }
}
