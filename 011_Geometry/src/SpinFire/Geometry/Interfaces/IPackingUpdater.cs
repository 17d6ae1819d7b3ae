/*
 * Contract for packing progress: settable progress and step size, plus StepCompleted.
 */
namespace SpinFire.Geometry.Interfaces;

public interface IPackingUpdater {
    double ProgressValue { get; set; }
    double StepSize { get; set; }

    void StepCompleted();
}
