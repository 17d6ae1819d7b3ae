using Caliburn.Micro;
using SpinFire.Graphics.Models.Import;
using SpinFire.UI.Options.ViewModels;
using PerformanceMode = SpinFire.Graphics.Models.Options.ImporterPerformancePresetOptionModel.PerformanceMode;

namespace SpinFire.ViewModels
{
    /// <summary>
    /// The presets prompt of one importer: the preset offered for its files (with the value it
    /// stands for) and the number of files it applies to; the importers' settings page receives
    /// the choice. Its Parent is the owning window, if any.
    /// </summary>
    public class PresetsPromptViewModel : Screen
    {
        public PresetsPromptViewModel(IEventAggregator events, ImportersViewModel importersViewModel, ImportModel importModel, PerformanceMode performanceMode, string value, int totalFiles)
        {
            ImportersViewModel = importersViewModel;
            ImportModel = importModel;
            PerformanceMode = performanceMode;
            Value = value;
            TotalFiles = totalFiles;
        }

        public ImportersViewModel ImportersViewModel { get; }

        public ImportModel ImportModel { get; }

        public PerformanceMode PerformanceMode { get; set; }

        public string Value { get; }

        public int TotalFiles { get; }
    }
}
