namespace SpinFire.UI.Graphics.Messages
{
    /// <summary>
    /// Carries the option whose folder path changed as a plain object, so receivers must cast it to
    /// the type they expect.
    /// </summary>
    public class FolderPathChangedMessage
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
        /// Initializes a new instance of the <see cref="FolderPathChangedMessage"/> class.
        /// </summary>
        /// <param name="optionModel">The <see cref="OptionViewModel"/> which is dependent on the value</param>
        public FolderPathChangedMessage(object optionModel)
        {
            _optionModel = optionModel;
        }
    }
}
