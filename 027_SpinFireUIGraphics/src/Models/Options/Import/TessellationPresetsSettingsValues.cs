/*
 * Maps each tessellation level, from ExtraLow to ExtraHigh, to a fixed list of eight preset
 * values, one list per level.
 */
using System.Collections.Generic;
using SpinFire.IO.Options;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
    public static class TessellationPresetsSettingsValues
    {
        /// <summary>
        /// The five lists differ only in two entries. The second rises from 50 to 10000. The fourth
        /// is 40 up to Medium, then 30 for High and 20 for ExtraHigh.
        /// </summary>
        static readonly List<object> _values1 = new List<object>() { "Ratio", 50, 10, 40, false, true, 0, false };

        static readonly List<object> _values2 = new List<object>() { "Ratio", 600, 10, 40, false, true, 0, false };

        static readonly List<object> _values3 = new List<object>() { "Ratio", 2000, 10, 40, false, true, 0, false };

        static readonly List<object> _values4 = new List<object>() { "Ratio", 5000, 10, 30, false, true, 0, false };

        static readonly List<object> _values5 =   new List<object>() { "Ratio", 10000, 10, 20, false, true, 0, false };

        /// <summary>
        /// Readonly fixes only the references; the lists are shared, so changing one alters that
        /// preset for every caller.
        /// </summary>
        public static readonly Dictionary<TessellationLevel, List<object>> AdvancedTessellationSettingsByLevel =
            new Dictionary<TessellationLevel, List<object>>()
        {
            {TessellationLevel.ExtraLow, _values1},
            {TessellationLevel.Low, _values2},
            {TessellationLevel.Medium, _values3},
            {TessellationLevel.High, _values4},
            {TessellationLevel.ExtraHigh, _values5},
        };
    }

}
