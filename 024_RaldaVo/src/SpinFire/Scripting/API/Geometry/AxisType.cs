/*
 * Enumerates the three coordinate axes plus None, the zero default.
 */
namespace SpinFire.Scripting.API.Geometry
{
    public enum AxisType
    {
        None,
        X,
        Y,
        Z
    }
}
