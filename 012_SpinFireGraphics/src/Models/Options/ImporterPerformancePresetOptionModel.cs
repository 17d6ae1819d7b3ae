/*
 * Offers an importer performance preset as an enum option that is not saved, whose value starts at
 * the mode the caller passes in. Its items get their resource keys from this class's own pattern,
 * and they are reordered into a fixed sequence instead of the order the base class supplies.
 */
using System.Collections.Generic;
using System.Linq;
using SpinFire.Graphics.Interfaces;

namespace SpinFire.Graphics.Models.Options;

/// <summary>
/// 
/// <remarks>
/// see also this, and similar classes: <see cref="PerformanceModeOptionModel"/>
/// </remarks>
/// </summary>
public class ImporterPerformancePresetOptionModel : EnumOptionModel<ImporterPerformancePresetOptionModel.PerformanceMode> {
    
    #region | Property |

    /// <summary>
    /// Pattern with a {0} placeholder that the base class fills when it builds the resource key for
    /// each item.
    /// </summary>
    protected override string EnumItemNameResourceKeyPattern => "{0}ImporterPerformanceMode";

    #endregion

    #region | Behavior |

    /// <summary>
    /// Builds a new dictionary by inserting entries in the order Low, Balanced, High, Highest,
    /// Custom. Any entry whose key is not one of these five modes is dropped.
    /// </summary>
    protected override Dictionary<object, string> SortDictionary(Dictionary<object, string> enumItemByObject) {
        
        // sort the enums in desired order
        List<PerformanceMode> performanceModes = new();
        performanceModes.Add(PerformanceMode.Low);
        performanceModes.Add(PerformanceMode.Balanced);
        performanceModes.Add(PerformanceMode.High);
        performanceModes.Add(PerformanceMode.Highest);
        performanceModes.Add(PerformanceMode.Custom);
        
        var sortedDictionary = new Dictionary<object, string>();

        foreach (var performanceMode in performanceModes) {
            // For a dictionary, FirstOrDefault returns a default pair with a null key when nothing
            // matches. A mode missing from the input is then skipped by the check below instead of
            // throwing.
            var resourceKeyAndTextPair = enumItemByObject.FirstOrDefault(kvp => kvp.Key.Equals(performanceMode));

            if (resourceKeyAndTextPair.Key != null) {
                sortedDictionary.Add(resourceKeyAndTextPair.Key, resourceKeyAndTextPair.Value);
            }
        }
        
        return sortedDictionary;
    }

    #endregion

    public enum PerformanceMode { Low, Balanced, High, Highest, Custom }

    /// <summary>
    /// Since isStored is false, the mode passed here serves as the option's value in place of a
    /// saved one.
    /// </summary>
    public ImporterPerformancePresetOptionModel(IImportExportModel importExportModel, PerformanceMode performanceMode)
    : base (
        importExportModel: importExportModel,
        optionName: "ImporterPerformancePreset",
        isStored: false,
        defaultNotStoredOptionValue: performanceMode) 
    { }
}
