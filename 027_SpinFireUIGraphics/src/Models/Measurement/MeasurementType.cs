namespace SpinFire.UI.Graphics.Models.Measurement
{
    /// <summary>
    /// The measurements whose names are the resource keys of their display names.
    /// </summary>
    public enum MeasurementType
    {
        EdgeLength,
        DistanceBetweenTwoSurfaces,
        BoundaryAreaByEdges,
        BoundaryAreaByVertices,
        BoundaryCenterByEdges
    }
}
