/*
 * Reports whether section cutting is enabled, as one immutable flag.
 */
namespace SpinFire.Graphics.Messages
{
    public class SectionCutToggledMessage
    {
        private readonly bool _isEnabled;
        public bool IsEnabled => _isEnabled;

        public SectionCutToggledMessage(bool isEnabled)
        {
            this._isEnabled = isEnabled;
        }
    }
}
