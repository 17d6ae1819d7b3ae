namespace SpinFire.UI.Graphics.Models.Geometry
{
    /// <summary>
    /// Enum that defines axis type
    /// </summary>
    public enum AxisType
    {
        /// <summary>
        /// None is declared first, so default(AxisType) is None.
        /// </summary>
        None,
        X,
        Y,
        Z,
    }
}
