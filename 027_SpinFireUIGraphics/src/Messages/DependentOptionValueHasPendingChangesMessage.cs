namespace SpinFire.UI.Graphics.Messages
{
    /// <summary>
    /// Sent when an option whose value another option depends on has unsaved changes; the option is
    /// carried as a plain object and receivers must cast it.
    /// </summary>
    public class DependentOptionValueHasPendingChangesMessage
    {
        private readonly object _optionModel;

        public object OptionModel
        {
            get
            {
                return _optionModel;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DependentOptionValueHasPendingChangesMessage"/> class.
        /// </summary>
        /// <param name="optionModel">The <see cref="OptionViewModel"/> which is dependent on the value</param>
        public DependentOptionValueHasPendingChangesMessage(object optionModel)
        {
            _optionModel = optionModel;
        }
    }
}
