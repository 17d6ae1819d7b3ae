using System;
using SpinFire.Graphics;
using SpinFire.Graphics.Utilities;

namespace ScriptsLibrary.CSharpScripts.Units
{
    public enum UnitsCategory
    {
        Length,
        Area,
        Volume,
        Weight
    }

    /// <summary>
    /// Turns values in model units into the units shown by <see cref="Graphics3DModel"/> (its length unit,
    /// weight unit and decimal places), through the graphics model's own conversions. Weights come in the
    /// shown weight unit already.
    /// </summary>
    public static class UnitsConverter
    {
        public static Graphics3DModel Graphics3DModel { get; set; }

        public static double ConvertToDefaultUnit(UnitsCategory category, double value)
        {
            Graphics3DModel model = Graphics3DModel;
            switch (category)
            {
                case UnitsCategory.Length: return model.ConvertLengthFromDefaultToActiveUnit(value);
                case UnitsCategory.Area: return model.ConvertAreaFromDefaultToSpecifiedUnit(value, model.LengthUnit);
                case UnitsCategory.Volume: return model.ConvertVolumeFromDefaultToSpecifiedUnit(value, model.LengthUnit);
                default: return value;
            }
        }

        public static string ConvertToSelectedFormattedValue(UnitsCategory category, double value)
        {
            Graphics3DModel model = Graphics3DModel;
            switch (category)
            {
                case UnitsCategory.Length: return model.GetDisplayLength(value, true, false);
                case UnitsCategory.Area: return model.GetDisplayArea(value, true, false);
                case UnitsCategory.Volume:
                    string text = MarkupUtilities.FormatVolume(model, value);
                    return text.Substring(text.IndexOf(" = ", StringComparison.Ordinal) + 3);
                default: return $"{value.ToString("F" + model.DecimalPlaces)} {model.WeightUnit.GetAbbreviation()}";
            }
        }
    }
}
