using System;
using Caliburn.Micro;
using SpinFire.Centro.Models.Catalog;
using SpinFire.Controls.DragDropFramework;
using SpinFire.IO.Centro.Models.Catalog;
using SpinFire.Library.Interfaces;
using SpinFire.Library.Utilities;
using ZetaLongPaths;

namespace SpinFire.Library.ViewModels.Centro
{
    /// <summary>
    /// One resource (file) of a Centro part in the resource list: the server's record of its
    /// latest version, its check-out state and its copy in the local folder.
    /// </summary>
    public class ResourceItemViewModel : PropertyChangedBase, IFileDraggable
    {
        private readonly IEventAggregator _dispatcherService;
        private string _localPath;
        private CheckOutInfoModel _checkOut;
        private bool _isSelected;

        /// <summary>
        /// The server's record of the resource's latest version.
        /// </summary>
        internal DataDocContainerModel<ResourceFileInfoModel> _svcInfo;

        public DataDocContainerModel<ResourceFileInfoModel> Item => _svcInfo;

        /// <summary>
        /// The key of the part the resource belongs to.
        /// </summary>
        public string Key => PartKey;

        public string PartKey { get; }

        public string ResourceKey => _svcInfo?.Key;

        public string ResourceVersionKey => _svcInfo?.Data?.Key;

        public string VersionNumber => _svcInfo?.Data?.Version.ToString();

        public string ResourceName => _svcInfo?.Name;

        /// <summary>
        /// The local file name: the server's file name made safe for the file system.
        /// </summary>
        public string Name => FileUtilities.SanitizeFilePath(_svcInfo?.Data?.Filename ?? _svcInfo?.Name);

        public string LocalFolder { get; }

        public string LocalPath
        {
            get => _localPath ?? ZlpPathHelper.Combine(LocalFolder, Name);
            set
            {
                _localPath = value;
                NotifyOfPropertyChange(() => LocalPath);
                NotifyOfPropertyChange(() => IsDownloaded);
            }
        }

        string IFileDraggable.Path => LocalPath;

        public Type DataType => typeof(INavTreeItemModel);

        public bool IsDownloaded => ZlpIOHelper.FileExists(LocalPath);

        public CheckOutInfoModel CheckOut
        {
            get => _checkOut;
            set
            {
                _checkOut = value;
                Refresh();
            }
        }

        public bool IsCheckedOut => _checkOut?.IsCheckedOut == true;

        /// <summary>
        /// Checked out by another user: this user can't check a new version in.
        /// </summary>
        public bool IsCheckInBlocked => IsCheckedOut && !_checkOut.IsCurrentUserOwned;

        public bool CanBeCheckedIn => IsCheckedOut && _checkOut.IsCurrentUserOwned && IsDownloaded;

        public bool CanCheckOutBeCanceled => IsCheckedOut && (_checkOut.IsCurrentUserOwned || _checkOut.CanOverwriteCheckOut);

        public bool CanBeOpened => IsDownloaded;

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                NotifyOfPropertyChange(() => IsSelected);
            }
        }

        public ResourceItemViewModel(string localFolder, string partKey, DataDocContainerModel<ResourceFileInfoModel> resource,
            CheckOutInfoModel checkOut = null, IEventAggregator dispatcherService = null)
        {
            LocalFolder = localFolder;
            PartKey = partKey;
            _svcInfo = resource;
            _checkOut = checkOut;
            _dispatcherService = dispatcherService;
        }

        /// <summary>
        /// Stamps the downloaded copy with the server's modification time of the version, so a
        /// later local change can be told from the downloaded state.
        /// </summary>
        public void SetLastModified(string centroKey)
        {
            var modified = _svcInfo?.Data?.Modified ?? default;
            if (modified != default && IsDownloaded)
                System.IO.File.SetLastWriteTimeUtc(LocalPath, modified.ToUniversalTime());
        }
    }
}
