/*
 * Pairs an ImportModel with a performance mode from ImporterPerformancePresetOptionModel. Both are
 * public mutable fields, so either can be replaced after construction.
 */
using SpinFire.Graphics.Models.Options;
using SpinFire.Graphics.Models.Import;

namespace SpinFire.Workspace.Messages
{
    public class LoadWithPresetMessage
    {
        public ImportModel ImportModel;

        public ImporterPerformancePresetOptionModel.PerformanceMode Mode;

        public LoadWithPresetMessage(ImportModel importModel, SpinFire.Graphics.Models.Options.ImporterPerformancePresetOptionModel.PerformanceMode mode)
        {
            ImportModel = importModel;
            Mode = mode;
        }
    }
}
