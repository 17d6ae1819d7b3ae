using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Data.Utilities;
using System.ComponentModel;
using SpinFire.Common.Models;

namespace SpinFire.UI.Graphics.Models.Options
{
    /// <summary>
    /// Stores the Font for an AR component
    /// </summary>
    public class FontOptionModel : OptionModel
    {
        /// <summary>
        /// Gets the font value.
        /// </summary>
        public override object Value
        {
            // When stored, the settings hold an invariant string and each read parses a new
            // FontModel. When not stored, the object is returned as it was set.
            get
            {
                if (!IsStored)
                {
                    return base.Value;
                }

                return new FontModel(FontUtilities.CreateFontData((string)base.Value));
            }

            set
            {
                // Stored values go through the FontModel type converter so that reads can parse
                // them back with FontUtilities.
                base.Value = IsStored
                    ? TypeDescriptor.GetConverter(typeof(FontModel)).ConvertToInvariantString(value)
                    : value;
            }
        }

        /// <summary>
        /// Sets the initial value of the option model, which represents the value of the option model upon first initialization.
        /// </summary>
        protected override void SetInitialValue()
        {
            base.SetInitialValue();

            if (this.InitialValue == null)
            {
                return;
            }

            // The stored initial value is a string and is parsed once here, so later comparisons
            // work with FontModel values.
            this.InitialValue = IsStored
                ? new FontModel(FontUtilities.CreateFontData(this.InitialValue.ToString()))
                : this.InitialValue;
        }

        protected override void ConvertValues(Common.Models.OptionModelData optionModel, ref object value, ref object newValue, ref object initialValue)
        {
            // All three strings are parsed the same way, whatever IsStored says.
            value = new FontModel(FontUtilities.CreateFontData(optionModel.Value));
            newValue = new FontModel(FontUtilities.CreateFontData(optionModel.NewValue));
            initialValue = new FontModel(FontUtilities.CreateFontData(optionModel.InitialValue));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref=" FontOptionModel"/> class.
        /// </summary>
        /// <param name="importExportModel">The import export model.</param>
        /// <param name="optionName">Name of the option.</param>
        /// <param name="isStored">if set to <c>true</c> [is stored].</param>
        /// <param name="defaultNotStoredOptionValue">The default not stored option.</param>
        /// <param name="groupName">Name of the group.</param>
        public FontOptionModel(
            IImportExportModel importExportModel,
            string optionName,
            bool isStored = true,
            object defaultNotStoredOptionValue = null,
            string groupName = null) :
                base(importExportModel, optionName, isStored, defaultNotStoredOptionValue, typeof(FontModel), groupName: groupName)
        {
        }
    }
}
