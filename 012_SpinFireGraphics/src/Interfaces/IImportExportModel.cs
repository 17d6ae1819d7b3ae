/*
 * Import or export model: settings wrapper, settable options model, user color list, an unlock
 * flag, name, prefix and display strings, and UpdateOptionModel for a changed option.
 */
using System.Collections.Generic;
using System.Windows.Media;
using SpinFire.Common.Interfaces;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Options;

namespace SpinFire.Graphics.Interfaces
{
	public interface IImportExportModel
	{
		ISettingsWrapper Settings { get; }

		OptionsModel OptionsModel { get; set; }

		List<Color> UserColorsList { get; }

		bool CanOptionsBeUnlocked { get; }

		string DisplayName { get; }

		string ImportDisplayName { get; }

		string Name { get; }

		string Prefix { get; }

		string DescriptionPostfix { get; }

		string DisplayNamePostfix { get; }

		void UpdateOptionModel(OptionModel changedOptionModel);
	}
}
