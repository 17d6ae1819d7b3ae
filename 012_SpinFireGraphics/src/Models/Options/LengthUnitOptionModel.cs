/*
 * Not-stored enum option over LengthUnit, named "LengthUnit".
 */
using SpinFire.Graphics.Interfaces;
using SpinFire.IO.Data.Markups.Linear;

namespace SpinFire.Graphics.Models.Options
{
	public class LengthUnitOptionModel : EnumOptionModel<LengthUnit>
	{
		public LengthUnitOptionModel(IImportExportModel importExportModel)
			: base(importExportModel, "LengthUnit", isStored: false)
		{
		}
	}
}
