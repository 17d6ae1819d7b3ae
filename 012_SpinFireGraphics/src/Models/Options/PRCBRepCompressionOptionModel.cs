/*
 * Enum option over PRCBRepCompression under the name "BRepCompression", with its description taken
 * from application resources.
 */
using System.Windows;

using SpinFire.IO.Options.Export;
using SpinFire.Graphics.Interfaces;

namespace SpinFire.Graphics.Models.Options
{
	public class PRCBRepCompressionOptionModel : EnumOptionModel<PRCBRepCompression>
	{
		/// <summary>
		/// The resource key must exist, because the lookup is converted to text without a null
		/// check.
		/// </summary>
		public override string Description => Application.Current.TryFindResource("ExportBRepCompressionDescription").ToString();

		/// <summary>
		/// Never stored.
		/// </summary>
		public PRCBRepCompressionOptionModel(IImportExportModel exportModel)
			: base(exportModel, "BRepCompression", isStored: false)
		{
		}

		/// <summary>
		/// The caller chooses whether the option is stored and its default for the not-stored case.
		/// </summary>
		public PRCBRepCompressionOptionModel(IImportExportModel importExportModel, bool isStored, PRCBRepCompression defaultNotStoredOptionValue)
			: base(importExportModel, "BRepCompression", isStored, defaultNotStoredOptionValue)
		{
		}
	}
}
