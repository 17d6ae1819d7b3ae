/*
 * Carries one immutable enabled flag describing the sectioning status.
 */
namespace SpinFire.Graphics.Messages
{
    public class SectionStatusMessage
    {
        private readonly bool _isEnabled;
        public bool IsEnabled => _isEnabled;

        public SectionStatusMessage(bool isEnabled)
        {
            _isEnabled = isEnabled;
        }
    }
}
