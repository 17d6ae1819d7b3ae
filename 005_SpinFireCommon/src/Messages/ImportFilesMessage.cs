/*
 * Carries an array of file paths, held by reference exactly as the sender passed it.
 */
namespace SpinFire.Common.Messages
{
    public class ImportFilesMessage
    {        
        #region Private

        private readonly string[] filePaths;

        #endregion

        public string[] FilePaths => filePaths;

        public ImportFilesMessage(string[] filePaths)
        {
            this.filePaths = filePaths;
        }
    }
}
