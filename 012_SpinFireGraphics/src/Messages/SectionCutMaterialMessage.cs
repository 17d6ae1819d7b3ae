/*
 * Carries one on/off flag for section cut material, fixed at construction.
 */
namespace SpinFire.Graphics.Messages
{
    public class SectionCutMaterialMessage
    {
        private readonly bool _isEnabled;
        public bool IsEnabled => _isEnabled;

        public SectionCutMaterialMessage(bool isEnabled)
        {
            this._isEnabled = isEnabled;
        }
    }
}
