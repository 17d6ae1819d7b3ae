/*
 * Three ImportConfigurationModel subclasses each keep the import option they were built from, and
 * the linked and composite ones also keep an enumerator. The remaining arguments pass unchanged to
 * the base constructor.
 */
namespace SpinFire.Graphics.Models.Import
{
	using SpinFire.Exchange;
	using SpinFire.IO.Options;
	using SpinFire.LinearAlgebra.Primitives;

	internal class LinkedImportConfigurationModel : ImportConfigurationModel
	{
		public LinkedImportOption Host { get; }

		public LinkedImportEnumerator Enumerator { get; }

		/// <summary>
		/// The base format comes from option.Format, so callers do not pass it separately.
		/// </summary>
		public LinkedImportConfigurationModel(ImportConfigurationsModel importConfigurationsModel, DocumentType type, string[] paths, int languageIndex, LinkedImportOption option, LinkedImportEnumerator enumerator) : base(importConfigurationsModel, type, paths, option.Format, languageIndex)
		{
			this.Host = option;
			this.Enumerator = enumerator;
		}
	}

	internal class ExtendedImportConfigurationModel : ImportConfigurationModel
	{
		public ExtendedImportOption Source { get; }

		/// <summary>
		/// Unlike the other two variants, the format is passed in explicitly rather than read from
		/// the option.
		/// </summary>
		public ExtendedImportConfigurationModel(ImportConfigurationsModel importConfigurationsModel, DocumentType type, string[] paths, string format, int languageIndex, ExtendedImportOption option) : base(importConfigurationsModel, type, paths, format, languageIndex)
		{
			this.Source = option;
		}
	}

	internal class CompositeImportConfigurationModel : ImportConfigurationModel
	{
		public CompositeImportOption Primary { get; }

		public CompositeImportEnumerator Enumerator { get; }

		/// <summary>
		/// As with the linked variant, the base format is taken from option.Format.
		/// </summary>
		public CompositeImportConfigurationModel(ImportConfigurationsModel importConfigurationsModel, DocumentType type, string[] paths, int languageIndex, CompositeImportOption option, CompositeImportEnumerator enumerator) : base(importConfigurationsModel, type, paths, option.Format, languageIndex)
		{
			this.Primary = option;
			this.Enumerator = enumerator;
		}
	}
}
