namespace SpinFire.Graphics.Models.Sectioning
{
    /// <summary>
    ///     Indicates the type of section operation to perform on a specified set of items.
    /// </summary>
    public enum SectionOperation
    {
        /// <summary>
        /// Declared order sets the implicit values, so inserting a member renumbers those after it.
        /// </summary>
        Selected,
        EnableSectioning,
        FlipSectionOperation,
        SinglePlane,
        TwoPlanes,
        ThreePlanes,
        OffsetSection
    }
}
