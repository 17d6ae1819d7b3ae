/*
 * Empty message class with an explicit parameterless constructor; it carries no data.
 */
namespace SpinFire.Common.Messages
{
    public class LicenseStatusChangedMessage
    {
        #region Constructors

        public LicenseStatusChangedMessage()
        {

        }

        #endregion
    }
}
