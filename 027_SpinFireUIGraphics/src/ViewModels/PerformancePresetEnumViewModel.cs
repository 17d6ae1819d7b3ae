/*
 * Enum entry view model for importer performance presets that adds a tooltip looked up from
 * application resources by the preset's name.
 */
using System.Collections.Generic;
using System.Windows;
using SpinFire.Graphics.Models.Options;

namespace SpinFire.UI.Graphics.ViewModels
{
    public class PerformancePresetEnumViewModel : EnumViewModel
    {
        public string ToolTip
        {
            get
            {
                // Key holds the enum value, so it is cast back to read the mode.
                var mode = (ImporterPerformancePresetOptionModel.PerformanceMode)Key;
                switch (mode)
                {
                    case ImporterPerformancePresetOptionModel.PerformanceMode.Low:
                    case ImporterPerformancePresetOptionModel.PerformanceMode.Balanced:
                    case ImporterPerformancePresetOptionModel.PerformanceMode.High:
                    case ImporterPerformancePresetOptionModel.PerformanceMode.Highest:
                    case ImporterPerformancePresetOptionModel.PerformanceMode.Custom:
                        // The resource key is built from the mode name; for example Balanced looks
                        // up "BalancedImporterPerformanceModeToolTip".
                        return Application.Current.TryFindResource($"{mode}ImporterPerformanceModeToolTip").ToString();
                }

                // Any value outside the five listed modes gets an empty tooltip.
                return string.Empty;
            }
        }

        public PerformancePresetEnumViewModel(KeyValuePair<object, string> keyValuePair) : base(keyValuePair)
        {
        }
    }
}
