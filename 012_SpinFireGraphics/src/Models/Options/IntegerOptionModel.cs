/*
 * Integer option over NumericOptionModel that passes typeof(int) as the option type, hides the
 * object-typed value and bounds behind int-typed properties, and adds a ShowLabel flag.
 */
using System;
using System.Windows;
using SpinFire.Graphics.Interfaces;

namespace SpinFire.Graphics.Models.Options
{
	public class IntegerOptionModel : NumericOptionModel
	{
		private bool _showLabel;

		#region Properties

		public int Value
		{
			// Convert.ToInt32 accepts any convertible numeric value or text and reads null as 0.
			get => Convert.ToInt32(base.Value);
			set => base.Value = value;
		}

		public string FormatString
		{
			get => Convert.ToString(base.FormatString);
			set => base.FormatString = value;
		}
	
		/// <summary>
		/// The setter stores a boxed int, so Minimum, Maximum and Increment keep the int type this
		/// class reads back.
		/// </summary>
		public int Minimum
		{
			get => Convert.ToInt32(base.Minimum);
			set => base.Minimum = value;
		}

		public int Maximum
		{
			get => Convert.ToInt32(base.Maximum);
			set => base.Maximum = value;
		}

		public int Increment
		{
			get => Convert.ToInt32(base.Increment);
			set => base.Increment = value;
		}

		public int NewValue
		{
			// base.NewValue must hold a boxed int. A null assigned through the base property
			// becomes Minimum, which this class sets as an int.
			get => (int)base.NewValue;
			set => base.NewValue = value;
		}

		public bool ShowLabel
		{
			get => _showLabel;
			set => _showLabel = value;
		}

		#endregion
		
		#region .Ctor

		/// <summary>
		/// Passes null for the preset group name.
		/// </summary>
		public IntegerOptionModel(IImportExportModel importExportModel,
			string optionName,
			bool allowSpin,
			string formatString,
			int minimum,
			int maximum,
			int increment,
			bool mouseWheelActiveOnFocus,
			bool selectAllOnGotFocus,
			bool showButtonSpinner,
			TextAlignment textAlignment,
			bool isStored = true,
			object defaultNotStoredOptionValue = null,
			int groupNumber = default,
			int orderNumberInsideGroup = default,
			string groupName = null,
			bool showLabel = false)
				: base(importExportModel,
					optionName,
					allowSpin,
					formatString,
					minimum,
					maximum,
					increment,
					mouseWheelActiveOnFocus,
					selectAllOnGotFocus,
					showButtonSpinner,
					textAlignment,
					isStored,
					defaultNotStoredOptionValue,
					typeof(int),
					groupNumber,
					orderNumberInsideGroup,
					groupName,
					null)
		{
			ShowLabel = showLabel;
		}

		#endregion
	}
}
