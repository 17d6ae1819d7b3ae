namespace SpinFire.UI.Graphics.Interfaces
{
    /// <summary>
    /// Marks the option view models that edit a list of items (ListOptionViewModel).
    /// </summary>
    public interface IListOptionViewModel
    {
    }
}
