/*
 * Passes a packing run's progress value, step size and completed steps on to a shared progress
 * notifier model, which drives the progress bar.
 */
using SpinFire.Common.Models;
using SpinFire.Geometry.Interfaces;

namespace SpinFire.Graphics.Models.Packing3D;

/// <summary>
/// This class allows notifications from a packing process to go to a progress bar
/// </summary>
public class PackingUpdateNotifier : IPackingUpdater {
    private readonly ProgressNotifierModel _progressNotifierModel;
    public double ProgressValue {
        get => _progressNotifierModel.CurrentProgress;
        set => _progressNotifierModel.CurrentProgress = value;
    }

    public double StepSize {
        get => _progressNotifierModel.ProgressStep;
        set => _progressNotifierModel.ProgressStep = value;
    }

    public void StepCompleted() {
        // Each call reports exactly one completed step to the model.
        _progressNotifierModel.StepCompleted(1);
    }
    
    public PackingUpdateNotifier(ProgressNotifierModel progressNotifierModel) {
        _progressNotifierModel = progressNotifierModel;
        // Construction resets both the progress and the step size on the shared model to zero.
        ProgressValue = 0.0f;
        StepSize = 0.0f;
    }
}
