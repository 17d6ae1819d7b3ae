/*
 * Models an option whose value is a WPF Color. Reads of Value go through Convert.ChangeType,
 * SetInitialValue converts the initial value once the base has set it, and ConvertValues parses
 * the three text fields of OptionModelData with ColorConverter.
 */
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Options;
using System;
using System.Windows.Media;

namespace SpinFire.UI.Graphics.Models.Options
{
    public class ColorOptionModel : OptionModel
    {
        public new System.Windows.Media.Color Value
        {
            get
            {
                // Convert.ChangeType returns a value that is not IConvertible unchanged only when
                // it already is a Color, so a base value of any other type throws
                // InvalidCastException here.
                return (System.Windows.Media.Color)Convert.ChangeType(base.Value, typeof(System.Windows.Media.Color));
            }
            set
            {
                base.Value = value;
            }
        }

        /// <summary>
        /// Sets the initial value of the option model, which represents the value of the option model upon first initialization.
        /// </summary>
        protected override void SetInitialValue()
        {
            // Runs first because the base fills InitialValue, which the null check and conversion
            // below read.
            base.SetInitialValue();

            if (this.InitialValue == null)
            {
                return;
            }

            this.InitialValue = (System.Windows.Media.Color)Convert.ChangeType(this.InitialValue, typeof(Color));
        }

        protected override void ConvertValues(Common.Models.OptionModelData optionModel, ref object value, ref object newValue, ref object initialValue)
        {
            // ColorConverter turns text such as "#FF0000FF" into a Color, and each of the three
            // fields is parsed on its own.
            value = ColorConverter.ConvertFromString(optionModel.Value);
            newValue = ColorConverter.ConvertFromString(optionModel.NewValue);
            initialValue = ColorConverter.ConvertFromString(optionModel.InitialValue);
        }

        public ColorOptionModel(IImportExportModel importExportModel, string optionName, bool isStored = true, object defaultNotStoredOptionValue = null, string groupName = null) :
            base(importExportModel, optionName, isStored, defaultNotStoredOptionValue, typeof(System.Windows.Media.Color), groupName: groupName)
        {
        }
    }
}
