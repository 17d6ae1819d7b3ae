using System;
using System.Collections.Generic;
using System.Linq;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Markups.Linear;

namespace SpinFire.Graphics.Managers
{
    /// <summary>Reads Exchange entities for the import: the length unit a model is drawn in.</summary>
    public static partial class ExchangeUtilities
    {
        /// <summary>Millimetres per unit of each length unit.</summary>
        private static readonly Dictionary<LengthUnit, double> MillimetresPerUnit = new Dictionary<LengthUnit, double>
        {
            { LengthUnit.Nanometers, 1e-6 }, { LengthUnit.Micrometers, 1e-3 }, { LengthUnit.Millimeters, 1 },
            { LengthUnit.Centimeters, 10 }, { LengthUnit.Meters, 1000 }, { LengthUnit.Kilometers, 1e6 },
            { LengthUnit.MicroInches, 25.4e-6 }, { LengthUnit.Mils, 25.4e-3 }, { LengthUnit.Inches, 25.4 },
            { LengthUnit.Feet, 304.8 }, { LengthUnit.Yards, 914.4 }, { LengthUnit.Miles, 1609344 }
        };

        /// <summary>
        /// The length unit of the model: the unit whose size in millimetres is the model's unit
        /// (within a millionth); Unknown and false when no unit has that size or the entity is unknown.
        /// </summary>
        public static bool GetLengthUnitFromExchangeEntity(IntPtr model, out LengthUnit lengthUnit)
        {
            lengthUnit = LengthUnit.Unknown;
            if (!ExchangeEntityUtilities.GetModelUnit(model, out var modelUnit))
            {
                return false;
            }
            var match = MillimetresPerUnit.Where(unit => Math.Abs(unit.Value - modelUnit) <= unit.Value * 1e-6).Select(unit => (LengthUnit?)unit.Key).FirstOrDefault();
            lengthUnit = match ?? LengthUnit.Unknown;
            return match.HasValue;
        }
    }
}
