/*
 * Carries a read-only file path and an Overwrite flag that starts false and stays settable after
 * the message is built.
 */
namespace SpinFire.Common.Messages
{
    public class ShowFileExistsDialogMessage
    {
        #region Private

        private readonly string filePath;

        #endregion

        public string FilePath => filePath;
        
        public bool Overwrite { get; set; }

        public ShowFileExistsDialogMessage(string filePath)
        {
            this.filePath = filePath;
        }
    }
}
