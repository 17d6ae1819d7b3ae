/*
 * Represents one entry in a recent-files list for data binding. The constructor reads the file's
 * size and last write time once, subscribes to the event aggregator, and stores the Centro keys; a
 * non-empty version key marks the entry as a Centro file. Aggregator messages about connection,
 * license, login and the active document update flags and raise changes for derived gates such as
 * CanFileBeLoaded and CanGetCentroLatestVersion. User actions never open, convert or import files
 * themselves: most first confirm the file exists through IsExisted, then publish a message for
 * other handlers. Thumbnails are written to disk and decoded on the UI thread.
 */
using Caliburn.Micro;
using SpinFire.Common;
using SpinFire.Common.Managers;
using SpinFire.Common.Messages;
using SpinFire.Common.Messages.Centro;
using SpinFire.Common.Utilities;
using SpinFire.Controls.MessageBox;
using SpinFire.Controls.Utilities;
using SpinFire.Home.Messages;
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Application = System.Windows.Application;
using MessageBox = SpinFire.Controls.MessageBox.MessageBox;
using Path = System.IO.Path;

namespace SpinFire.Home.ViewModels
{
    /// <summary>
    /// The constructor subscribes each instance, so it receives every published message of the
    /// seven handled types.
    /// </summary>
    public class RecentFileViewModel : PropertyChangedBase,
        IHandle<LicenseStatusChangedMessage>,
        IHandle<SelectedDocumentMessage>,
        IHandle<OpenedFileMessage>,
        IHandle<ImportEnableMessage>,
        IHandle<ClosedActiveDocumentMessage>,
        IHandle<VisualizeLoginChangedMessage>,
        IHandle<IsConnectedSetMessage>
    {
        #region Constants
        /// <summary>
        /// Project names longer than this are cut to this many characters, and GetProjectName
        /// appends an ellipsis.
        /// </summary>
        private const int MaximumProjectNameLength = 60;
        #endregion

        #region Members
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Read once in the constructor; stays 0 when the file is missing or reading it throws.
        /// </summary>
        private readonly long _fileSize;
        private RecentFileAction _recentFileAction;
        /// <summary>
        /// Local time of the file's last write; keeps the default DateTime when the file was
        /// missing at construction.
        /// </summary>
        private DateTime _lastModified;
        private TimeSpan _elapsedTime;
        /// <summary>
        /// Null until LoadThumbnail decodes an image or the Thumbnail getter falls back to the
        /// default image.
        /// </summary>
        private BitmapImage _thumbnail;
        private bool _hasActiveDocument;
        private bool _isImportEnable;
        private string _centroPartKey;
        private bool _isSharedLinkEnabled;
        private bool _isInCurrentCentro;
        /// <summary>
        /// Backing delegate for StaticPropertyChanged, shared by every instance.
        /// </summary>
        private static PropertyChangedEventHandler _staticPropertyChanged;
        #endregion

        #region Static Events
        /// <summary>
        /// The custom accessors add and remove handlers without a lock: each builds a new combined
        /// delegate and swaps it in with CompareExchange, retrying if another thread changed the
        /// field in between.
        /// </summary>
        public static event PropertyChangedEventHandler StaticPropertyChanged
        {
            add
            {
                var current = _staticPropertyChanged;
                PropertyChangedEventHandler previous;
                do
                {
                    previous = current;
                    var combined = (PropertyChangedEventHandler)Delegate.Combine(previous, value);
                    // CompareExchange returns the value it found; if that differs from previous,
                    // another thread changed the field first, so the loop repeats with the fresh
                    // value.
                    current = Interlocked.CompareExchange(ref _staticPropertyChanged, combined, previous);
                }
                while ((object)current != previous);
            }
            remove
            {
                var current = _staticPropertyChanged;
                PropertyChangedEventHandler previous;
                do
                {
                    previous = current;
                    // Delegate.Remove returns the list unchanged when the handler is absent, so
                    // the exchange then writes back the same delegate.
                    var reduced = (PropertyChangedEventHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref _staticPropertyChanged, reduced, previous);
                }
                while ((object)current != previous);
            }
        }
        #endregion

        #region Static Methods
        /// <summary>
        /// Static, so its changes go out through StaticPropertyChanged; it reads the license state
        /// on every access and caches nothing.
        /// </summary>
        public static bool IsLicensed => SpinFire.License.ProductState.IsLicensed;

        private static void NotifyChangedStatic<T>(System.Linq.Expressions.Expression<Func<T>> property)
        {
            // The sender is null because the property is static; the expression supplies the
            // property name for the event args.
            _staticPropertyChanged?.Invoke(null, PropertyUtilities.ToPropertyChangedEventArgs(property));
        }

        /// <summary>
        /// Picks a 1024-based unit, with unit texts from application resources so they follow the
        /// current language. For example, 1536 bytes is at least 1024 but below 1024*1024, so it
        /// becomes 1.5 with the KiloBytes text, while 500 stays 500 with the Bytes text.
        /// </summary>
        private static string GetSizeString(long size)
        {
            var unit = Application.Current.TryFindResource("Bytes").ToString();
            float scaledSize = size;
            if (size >= 1024)
            {
                if (size < 1024 * 1024)
                {
                    unit = Application.Current.TryFindResource("KiloBytes").ToString();
                    scaledSize = size / 1024f;
                }
                else if (size < 1024 * 1024 * 1024)
                {
                    unit = Application.Current.TryFindResource("MegaBytes").ToString();
                    scaledSize = size / (float)(1024 * 1024);
                }
                else
                {
                    // Every size from 1024*1024*1024 bytes up lands here, so even very large files
                    // show in gigabytes.
                    unit = Application.Current.TryFindResource("GigaBytes").ToString();
                    scaledSize = size / (float)(1024 * 1024 * 1024);
                }
            }
            // The format uses the current culture's decimal separator, and '0.#' drops a trailing
            // zero, so 2048 bytes shows as 2 rather than 2.0.
            return string.Format("{0:0.#} {1}", scaledSize, unit);
        }

        /// <summary>
        /// Adds the hour, minute and second components only when the total exceeds one of that
        /// unit, and always ends with milliseconds, each followed by its short unit resource. For
        /// 2.5 seconds, only seconds (2) and milliseconds (500) appear; for 90 minutes, the
        /// components are hour 1, minute 30, second 0 and millisecond 0.
        /// </summary>
        private static string GetElapsedTimeDisplay(TimeSpan elapsedTime)
        {
            var stringBuilder = new StringBuilder();
            if (elapsedTime.TotalHours > 1.0)
            {
                stringBuilder.AppendFormat("{0} {1} ", elapsedTime.Hours, Application.Current.TryFindResource("HoursShort"));
            }
            if (elapsedTime.TotalMinutes > 1.0)
            {
                stringBuilder.AppendFormat("{0} {1} ", elapsedTime.Minutes, Application.Current.TryFindResource("MinutesShort"));
            }
            if (elapsedTime.TotalSeconds > 1.0)
            {
                stringBuilder.AppendFormat("{0} {1} ", elapsedTime.Seconds, Application.Current.TryFindResource("SecondsShort"));
            }
            stringBuilder.AppendFormat("{0} {1}", elapsedTime.Milliseconds, Application.Current.TryFindResource("MillisecondsShort"));
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Null or empty becomes the LocalFiles resource text. A name equal to that text gets the
        /// Catalog resource text appended in parentheses. Any other name longer than
        /// MaximumProjectNameLength is cut, so a 70-character name shows its first 60 characters
        /// followed by '...'.
        /// </summary>
        private static string GetProjectName(string centroResourceProjectName)
        {
            if (!string.IsNullOrEmpty(centroResourceProjectName))
            {
                if (centroResourceProjectName != Application.Current.TryFindResource("LocalFiles").ToString())
                {
                    if (centroResourceProjectName.Length > MaximumProjectNameLength)
                    {
                        return centroResourceProjectName.Substring(0, MaximumProjectNameLength) + "...";
                    }
                    return centroResourceProjectName;
                }
                return $"{centroResourceProjectName} ({Application.Current.TryFindResource("Catalog")})";
            }
            return Application.Current.TryFindResource("LocalFiles").ToString();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Raises a change only when the value actually differs; most other setters here raise
        /// changes on every assignment.
        /// </summary>
        public RecentFileAction Action
        {
            get => _recentFileAction;
            set
            {
                if (_recentFileAction != value)
                {
                    _recentFileAction = value;
                    NotifyOfPropertyChange(() => Action);
                }
            }
        }

        public string FileName { get; }

        /// <summary>
        /// Holds only the directory part of FileName, not the full path.
        /// </summary>
        public string FilePath { get; }

        /// <summary>
        /// Shown as the display name for entries that are not Centro files.
        /// </summary>
        public string FilePathWithoutPrefix { get; }

        /// <summary>
        /// Local entries show the whole path without its prefix, while Centro entries show only the
        /// file name.
        /// </summary>
        public string DisplayFileName
        {
            get
            {
                if (!IsCentroFile)
                {
                    return FilePathWithoutPrefix;
                }
                return ZetaLongPaths.ZlpPathHelper.GetFileNameFromFilePath(FileName);
            }
        }

        /// <summary>
        /// Depends only on CentroResourceVersionKey; CentroPartKey plays no part in this test.
        /// </summary>
        public bool IsCentroFile => !string.IsNullOrEmpty(CentroResourceVersionKey);

        /// <summary>
        /// Local files always pass. A Centro file also needs a connection and IsInCurrentCentro.
        /// File existence is not checked here; LoadFile checks it later.
        /// </summary>
        public bool CanFileBeLoaded
        {
            get
            {
                if (IsCentroFile && (!IsConnected || !IsInCurrentCentro))
                {
                    return false;
                }
                return true;
            }
        }

        public string ThumbnailPath { get; private set; }

        /// <summary>
        /// The constructor assigns the field directly, so no notifications fire while the entry is
        /// being built.
        /// </summary>
        public string CentroPartKey
        {
            get => _centroPartKey;
            set
            {
                _centroPartKey = value;
                NotifyOfPropertyChange(() => IsCentroFile);
                NotifyOfPropertyChange(() => DisplayFileName);
            }
        }

        /// <summary>
        /// Assigning this directly raises no change. UpdateResourceVersionKey raises a change for
        /// this property only; properties derived from it pick up the new key on their next read.
        /// </summary>
        public string CentroResourceVersionKey { get; set; }

        public string CentroResourceVersionNumber { get; set; }

        public string CentroResourceProjectName { get; set; }

        /// <summary>
        /// Recomputed on every read; UpdateCentroResourceProjectName raises its change.
        /// </summary>
        public string DisplayProjectName => GetProjectName(CentroResourceProjectName);

        /// <summary>
        /// On the first read with no decoded image, this loads the NoThumbnailPath image and keeps
        /// it until LoadThumbnail replaces the field. A ThumbnailPath passed to the constructor is
        /// not decoded here; only UpdateThumbnail calls LoadThumbnail.
        /// </summary>
        public ImageSource Thumbnail
        {
            get
            {
                if (_thumbnail == null)
                {
                    LoadDefaultThumbnail();
                }
                return _thumbnail;
            }
        }

        /// <summary>
        /// The two derived properties read the same field, so their changes are raised as well.
        /// </summary>
        public TimeSpan ElapsedTime
        {
            get => _elapsedTime;
            set
            {
                _elapsedTime = value;
                NotifyOfPropertyChange(() => ElapsedTime);
                NotifyOfPropertyChange(() => LoadingTimeDisplay);
                NotifyOfPropertyChange(() => HasElapsedTime);
            }
        }

        public string LoadingTimeDisplay => GetElapsedTimeDisplay(_elapsedTime);

        public DateTime LastModifiedDisplay => _lastModified;

        /// <summary>
        /// Recomputed from resources on every read, so UpdateLanguage only needs to raise the
        /// change to show the new unit text.
        /// </summary>
        public string SizeDisplay => GetSizeString(_fileSize);

        /// <summary>
        /// A zero span, which is also what a missing file leaves, hides the loading time.
        /// </summary>
        public bool HasElapsedTime => _elapsedTime.Ticks > 0;

        public bool IsSharedLinkEnabled
        {
            get => _isSharedLinkEnabled;
            set
            {
                // Can be true only for entries with a CentroResourceVersionKey. The key is checked
                // when the flag is set, so a key added later does not turn it on until the next
                // assignment.
                _isSharedLinkEnabled = value && !string.IsNullOrEmpty(CentroResourceVersionKey);
                NotifyOfPropertyChange(() => IsSharedLinkEnabled);
            }
        }

        public bool IsInCurrentCentro
        {
            get => _isInCurrentCentro;
            set
            {
                // CanFileBeLoaded and CanGetCentroLatestVersion both read this flag, so their
                // bindings are refreshed.
                _isInCurrentCentro = value;
                NotifyOfPropertyChange(() => CanFileBeLoaded);
                NotifyOfPropertyChange(() => CanGetCentroLatestVersion);
            }
        }

        /// <summary>
        /// Set only by the constructor and the IsConnectedSetMessage handler, which raises the
        /// change itself.
        /// </summary>
        public bool IsConnected { get; private set; }

        public bool IsImportEnable
        {
            get => _isImportEnable;
            set
            {
                // The requested value is combined with an active document and a license when it is
                // set. Later changes to either are not applied until the next assignment.
                _isImportEnable = value && IsLicensedHasActiveDocument;
                NotifyOfPropertyChange(() => IsImportEnable);
            }
        }

        public bool HasActiveDocument
        {
            get => _hasActiveDocument;
            set
            {
                _hasActiveDocument = value;
                NotifyOfPropertyChange(() => HasActiveDocument);
                NotifyOfPropertyChange(() => IsLicensedHasActiveDocument);
            }
        }

        /// <summary>
        /// Reads the static license state, so the LicenseStatusChangedMessage handler must raise
        /// this change explicitly.
        /// </summary>
        public bool IsLicensedHasActiveDocument => HasActiveDocument && IsLicensed;

        public bool CanGetCentroLatestVersion
        {
            get
            {
                // The license is checked only after all four conditions hold. For example, a
                // connected Centro entry outside the current Centro returns false without checking
                // the license.
                if (IsCentroFile && IsConnected && ApplicationProperties.IsVisualize && IsInCurrentCentro)
                {
                    return IsLicensed;
                }
                return false;
            }
        }
        /// <summary>
        /// Passed unchanged in every OpenFileMessage this class publishes.
        /// </summary>
        public bool IsLoadedLocally { get; set; }
        #endregion

        #region Ctor
        /// <summary>
        /// thumbnailPath defaults to empty, which Remove treats as nothing to delete.
        /// </summary>
        public RecentFileViewModel(
            IEventAggregator events,
            RecentFileAction recentFileAction,
            string fileName,
            TimeSpan elapsedTime,
            bool isConnected,
            string centroPartKey,
            string centroResourceVersionKey,
            string centroResourceVersionNumber,
            string centroResourceProjectName,
            string thumbnailPath = "")
        {
            _eventAggregator = events;
            _eventAggregator.Subscribe(this);
            _recentFileAction = recentFileAction;
            FileName = fileName;
            // FilePath keeps only the directory of the full file name.
            FilePath = ZetaLongPaths.ZlpPathHelper.GetDirectoryPathNameFromFilePath(fileName);
            FilePathWithoutPrefix = IOUtilities.GetPathWithoutPrefix(fileName);
            ThumbnailPath = thumbnailPath;
            IsConnected = isConnected;
            _centroPartKey = centroPartKey;
            CentroResourceVersionKey = centroResourceVersionKey;
            CentroResourceVersionNumber = centroResourceVersionNumber;
            CentroResourceProjectName = centroResourceProjectName;
            // Size, last write time and elapsed time are read only for a file that exists;
            // otherwise all three keep their defaults, so a missing file shows 0 bytes and no
            // loading time.
            if (ZetaLongPaths.ZlpIOHelper.FileExists(fileName))
            {
                try
                {
                    SetLastModifiedTime(fileName);
                    _fileSize = ZetaLongPaths.ZlpIOHelper.GetFileLength(fileName);
                    // Stored only if both reads above succeed. Any exception is swallowed and
                    // leaves the fields not yet set at their defaults.
                    _elapsedTime = elapsedTime;
                }
                catch (Exception)
                {
                }
            }
        }
        #endregion

        #region Overloads
        public void Handle(ClosedActiveDocumentMessage message)
        {
            // The setter also refreshes IsLicensedHasActiveDocument.
            HasActiveDocument = false;
        }

        public void Handle(LicenseStatusChangedMessage message)
        {
            // IsLicensed is static and cannot raise instance notifications, so both the instance
            // property that depends on it and the static event are raised.
            NotifyOfPropertyChange(() => IsLicensedHasActiveDocument);
            NotifyChangedStatic(() => IsLicensed);
        }

        public void Handle(OpenedFileMessage message)
        {
            HasActiveDocument = true;
        }

        public void Handle(SelectedDocumentMessage message)
        {
            // Must come first, because IsImportEnable's setter combines the requested value with
            // IsLicensedHasActiveDocument, which reads this flag.
            HasActiveDocument = message.IsLoaded;
            IsImportEnable = message.IsImportEnable;
        }

        public void Handle(IsConnectedSetMessage message)
        {
            // IsConnected has a private setter without notification, so its change and both gates
            // that read it are raised here.
            IsConnected = message.IsConnected;
            NotifyOfPropertyChange(() => IsConnected);
            NotifyOfPropertyChange(() => CanGetCentroLatestVersion);
            NotifyOfPropertyChange(() => CanFileBeLoaded);
        }

        public void Handle(VisualizeLoginChangedMessage message)
        {
            // Changes no stored state; it only tells bindings to read CanFileBeLoaded again.
            NotifyOfPropertyChange(() => CanFileBeLoaded);
        }

        public void Handle(ImportEnableMessage message)
        {
            // Goes through IsImportEnable's setter, so the value is still gated by the license and
            // an active document.
            IsImportEnable = message.IsEnabled;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Deletes only this entry's thumbnail image file, not the recent file and not the list
        /// entry. Failures are reported to telemetry rather than thrown. UpdateThumbnail relies on
        /// this to discard the old image.
        /// </summary>
        public void Remove()
        {
            if (!string.IsNullOrEmpty(ThumbnailPath))
            {
                try
                {
                    if (ZetaLongPaths.ZlpIOHelper.FileExists(ThumbnailPath))
                    {
                        ZetaLongPaths.ZlpIOHelper.DeleteFile(ThumbnailPath);
                    }
                }
                catch (Exception exception)
                {
                    TelemetryManager.TrackException(exception);
                }
            }
        }

        /// <summary>
        /// These display properties are computed or formatted on read, so raising their changes
        /// makes bindings read them again after a language switch.
        /// </summary>
        public void UpdateLanguage()
        {
            NotifyOfPropertyChange(() => LastModifiedDisplay);
            NotifyOfPropertyChange(() => LoadingTimeDisplay);
            NotifyOfPropertyChange(() => SizeDisplay);
        }

        /// <summary>
        /// Null data is ignored. The file work runs on a pool thread: the old image is deleted, the
        /// bytes are written under a new random .png name in ImagesLocalApplicationDataPath, and
        /// LoadThumbnail decodes the image on the UI thread. After the await, the Thumbnail change
        /// and a RecentFileUpdatedMessage are published.
        /// </summary>
        public async Task UpdateThumbnail(byte[] imageData)
        {
            if (imageData != null)
            {
                await Task.Run(delegate
                {
                    // Must run before ThumbnailPath is reassigned, because it deletes the file at
                    // the current path.
                    Remove();
                    ThumbnailPath = ZetaLongPaths.ZlpPathHelper.Combine(ApplicationProperties.ImagesLocalApplicationDataPath, ZetaLongPaths.ZlpPathHelper.ChangeExtension(Path.GetRandomFileName(), "png"));
                    ZetaLongPaths.ZlpIOHelper.WriteAllBytes(ThumbnailPath, imageData);
                    LoadThumbnail();
                });
                NotifyOfPropertyChange(() => Thumbnail);
                _eventAggregator.PublishOnUIThread(new RecentFileUpdatedMessage());
            }
        }

        /// <summary>
        /// If the file no longer exists, the earlier value stays, because SetLastModifiedTime
        /// writes only when it finds the file.
        /// </summary>
        public void UpdateLastModified()
        {
            SetLastModifiedTime(FileName);
            NotifyOfPropertyChange(() => LastModifiedDisplay);
        }

        public void UpdateVersionNumber(string versionNumber)
        {
            CentroResourceVersionNumber = versionNumber;
            NotifyOfPropertyChange(() => CentroResourceVersionNumber);
        }

        /// <summary>
        /// Raises a change only for the key; IsCentroFile, CanFileBeLoaded and IsSharedLinkEnabled
        /// are not raised.
        /// </summary>
        public void UpdateResourceVersionKey(string resourceVersionKey)
        {
            CentroResourceVersionKey = resourceVersionKey;
            NotifyOfPropertyChange(() => CentroResourceVersionKey);
        }

        /// <summary>
        /// Raises DisplayProjectName rather than the raw property, because the display text is
        /// derived from it.
        /// </summary>
        public void UpdateCentroResourceProjectName(string projectName)
        {
            CentroResourceProjectName = projectName;
            NotifyOfPropertyChange(() => DisplayProjectName);
        }

        /// <summary>
        /// A Centro file that is disconnected or outside the current Centro publishes
        /// RecentCentroFileOptionsMessage with this entry instead of opening. Otherwise LoadFile
        /// runs the existence check.
        /// </summary>
        public void Load()
        {
            if (!CanFileBeLoaded)
            {
                _eventAggregator.PublishOnUIThread(new RecentCentroFileOptionsMessage(this));
                return;
            }
            LoadFile();
        }

        /// <summary>
        /// Publishes OpenFileMessage only after IsExisted succeeds; a missing file prompts the user
        /// to remove the entry instead. This method does not check CanFileBeLoaded.
        /// </summary>
        public void LoadFile()
        {
            if (IsExisted())
            {
                _eventAggregator.PublishOnUIThread(new OpenFileMessage(FileName, false, null, CentroResourceVersionKey, CentroPartKey, CentroResourceVersionNumber, null, IsLoadedLocally));
            }
        }

        /// <summary>
        /// Opens the containing folder with the default handler even if the file itself is gone; a
        /// missing folder shows an error dialog instead.
        /// </summary>
        public void Explore()
        {
            var directoryPathNameFromFilePath = ZetaLongPaths.ZlpPathHelper.GetDirectoryPathNameFromFilePath(FileName);
            if (ZetaLongPaths.ZlpIOHelper.DirectoryExists(directoryPathNameFromFilePath))
            {
                ProcessUtilities.LaunchDefaultProcess(directoryPathNameFromFilePath);
                return;
            }
            MessageBox.Show(string.Format(Application.Current.TryFindResource("FolderNotExist").ToString(), directoryPathNameFromFilePath), Application.Current.TryFindResource("Error").ToString(), MessageBoxButton.OK, MessageBoxImage.Hand);
        }

        public void GetProperties()
        {
            if (IsExisted())
            {
                ShellProperties.ShowPathProperties(FileName);
            }
        }

        /// <summary>
        /// Publishes the file's directory rather than the file, and skips the existence check.
        /// </summary>
        public void AddConnection()
        {
            _eventAggregator.PublishOnUIThread(new LibraryActionMessage(LibraryActionMessage.MessageType.AddConnection, ZetaLongPaths.ZlpPathHelper.GetDirectoryPathNameFromFilePath(FileName)));
        }

        public void Convert()
        {
            if (IsExisted())
            {
                _eventAggregator.PublishOnUIThread(new ConvertFileMessage(FileName));
            }
        }

        /// <summary>
        /// The four preset methods differ only in the PerformanceMode passed to OpenFileWithPreset.
        /// </summary>
        public void OpenWithLowPreset()
        {
            OpenFileWithPreset(OpenFileMessage.PerformanceMode.Low);
        }

        public void OpenWithBalancedPreset()
        {
            OpenFileWithPreset(OpenFileMessage.PerformanceMode.Balanced);
        }

        public void OpenWithHighPreset()
        {
            OpenFileWithPreset(OpenFileMessage.PerformanceMode.High);
        }

        public void OpenWithHighestPreset()
        {
            OpenFileWithPreset(OpenFileMessage.PerformanceMode.Highest);
        }

        /// <summary>
        /// Publishes the same message as LoadFile plus the preset; like LoadFile, it skips the
        /// CanFileBeLoaded check that Load performs.
        /// </summary>
        public void OpenFileWithPreset(OpenFileMessage.PerformanceMode preset)
        {
            if (IsExisted())
            {
                _eventAggregator.PublishOnUIThread(new OpenFileMessage(FileName, false, null, CentroResourceVersionKey, CentroPartKey, CentroResourceVersionNumber, null, IsLoadedLocally, preset));
            }
        }

        public void RemoveFromList()
        {
            // The dialog uses DisplayFileName as its caption; only a Yes answer publishes the
            // removal, and the thumbnail file is not deleted here.
            if (MessageBox.Show(Application.Current.TryFindResource("ConfirmDeleteRecentFile").ToString(), DisplayFileName, MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
            {
                _eventAggregator.PublishOnUIThread(new RemoveRecentFileMessage(this));
            }
        }

        public void ImportFile()
        {
            if (IsExisted())
            {
                _eventAggregator.PublishOnUIThread(new ImportFilesMessage(new string[]
                {
                    FileName
                }));
            }
        }

        /// <summary>
        /// Checks only that the file exists, not CanGetCentroLatestVersion, then publishes the part
        /// key, version key and local file name.
        /// </summary>
        public void GetLatestVersion()
        {
            if (IsExisted())
            {
                _eventAggregator.PublishOnUIThread(new GetCentroLatestVersionMessage(CentroPartKey, CentroResourceVersionKey, FileName));
            }
        }

        public void OpenInCentro()
        {
            if (IsExisted())
            {
                _eventAggregator.PublishOnUIThread(new OpenInCentroMessage(CentroPartKey));
            }
        }

        /// <summary>
        /// Gated by IsSharedLinkEnabled rather than file existence, so it can publish even when the
        /// local file is missing.
        /// </summary>
        public void ShareLink()
        {
            if (IsSharedLinkEnabled)
            {
                _eventAggregator.PublishOnUIThread(new ShareLinkMessage(FileName, CentroResourceVersionKey));
            }
        }
        #endregion

        #region Private methods
        private void LoadDefaultThumbnail()
        {
            // The resource must hold an absolute URI string; it is used exactly as found.
            _thumbnail = new BitmapImage(new Uri(Application.Current.TryFindResource("NoThumbnailPath").ToString(), UriKind.Absolute));
        }

        /// <summary>
        /// Reads the whole file into a memory stream on the calling thread, then creates the
        /// BitmapImage on the UI thread so the bitmap belongs to the thread that binds it. A
        /// missing file falls back to the default image.
        /// </summary>
        private void LoadThumbnail()
        {
            if (ZetaLongPaths.ZlpIOHelper.FileExists(ThumbnailPath))
            {
                var memoryStream = new MemoryStream();
                var array = ZetaLongPaths.ZlpIOHelper.ReadAllBytes(ThumbnailPath);
                memoryStream.Write(array, 0, array.Length);
                // Without rewinding to 0, decoding would start at the end of the data just
                // written.
                memoryStream.Position = 0L;
                Execute.OnUIThread(delegate
                {
                    _thumbnail = new BitmapImage();
                    _thumbnail.BeginInit();
                    _thumbnail.StreamSource = memoryStream;
                    _thumbnail.EndInit();
                });
                return;
            }
            Execute.OnUIThread(LoadDefaultThumbnail);
        }

        private void SetLastModifiedTime(string fileName)
        {
            if (ZetaLongPaths.ZlpIOHelper.FileExists(fileName))
            {
                // Converts the write time to local time; when the file is missing, _lastModified
                // is left unchanged.
                _lastModified = ZetaLongPaths.ZlpIOHelper.GetFileLastWriteTime(fileName).ToLocalTime();
            }
        }

        /// <summary>
        /// May show a modal dialog even though it returns a bool: for a missing file it asks
        /// whether to remove the entry, publishes RemoveRecentFileMessage on Yes, and returns false
        /// either way.
        /// </summary>
        private bool IsExisted()
        {
            if (ZetaLongPaths.ZlpIOHelper.FileExists(FileName))
            {
                return true;
            }
            if (MessageBox.Show(string.Format(Application.Current.TryFindResource("DocumentDoesNotExist").ToString(), FileName) + Environment.NewLine + Application.Current.TryFindResource("ConfirmDeleteRecentFile").ToString(), Application.Current.TryFindResource("Error").ToString(), MessageBoxButton.YesNo, MessageBoxImage.Hand) == MessageBoxResult.Yes)
            {
                _eventAggregator.PublishOnUIThread(new RemoveRecentFileMessage(this));
            }
            return false;
        }
        #endregion

        #region RecentFileAction
        /// <summary>
        /// Stored and exposed through Action; this class only stores it and raises changes.
        /// </summary>
        public enum RecentFileAction
        {
            Loaded,
            Saved
        }
        #endregion
    }
}
