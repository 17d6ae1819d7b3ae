/*
 * Enum option over TessellationChordLimit named "TessellationChordLimitType".
 */
using SpinFire.Graphics.Models.Export;
using SpinFire.Graphics.Models.Import;
using SpinFire.IO.Options;

namespace SpinFire.Graphics.Models.Options
{
	public class TessellationChordLimitTypeOptionModel : EnumOptionModel<TessellationChordLimit>
	{
		/// <summary>
		/// Both constructors pass the same name and false, and accept the same grouping values;
		/// they differ only in whether an import or an export model owns the option.
		/// </summary>
		public TessellationChordLimitTypeOptionModel(ExchangeImportModel exchangeImportModel,
			int groupNumber = default,
			int orderNumberInsideGroup = default,
			string groupName = null)
				: base(exchangeImportModel, "TessellationChordLimitType", false, groupNumber, orderNumberInsideGroup, groupName)
		{
		}

		public TessellationChordLimitTypeOptionModel(ExchangeExportModel exchangeExportModel,
			int groupNumber = default,
			int orderNumberInsideGroup = default,
			string groupName = null)
				: base(exchangeExportModel, "TessellationChordLimitType", false, groupNumber, orderNumberInsideGroup, groupName)
		{
		}
	}
}
