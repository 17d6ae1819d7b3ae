using System.Linq;
using System.Windows;
using SpinFire.Common.Utilities;

namespace SpinFire.Common.ViewModels
{
    /// <summary>
    /// One folder row of the folder path dialog; a row must name an existing folder that no other
    /// row of the dialog names.
    /// </summary>
    public class PathOptionViewModel : ValidatingViewModel
    {
        private string path;

        /// <summary>
        /// Used by the dialog's grid for its new-item row; the dialog sets the parent later.
        /// </summary>
        public PathOptionViewModel() : this(string.Empty, null)
        {
        }

        public PathOptionViewModel(string path, FolderPathDialogViewModel parent)
        {
            this.path = path;
            Parent = parent;
        }

        public FolderPathDialogViewModel Parent { get; set; }

        public string Path
        {
            get => path;
            set
            {
                path = value;
                NotifyOfPropertyChange(() => Path);
            }
        }

        public int CalculateHash()
        {
            return (Path ?? string.Empty).GetHashCode();
        }

        protected override void Validate()
        {
            if (string.IsNullOrWhiteSpace(Path))
            {
                Error = Application.Current.TryFindResource("RequiredPath")?.ToString();
                return;
            }

            var otherPaths = Parent?.PathViewModels.Where(p => p != this).Select(p => p.Path);
            PathUtilities.IsValid(Path, out string error, otherPaths);
            Error = error;
        }
    }
}
