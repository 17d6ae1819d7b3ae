/*
 * Converts lengths between the interactive image units and UnitsNet Length values. Pixels are
 * treated as inches scaled by TemplatesEditorUtilities.DpiX, Inches map to inches, and any other
 * unit is taken as centimeters.
 */
namespace SpinFire.Graphics.Utilities
{
    using System;
    using SpinFire.Common.Utilities;
    using UnitsNet;

    public static class InteractiveImageUnitUtilities
    {
        /// <summary>
        /// Pixels become inches by dividing by DpiX. For example, if DpiX were 96, 192 pixels would
        /// give 2 inches.
        /// </summary>
        public static Length ToLength(this double value, InteractiveImageUnits interactiveImageUnit)
        {
            return interactiveImageUnit == InteractiveImageUnits.Pixels
                       ? Length.From(value / TemplatesEditorUtilities.DpiX, UnitsNet.Units.LengthUnit.Inch)
                       : Length.From(value, interactiveImageUnit.ToLengthUnit());
        }

        /// <summary>
        /// Reverses ToLength for the same unit, then rounds to roundDigitsNumber decimal places.
        /// </summary>
        public static double ToDouble(this Length length, InteractiveImageUnits interactiveImageUnit, int roundDigitsNumber)
        {
            var value = interactiveImageUnit == InteractiveImageUnits.Pixels
                            ? length.ToPixels()
                            : length.As(interactiveImageUnit.ToLengthUnit());

            return Math.Round(value, roundDigitsNumber);
        }

        private static UnitsNet.Units.LengthUnit ToLengthUnit(this InteractiveImageUnits interactiveImageUnit)
            => interactiveImageUnit == InteractiveImageUnits.Inches ? UnitsNet.Units.LengthUnit.Inch : UnitsNet.Units.LengthUnit.Centimeter;

        public static double ToPixels(this double value, InteractiveImageUnits interactiveImageUnit)
        {
            return ToLength(value, interactiveImageUnit).ToPixels();
        }

        public static double ToPixels(this Length value)
        {
            return value.As(UnitsNet.Units.LengthUnit.Inch) * TemplatesEditorUtilities.DpiX;
        }
    }
}
