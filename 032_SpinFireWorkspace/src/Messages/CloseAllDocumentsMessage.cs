/*
 * Bundles four independent boolean flags. Every property is read-write, so a handler can set a
 * flag such as AllClosed on the same instance the sender still holds.
 */
namespace SpinFire.Workspace.Messages
{
    public class CloseAllDocumentsMessage
    {
        private bool allClosed;
        private bool waitSaving;
        private bool saveWithoutMessages;
        private bool licenseTimedOut;

        public bool AllClosed
        {
            get { return this.allClosed; }
            set { this.allClosed = value; }
        }

        public bool WaitSaving
        {
            get { return this.waitSaving; }
            set { this.waitSaving = value; }
        }

        public bool SaveWithoutMessages
        {
            get { return this.saveWithoutMessages; }
            set { this.saveWithoutMessages = value; }
        }

        public bool LicenseTimedOut
        {
            get { return this.licenseTimedOut; }
            set { this.licenseTimedOut = value; }
        }

        /// <summary>
        /// All four flags start false, since the constructor sets nothing and bool fields default
        /// to false.
        /// </summary>
        public CloseAllDocumentsMessage()
        {
        }
    }
}
