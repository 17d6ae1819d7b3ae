/*
 * Boolean option that passes typeof(bool) to OptionModel and exposes typed views over the base
 * object values.
 */
using System;

using SpinFire.Graphics.Interfaces;

namespace SpinFire.Graphics.Models.Options
{
	public class BoolOptionModel : OptionModel
	{
		#region Properties

		public bool Value
		{
			// Convert.ToBoolean accepts a boxed bool or its text, and reads a null base value as
			// false.
			get => Convert.ToBoolean(base.Value);
			set => base.Value = value;
		}

		public bool NewValue
		{
			// A direct unboxing cast, unlike Value, so base.NewValue must hold a boxed bool.
			get => (bool)base.NewValue;
			set => base.NewValue = value;
		}

		#endregion

		#region .Ctor

		public BoolOptionModel(IImportExportModel importExportModel,
			string optionName,
			bool isStored = true,
			object defaultNotStoredOptionValue = null,
			int groupNumber = default,
			int orderNumberInsideGroup = default,
			string groupName = null,
			string presetGroupName = null)
				: base(importExportModel, optionName, isStored, defaultNotStoredOptionValue, typeof(bool), groupNumber, orderNumberInsideGroup, groupName, presetGroupName)
		{
		}

		#endregion
	}
}
