/*
 * Carries one flag telling whether import is enabled; unlike some messages, it has no default
 * value.
 */
namespace SpinFire.Common.Messages
{
    public class ImportEnableMessage
    {
        #region Private

        readonly bool isEnabled;

        #endregion

        public bool IsEnabled => isEnabled;

        public ImportEnableMessage(bool isEnabled)
        {
            this.isEnabled = isEnabled;
        }
    }
}
