/*
 * Packing outcome codes; Successful is 0, so a default Code reads as Successful, not None.
 */
namespace SpinFire.Geometry.Algorithms.Packing3D;

public static class PackingResult {
    public enum Code {
        Successful,
        Cancelled,
        SelectedPartsNotValid,
        TooManyParts,
        FailedToPackAnyParts,
        SimulationTooLarge,

        NoOrientations,
        PhysXSimulationFailed,
        None,
    }
}
