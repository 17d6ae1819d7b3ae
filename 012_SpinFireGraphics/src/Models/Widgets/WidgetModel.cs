namespace SpinFire.Graphics.Models.Widgets
{
    /// <summary>
    /// A model that contains properties for a widget.
    /// </summary>
    public abstract class WidgetModel
    {
        /// <summary>
        /// Updates the widget's visual properties.
        /// </summary>
        public abstract void UpdateProperties();

        /// <summary>
        /// The base only stores the flag; subclasses decide what showing or hiding does.
        /// </summary>
        private bool _enabled;

        /// <summary>
        /// Gets or sets whether the widget should be displayed.
        /// </summary>
        public virtual bool Enabled
        {
            get => _enabled;
            set => _enabled = value;
        }

        protected WidgetModel() { }
    }
}
