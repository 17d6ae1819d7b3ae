namespace SpinFire.Graphics.Interfaces
{
    /// <summary>
    /// Named item in the view list, either a 3D view or a 2D page.
    /// </summary>
    public interface IViewItemViewModel
    {
        /// <summary>
        /// Gets or sets the name of the 3D view or 2D page.
        /// </summary>
        string Name { get; set; }
    }
}
