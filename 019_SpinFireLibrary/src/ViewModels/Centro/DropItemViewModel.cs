using System;
using System.IO;
using System.Windows;
using SpinFire.Common.EventArguments;
using SpinFire.Common.ViewModels;
using ZetaLongPaths;

namespace SpinFire.Library.ViewModels.Centro
{
    /// <summary>
    /// One file of the drop dialog: a local file to upload to a Centro part under a resource name,
    /// or a resource to download to a local path. Only checked items are validated.
    /// </summary>
    public class DropItemViewModel : ValidatingViewModel
    {
        private bool _isChecked = true;
        private bool _isVisible;
        private string _resourceName;

        public DropItemViewModel(string filePath, string resourceName = null)
        {
            FilePath = filePath;
            _resourceName = resourceName ?? Path.GetFileName(filePath);
        }

        public event EventHandler<CheckedChangedEventArgs> IsCheckedChanged;

        public string FilePath { get; }

        public DropResourcesViewModel Parent { get; set; }

        public bool IsDownloaded => ZlpIOHelper.FileExists(FilePath);

        /// <summary>
        /// Hash of the part's resource that this item's name clashes with; null without a clash.
        /// </summary>
        public string ResourceHash { get; set; }

        public string ResourceName
        {
            get => _resourceName;
            set
            {
                _resourceName = value;
                NotifyOfPropertyChange(() => ResourceName);
            }
        }

        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                if (_isChecked == value)
                    return;
                _isChecked = value;
                NotifyOfPropertyChange(() => IsChecked);
                IsCheckedChanged?.Invoke(this, new CheckedChangedEventArgs(value));
            }
        }

        public bool IsVisible
        {
            get => _isVisible;
            set
            {
                _isVisible = value;
                NotifyOfPropertyChange(() => IsVisible);
            }
        }

        protected override void Validate()
        {
            if (!IsChecked)
                Error = null;
            else if (string.IsNullOrWhiteSpace(ResourceName))
                Error = Application.Current.TryFindResource("NameRequired")?.ToString();
            else if (ResourceName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                Error = Application.Current.TryFindResource("IncorrectFileName")?.ToString();
            else
                Error = null;
        }
    }
}
