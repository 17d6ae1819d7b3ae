/*
 * Abstract base for numeric options that holds spin-box settings: spin permission, format, bounds,
 * step, mouse-wheel and focus behaviour, spinner visibility and text alignment. The constructor
 * sets them all once. Bounds and step are plain objects, so each subclass decides their numeric
 * type.
 */
using System;
using System.Windows;

using SpinFire.Graphics.Interfaces;

namespace SpinFire.Graphics.Models.Options
{
	public abstract class NumericOptionModel: OptionModel
	{
		#region Fields

		/// <summary>
		/// Plain backing fields with no validation; nothing checks Minimum against Maximum.
		/// </summary>
		private bool _allowSpin;
		private string _formatString;
		private object _minimum;
		private object _maximum;
		private object _increment;
		private bool _mouseWheelActiveOnFocus;
		private bool _selectAllOnGotFocus;
		private bool _showButtonSpinner;
		private TextAlignment _textAlignment;

		#endregion

		#region Properties

		public bool AllowSpin
		{
			get => _allowSpin;
			private set => _allowSpin = value;
		}

		/// <summary>
		/// The setter is protected, like those of Minimum, Maximum and Increment, so subclasses can
		/// change these four; the other settings keep their constructor values.
		/// </summary>
		public string FormatString
		{
			get => _formatString;
			protected set => _formatString = value;
		}
		
		/// <summary>
		/// Typed as object, so callers must convert it to the subclass's numeric type.
		/// </summary>
		public object Minimum
		{
			get => _minimum;
			protected set => _minimum = value;
		}
		
		public object Maximum
		{
			get => _maximum;
			protected set => _maximum = value;
		}
		
		public object Increment
		{
			get => _increment;
			protected set => _increment = value;
		}
		
		public bool MouseWheelActiveOnFocus
		{
			get => _mouseWheelActiveOnFocus;
			private set => _mouseWheelActiveOnFocus = value;
		}
		
		public bool SelectAllOnGotFocus
		{
			get => _selectAllOnGotFocus;
			private set => _selectAllOnGotFocus = value;
		}
		
		public bool ShowButtonSpinner
		{
			get => _showButtonSpinner;
			private set => _showButtonSpinner = value;
		}
		
		public TextAlignment TextAlignment
		{
			get => _textAlignment;
			private set => _textAlignment = value;
		}

		public override object NewValue
		{
			get => base.NewValue;
			// A null new value is replaced by Minimum; for example, with Minimum 0 a null
			// assignment stores 0.
			set => base.NewValue = value ?? Minimum;
		}

		#endregion

		#region .Ctor

		/// <summary>
		/// notStoredOptionType goes to the same base parameter where other options pass their
		/// option type.
		/// </summary>
		protected NumericOptionModel(IImportExportModel importExportModel,
			string optionName,
			bool allowSpin,
			string formatString,
			object minimum,
			object maximum,
			object increment,
			bool mouseWheelActiveOnFocus,
			bool selectAllOnGotFocus,
			bool showButtonSpinner,
			TextAlignment textAlignment,
			bool isStored = true,
			object defaultNotStoredOptionValue = null,
			Type notStoredOptionType = null,
			int groupNumber = default,
			int orderNumberInsideGroup = default,
			string groupName = null,
			string presetGroupName = null)
				: base(importExportModel, optionName, isStored, defaultNotStoredOptionValue, notStoredOptionType, groupNumber, orderNumberInsideGroup, groupName, presetGroupName)
		{
			AllowSpin = allowSpin;
			FormatString = formatString;
			Minimum = minimum;
			Maximum = maximum;
			Increment = increment;
			MouseWheelActiveOnFocus = mouseWheelActiveOnFocus;
			SelectAllOnGotFocus = selectAllOnGotFocus;
			ShowButtonSpinner = showButtonSpinner;
			TextAlignment = textAlignment;
		}

		#endregion
	}
}
