using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using SpinFire.Graphics.Models.Import;
using ZetaLongPaths;
using PerformanceMode = SpinFire.Graphics.Models.Options.ImporterPerformancePresetOptionModel.PerformanceMode;

namespace SpinFire.ViewModels
{
    /// <summary>
    /// The prompt for the importer preset of dropped files: the offered modes, the chosen one,
    /// and whether the prompt is shown again.
    /// </summary>
    public class ImporterPresetPerformanceModeModalViewModel : PropertyChangedBase
    {
        public PresetPerformanceModesList PresetPerformanceModes { get; set; }

        /// <summary>
        /// False when the files are of several formats, so no format's custom options apply.
        /// </summary>
        public bool IsPresetApplicable { get; set; }

        public bool NeverShow { get; set; }
    }

    /// <summary>
    /// One offered preset.
    /// </summary>
    public class PresetPerformanceModeItem
    {
        public PresetPerformanceModeItem(PerformanceMode performanceMode)
        {
            PerformanceMode = performanceMode;
        }

        public PerformanceMode PerformanceMode { get; }
    }

    /// <summary>
    /// The presets offered for files of one format; the current one is the selection.
    /// </summary>
    public class PresetPerformanceModesList : List<PresetPerformanceModeItem>
    {
        public PresetPerformanceModesList(IEnumerable<PerformanceMode> modes)
            : base(modes.Select(m => new PresetPerformanceModeItem(m)))
        {
            CurrentPerformanceMode = this.FirstOrDefault();
        }

        public ZlpContentType FormatType { get; set; }

        public PresetPerformanceModeItem CurrentPerformanceMode { get; set; }

        /// <summary>
        /// Selects the given preset when offered; otherwise the selection stays.
        /// </summary>
        public void SelectPreset(PerformanceMode? performanceMode)
        {
            CurrentPerformanceMode = this.FirstOrDefault(m => m.PerformanceMode == performanceMode) ?? CurrentPerformanceMode;
        }
    }

    public static class PresetUtilities
    {
        /// <summary>
        /// Every preset, custom options included, for files of one format.
        /// </summary>
        public static PresetPerformanceModesList GetPresetPerformanceModes()
        {
            return new PresetPerformanceModesList(System.Enum.GetValues(typeof(PerformanceMode)).Cast<PerformanceMode>());
        }

        /// <summary>
        /// The presets for files of mixed formats: no custom options, which belong to one format.
        /// </summary>
        public static PresetPerformanceModesList GetPassthruPresetPerformanceModes()
        {
            return new PresetPerformanceModesList(System.Enum.GetValues(typeof(PerformanceMode)).Cast<PerformanceMode>().Where(m => m != PerformanceMode.Custom));
        }

        /// <summary>
        /// The format of the importer's files: its first content type.
        /// </summary>
        public static ZlpContentType GetFormatType(this ImportModel importModel)
        {
            return importModel.ContentTypes.FirstOrDefault();
        }
    }

    /// <summary>
    /// The format of files of no single known importer.
    /// </summary>
    public static class FormatType
    {
        public const ZlpContentType Undefined = ZlpContentType.Unknown;
    }
}
