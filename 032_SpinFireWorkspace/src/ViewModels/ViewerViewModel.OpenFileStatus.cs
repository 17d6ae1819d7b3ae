using System.Threading.Tasks;
using SpinFire.Common.Models;

namespace SpinFire.Workspace.ViewModels
{
    public partial class ViewerViewModel
    {
        /// <summary>
        /// Completed when the viewer process reports the file opened, failed or cancelled.
        /// </summary>
        private readonly TaskCompletionSource<OpenFileStatus> _openFileCompletion = new TaskCompletionSource<OpenFileStatus>(TaskCreationOptions.RunContinuationsAsynchronously);

        /// <summary>
        /// Opening until the viewer process reports the file opened; a cancelled or failed open
        /// closes the viewer.
        /// </summary>
        public OpenFileStatus OpenFileStatus => IsLoaded ? OpenFileStatus.Opened : OpenFileStatus.Opening;

        /// <summary>
        /// The open's result, once the viewer process has reported it.
        /// </summary>
        public Task<OpenFileStatus> OpenFileResultAsync => _openFileCompletion.Task;
    }
}
