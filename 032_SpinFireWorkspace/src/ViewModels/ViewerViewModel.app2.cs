using SpinFire.Common.Models;

namespace SpinFire.Workspace.ViewModels
{
    public partial class ViewerViewModel
    {
        /// <summary>
        /// Opening until the viewer process reports the file opened; a cancelled or failed open
        /// closes the viewer.
        /// </summary>
        public OpenFileStatus OpenFileStatus => IsLoaded ? OpenFileStatus.Opened : OpenFileStatus.Opening;
    }
}
