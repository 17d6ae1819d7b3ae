/*
 * An abstract base holding whether to show a popup and its text. Only subclasses can build it,
 * through the protected constructor.
 */
namespace SpinFire.Graphics.Messages
{
    public abstract class UpdatePopupMessage
    {
        private readonly bool _showPopup;
        private readonly string _contentString;

        public bool ShowPopup => _showPopup;
        public string ContentString => _contentString;

        protected UpdatePopupMessage(bool showPopup, string contentString)
        {
            this._showPopup = showPopup;
            this._contentString = contentString;
        }
    }
}
