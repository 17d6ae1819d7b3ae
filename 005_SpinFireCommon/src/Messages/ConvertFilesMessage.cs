/*
 * Carries an array of file paths; the array is kept by reference, not copied.
 */
namespace SpinFire.Common.Messages
{
    public class ConvertFilesMessage
    {
        #region Private

        readonly string[] filePaths;

        #endregion

        public string[] FilePaths => filePaths;

        public ConvertFilesMessage(string[] filePaths)
        {
            this.filePaths = filePaths;
        }
    }
}
