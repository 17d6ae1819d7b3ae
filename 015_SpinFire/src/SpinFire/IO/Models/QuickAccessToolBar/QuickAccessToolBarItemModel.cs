namespace SpinFire.IO.Models.QuickAccessToolBar
{
    /// <summary>
    /// Represents the model for a quick access toolbar item.
    /// </summary>
    public class QuickAccessToolBarItemModel
    {
        private string _Id;
        private bool _IsVisible;

        /// <summary>
        /// Gets or sets the unique identifier (name) for this toolbar item.
        /// This ID typically corresponds to the name of a command in the command manager.
        /// </summary>
        public string Id
        {
            get => _Id;
            set => _Id = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this item is visible in the toolbar.
        /// </summary>
        public bool IsVisible
        {
            get => _IsVisible;
            set => _IsVisible = value;
        }

        /// <summary>
        /// Converts this model instance into a string representation, suitable for user settings storage.
        /// </summary>
        /// <returns>A string containing the data of this model instance.</returns>
        public override string ToString()
        {
            // Stored as "Id|True" or "Id|False"; an Id containing '|', ',' or ';' would break
            // parsing of the settings string.
            return $"{Id}|{IsVisible}";
        }
    }
}
