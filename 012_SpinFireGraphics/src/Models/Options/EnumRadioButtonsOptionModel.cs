/*
 * Enum option that adds two captions, MinDisplayName and MaxDisplayName, resolved from application
 * resources on each read using keys given to the constructor.
 */
using System.Windows;

using SpinFire.Graphics.Interfaces;

namespace SpinFire.Graphics.Models.Options
{
	public class EnumRadioButtonsOptionModel<TOptionValueType> : EnumOptionModel<TOptionValueType>, IEnumRadioButtonsOptionModel
	{
		private readonly string _minDisplayName;
		private readonly string _maxDisplayName;

		/// <summary>
		/// The resource key must exist, because the lookup result is converted to text without a
		/// null check.
		/// </summary>
		public string MinDisplayName => Application.Current.TryFindResource(_minDisplayName).ToString();

		public string MaxDisplayName => Application.Current.TryFindResource(_maxDisplayName).ToString(); 

		#region .Ctor

		/// <summary>
		/// Enum-backed and never stored.
		/// </summary>
		public EnumRadioButtonsOptionModel(IImportExportModel importExportModel,
			string optionName,
			string minName,
			string maxName)
			: base(importExportModel: importExportModel, optionName: optionName, isStored: false)
		{
			this._minDisplayName = minName;
			this._maxDisplayName = maxName;
		}

		/// <summary>
		/// The items are an integer sequence built from startValue, valuesCount and increment
		/// rather than enum members.
		/// </summary>
		public EnumRadioButtonsOptionModel(IImportExportModel importExportModel,
			string optionName,
			int startValue,
			int valuesCount,
			int increment,
			string minName,
			string maxName)
			: base(importExportModel: importExportModel, optionName: optionName, startValue: startValue, valuesCount: valuesCount, increment: increment)
		{
			this._minDisplayName = minName;
			this._maxDisplayName = maxName;
		}

		#endregion
	}
}
