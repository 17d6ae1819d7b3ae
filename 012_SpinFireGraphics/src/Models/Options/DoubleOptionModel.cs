namespace SpinFire.Graphics.Models.Options;

using System;
using System.Windows;
using Interfaces;

public class DoubleOptionModel : NumericOptionModel
{
   public new double Value
   {
      get => Convert.ToDouble(base.Value);
      set => base.Value = value;
   }

   public new string FormatString
   {
      get => Convert.ToString(base.FormatString);
      set => base.FormatString = value;
   }

   public new double Minimum
   {
      get => Convert.ToDouble(base.Minimum);
      set => base.Minimum = value;
   }

   public new double Maximum
   {
      get => Convert.ToDouble(base.Maximum);
      set => base.Maximum = value;
   }

   public new double Increment
   {
      get => Convert.ToDouble(base.Increment);
      set => base.Increment = value;
   }

   public override object ConvertedValue
   {
      // OptionModel.NewValue falls back to ConvertedValue when no pending value exists, so with
      // this override that fallback reads as a double.
      get => Convert.ToDouble(base.Value);
      set => base.Value = value;
   }

   public new double NewValue
   {
      get => Convert.ToDouble(base.NewValue);
      set => base.NewValue = value;
   }

   /// <summary>
   /// Only the range and format are replaced; Value is neither read nor clamped to the new range.
   /// </summary>
   public void UpdateNumericScale(string formatString, double minimum, double maximum, double increment)
   {
      FormatString = formatString;
      Minimum = minimum;
      Maximum = maximum;
      Increment = increment;
   }

   /// <summary>
   /// The double to decimal casts throw OverflowException for NaN, infinities or values beyond the
   /// decimal range.
   /// </summary>
   public DoubleOptionModel(IImportExportModel importExportModel, string optionName, bool allowSpin, string formatString, double minimum, double maximum, double increment, bool mouseWheelActiveOnFocus, bool selectAllOnGotFocus,
      bool showButtonSpinner, TextAlignment textAlignment, bool isStored = true, object defaultNotStoredOptionValue = null, int groupNumber = 0, int orderNumberInsideGroup = 0, string groupName = null, string presetGroupName = null) : 
         base(importExportModel, optionName, allowSpin, formatString, (decimal)minimum, (decimal)maximum, (decimal)increment, mouseWheelActiveOnFocus, selectAllOnGotFocus, showButtonSpinner, textAlignment, isStored, 
         defaultNotStoredOptionValue, typeof(double), groupNumber, orderNumberInsideGroup, groupName, presetGroupName)
   {
   }
}
