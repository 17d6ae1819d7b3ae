namespace SpinFire.UI.Graphics.Interfaces
{
    /// <summary>
    /// Interface that provides ability to control enum checkbox list option model.
    /// Implement this interface if developer needs to customize the view of enum checkbox list option UI.
    /// </summary>
    public interface IEnumCheckboxListOptionModel
    {
        /// <summary>
        /// The title key is an object, while description and category keys are strings.
        /// </summary>
        string GetItemTitle(object key);

        string GetItemDescription(string key);

        string GetItemCategory(string key);
    }
}
