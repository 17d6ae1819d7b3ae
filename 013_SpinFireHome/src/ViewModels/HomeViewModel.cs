using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Xml;
using Caliburn.Micro;
using Microsoft.Web.WebView2.Core;
using Microsoft.Win32.SafeHandles;
using SpinFire.Common.Extensions;
using SpinFire.Common.Managers;
using SpinFire.Common.Messages;
using SpinFire.Common.Messages.Centro;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Controls.PInvoke;
using SpinFire.Home.Interfaces;
using SpinFire.Home.Messages;
using SpinFire.License;
using ZetaLongPaths;
using ZetaLongPaths.Native;
using AppSettings = SpinFire.Common.Properties.ApplicationSettings;
using LicenseManager = SpinFire.License.LicenseManager;
using MemoryStream = System.IO.MemoryStream;
using MessageBox = SpinFire.Controls.MessageBox.MessageBox;

namespace SpinFire.Home.ViewModels
{
    /// <summary>
    /// Represents the Home screen (start page) of the application.
    /// </summary>
    [Export(typeof(HomeViewModel))]
    public class HomeViewModel : Screen, PInvokeConstants.IOleClientSite, PInvokeConstants.IServiceProvider, PInvokeConstants.IAuthenticate, IDisposable, IHandle<HistoryCountMessage>, IHandle<LicenseStatusChangedMessage>, IHandle<OpenedFileMessage>, IHandleWithTask<SavedFileMessage>, IHandle<RecentFileUpdatedMessage>, IHandle<RefreshSettingsMessage>, IHandle<ThumbnailUpdatedMessage>, IHandle<UpdateLanguageMessage>, IHandle<RemoveRecentFileMessage>, IHandle<CentroVersionNumberUpdatedMessage>, IHandle<CentroVersionUpdatedMessage>, IHandle<IsConnectedSetMessage>
    {
        #region Constants

        private const string RecentFilesTag = "RecentFiles";
        private const string RecentFileTag = "RecentFile";
        /// <summary>
        /// Major.Minor.Build, for example "5.2.17"; the revision is left out.
        /// </summary>
        private readonly string Version = $"{ApplicationProperties.Version.Major}.{ApplicationProperties.Version.Minor}.{ApplicationProperties.Version.Build}";
        private const string FilePathAttribute = "FilePath";
        private const string ThumbnailPathAttribute = "ThumbnailPath";
        private const string RecentFileActionAttribute = "RecentFileAction";
        private const string ElapsedTimeAttribute = "ElapsedTime";
        private const string CentroPartKeyAttribute = "CentroPartKey";
        private const string CentroResourceVersionKeyAttribute = "CentroResourceVersionKey";
        private const string CentroResourceVersionNumberAttribute = "CentroResourceVersionNumber";
        private const string CentroResourceProjectNameAttribute = "CentroResourceProjectName";
        private const int InetDefaultAction = unchecked((int)0x800C0011);
        #endregion

        #region Static fields and constructor

        /// <summary>
        /// For binding support
        /// </summary>
        public static event PropertyChangedEventHandler StaticPropertyChanged;

        /// <summary>
        /// Raises the static property changed event.
        /// </summary>
        private static void NotifyOfStaticPropertyChange<T>(Expression<Func<T>> property)
        {
            // Static properties have no instance, so the sender is null.
            StaticPropertyChanged?.Invoke(null, property.ToPropertyChangedEventArgs());
        }

        #endregion

        #region Fields

        private readonly IEventAggregator _events;
        private readonly string _recentFilesPath;
        private bool _disposed;
        private bool _scriptingPanelVisibility;
        private bool _gettingStartedVisibility;
        /// <summary>
        /// Number of getting-started links shown at once, and the step the arrow buttons move by.
        /// </summary>
        private const int SuggestionIndex = 3;
        private bool _isLicensedOrReaderModeWarningsDisabled;
        private bool _isRegistered;
        private string _loggedUserName;
        private int _gettingStartedIndex;
        private int _historyCountAtLastReset;
        private ListCollectionView _groupedFiles;
        private bool _isConnected;
        private bool _recentFilesExpanded;
        private bool _sampleFilesExpanded;

        #endregion

        /// <summary>
        /// The recent files of this Home instance
        /// </summary>
        private readonly BindableCollection<RecentFileViewModel> _recentFiles;

        /// <summary>
        /// The sample files of this Home instance
        /// </summary>
        private readonly BindableCollection<SampleFileViewModel> _sampleFiles;

        /// <summary>
        /// The getting started links of this home page instance
        /// </summary>
        private BindableCollection<GettingStartedLinkItem> _allGettingStartedLinks;

        /// <summary>
        /// The getting started links to be shown of this home page instance
        /// </summary>
        private BindableCollection<GettingStartedLinkItem> _gettingStartedLinks;

        /// <summary>
        /// HomeScriptingPanel object
        /// </summary>
        private readonly IHomeScriptingPanel _scriptingPanel;

        /// <summary>
        /// MainWindow object
        /// </summary>
        private readonly IMainWindow _mainWindow;

        /// <summary>
        /// The Samples folder beside the application assembly.
        /// </summary>
        private static readonly string SamplesFolderPath = ZlpPathHelper.Combine(new ZlpFileInfo(ApplicationProperties.SpinFireAssemblyLocation).DirectoryName, "Samples");

        private const int MutexReleaseTimeOutMilliseconds = 2000;

        /// <summary>
        /// Mutex to ensure recent files writing and reading does not happen at the same time.
        /// </summary>
        private static readonly Mutex RecentFileMutex = MutexUtilities.CreateOrOpenMutex("SpinFireRecentFilesMutex");

        private static ReaderWriterLockSlim ReaderWriterLock;
        /// <summary>
        /// Order matters: SetGetingStartedLinks pairs each index with a fixed title key and image,
        /// so reordering this list mismatches them.
        /// </summary>
        private static readonly IReadOnlyList<Uri> _gettingStartedLinksUrls = new List<Uri>()
        {
            new Uri("https://docs.vendor.example/insight/basic_functions/how_to_open_file.html"),
            new Uri("https://docs.vendor.example/insight/basic_functions/how_to_navigate_the_file.html"),
            new Uri("https://docs.vendor.example/insight/basic_functions/how_to_do_measurements.html"),
            new Uri("https://docs.vendor.example/insight/basic_functions/how_to_boundingbox_weight_volume.html"),
            new Uri("https://docs.vendor.example/insight/basic_functions/how_to_section_cuts.html"),
            new Uri("https://docs.vendor.example/insight/basic_functions/how_to_save_file.html"),
            new Uri("https://docs.vendor.example/insight/basic_functions/how_to_export_file.html"),
        };

        #region View model properties

        /// <summary>
        /// Gets a value indicating whether it is possible to clear the recent documents.
        /// </summary>
        /// <value></value>
        /// <returns>true if recent files remain and the history count is greater than zero; otherwise, false.</returns>
        public bool CanClearRecentDocuments => RecentFiles.Count > 0 && AppSettings.Default.HistoryCount > 0;

        /// <summary>
        /// A value indicating whether there are any recent files in the collection.
        /// </summary>
        public bool HasRecentFiles => RecentFiles.Count > 0;

        /// <summary>
        /// A value indicating whether there are any sample files in the collection.
        /// </summary>
        public bool HasSampleFiles => SampleFiles.Count > 0;

        /// <summary>
        /// Read from LicenseManager and refreshed when a LicenseStatusChangedMessage arrives.
        /// </summary>
        public bool IsLicensedOrReaderModeWarningsDisabled
        {
            get { return _isLicensedOrReaderModeWarningsDisabled; }
            set
            {
                _isLicensedOrReaderModeWarningsDisabled = value;
                NotifyOfPropertyChange(() => IsLicensedOrReaderModeWarningsDisabled);
            }
        }

        public bool IsRegistered
        {
            get { return _isRegistered; }
            set
            {
                _isRegistered = value;
                NotifyOfPropertyChange(() => IsRegistered);
            }
        }

        public bool IsConnected
        {
            get { return _isConnected; }
            private set { _isConnected = value; }
        }

        /// <summary>
        /// A value indicating whether the scripting panel of the Home page is visible.
        /// </summary>
        public bool IsScriptingPanelVisible => _scriptingPanelVisibility;

        /// <summary>
        /// A value indicating whether the "Left" button of the Getting Started of the Home page is visible.
        /// </summary>
        public bool IsLeftButtonEnabled => _gettingStartedIndex > 0;

        /// <summary>
        /// A value indicating whether the "Right" button of the Getting Started panel of the Home page is visible.
        /// </summary>
        public bool IsRightButtonEnabled => _gettingStartedIndex + SuggestionIndex < AllGettingStartedLinks.Count;

        /// <summary>
        /// A value indicating whether the Getting Started panel of the Home page is expanded or not.
        /// </summary>
        public bool IsGettingStartedVisible
        {
            get { return _gettingStartedVisibility; }
            set
            {
                // Returning early avoids saving the settings file when nothing changed.
                if (value == _gettingStartedVisibility)
                {
                    return;
                }

                _gettingStartedVisibility = value;
                // Persisted on every change so the panel reopens in the same state next time.
                Settings.Default.ShowGettingStarted = value;
                Settings.Default.Save();
                NotifyOfPropertyChange(() => IsGettingStartedVisible);
            }
        }

        /// <summary>
        /// A value indicating whether the Recent Files panel of the Home page is expanded or not.
        /// </summary>
        public bool IsRecentFilesExpanded
        {
            get { return _recentFilesExpanded; }
            set
            {
                if (value == _recentFilesExpanded)
                {
                    return;
                }

                _recentFilesExpanded = value;
                Settings.Default.ShowRecentFiles = value;
                Settings.Default.Save();
                NotifyOfPropertyChange(() => IsRecentFilesExpanded);
            }
        }

        /// <summary>
        /// A value indicating whether the Sample Files panel of the Home page is expanded or not.
        /// </summary>
        public bool IsSampleFilesExpanded
        {
            get { return _sampleFilesExpanded; }
            set
            {
                if (value == _sampleFilesExpanded)
                {
                    return;
                }

                _sampleFilesExpanded = value;
                Settings.Default.ShowSampleFiles = value;
                Settings.Default.Save();
                // IsSamplePanelVisible depends on this flag, so it is notified as well.
                NotifyOfPropertyChange(() => IsSamplePanelVisible);
                NotifyOfPropertyChange(() => IsSampleFilesExpanded);
            }
        }

        /// <summary>
        /// A value indicating whether the Sample Files panel of the Home page is visible or not.
        /// Sample Files panel is not visible if there are no samples or if the user had the panel minimized
        /// the last time Home page was shown in SpinFire
        /// </summary>
        public bool IsSamplePanelVisible => HasSampleFiles && IsSampleFilesExpanded;

        /// <summary>
        /// Gets the collection of recent files of this Home instance.
        /// </summary>
        public BindableCollection<RecentFileViewModel> RecentFiles => _recentFiles;

        /// <summary>
        /// Gets the collection of sample files of this Home instance.
        /// </summary>
        public BindableCollection<SampleFileViewModel> SampleFiles => _sampleFiles;

        /// <summary>
        /// Gets the collection of getting started links of this Home instance.
        /// </summary>
        public BindableCollection<GettingStartedLinkItem> AllGettingStartedLinks
        {
            get { return _allGettingStartedLinks; }
            set { _allGettingStartedLinks = value; }
        }

        /// <summary>
        /// Gets the collection of getting started links that are currently shown
        /// </summary>
        public BindableCollection<GettingStartedLinkItem> GettingStartedLinks
        {
            get { return _gettingStartedLinks; }
            set { _gettingStartedLinks = value; }
        }

        /// <summary>
        /// Returns a grouped view of the recent files.
        /// </summary>
        public ListCollectionView GroupedFiles
        {
            get
            {
                if (_groupedFiles == null)
                {
                    // This is the default view shared by everything bound to RecentFiles, so the
                    // grouping and sort apply to all of them. It is set up on first access only,
                    // and RefreshGroupedFiles does nothing until then.
                    _groupedFiles = (ListCollectionView)CollectionViewSource.GetDefaultView(RecentFiles);
                    _groupedFiles.GroupDescriptions.Add(new PropertyGroupDescription(nameof(RecentFileViewModel.DisplayProjectName)));
                    _groupedFiles.CustomSort = new RecentFilesComparer();
                }

                return _groupedFiles;
            }
        }

        /// <summary>
        /// The scripting panel assigned to this HomeViewModel object.
        /// </summary>
        public IHomeScriptingPanel ScriptingPanel => _scriptingPanel;

        /// <summary>
        /// The main window which contains this HomeViewModel object.
        /// </summary>
        public IMainWindow MainWindow => _mainWindow;

        /// <summary>
        /// Gets the value of ShowScriptingButton based on the state of visibility.
        /// </summary>
        public string ShowScriptingButtonTitle => !_scriptingPanelVisibility ?
            Application.Current.TryFindResource("Show").ToString() :
            Application.Current.TryFindResource("Hide").ToString();

        /// <summary>
        /// Gets the welcome message to be shown on Home screen
        /// </summary>
        public string WelcomeText => string.Format((Application.Current.TryFindResource("WelcomeWithVersion")?.ToString()) ?? "Welcome {0}", Version);

        /// <summary>
        /// Gets a value indicating whether the Recent Files list contains the Centro files or not
        /// </summary>
        public bool RecentFilesHasCentroFiles => RecentFiles.Any(a => a.IsCentroFile);

        /// <summary>
        /// Gets a value indicating the scriptingpanel contains any Scripts or not
        /// </summary>
        public bool HasScripts => ScriptingPanel.HasScripts();


        /// <summary>
        /// Event to react to change in LoggedUserName
        /// </summary>
        public string LoggedUserName
        {
            get
            {
                // A blank user name shows the localized "Login" text instead.
                if (string.IsNullOrWhiteSpace(_loggedUserName))
                {
                    return Application.Current.TryFindResource("Login").ToString();
                }

                return _loggedUserName;
            }

            set
            {
                _loggedUserName = value;
                NotifyOfPropertyChange(() => LoggedUserName);
            }
        }

        #endregion

        #region Static events

        /// <summary>
        /// Static event handler for help desk
        /// </summary>
        public static void HelpDesk()
        {
            ProcessUtilities.LaunchDefaultProcess(ApplicationProperties.HelpDeskUrl.ToString());
        }

        /// <summary>
        /// Static event handler for product documentation
        /// </summary>
        public static void ProductDocumentation()
        {
            ProcessUtilities.LaunchDefaultProcess(ApplicationProperties.ProductDocumentationPageUri.ToString());
        }

        /// <summary>
        /// Static event handler for release notes
        /// </summary>
        public static void ReleaseNotes()
        {
            ProcessUtilities.LaunchDefaultProcess(ApplicationProperties.ReleaseNotesUri.ToString());
        }

        /// <summary>
        /// Static event handler for getting SpinFire help.
        /// </summary>
        public static void SpinFireHelp()
        {
            ProcessUtilities.LaunchDefaultProcess(ApplicationProperties.SpinFireHelpUri.ToString());
        }

        /// <summary>
        /// Static event handler for navigating to a page defined as the tag of FrameworkElement.
        /// </summary>
        /// <param name="source">Control.</param>
        public static void NavigateToTagUri(FrameworkElement source)
        {
            if (source == null)
            {
                return;
            }

            ProcessUtilities.LaunchDefaultProcess(source.Tag.ToString());
        }

        /// <summary>
        /// Static event handler for navigating to the target of the link
        /// </summary>
        /// <param name="link">Link.</param>
        public static void NavigateToLink(GettingStartedLinkItem link)
        {
            if (link?.Uri == null)
            {
                return;
            }

            ProcessUtilities.LaunchDefaultProcess(link.Uri.ToString());
        }

        #endregion

        #region Constructor and finalizer

        /// <summary>
        /// Initializes a new instance of the HomeViewModel class.
        /// </summary>
        /// <param name="events">Events object used to publish messages.</param>
        /// <param name="scriptingPanel">Scripting Panel object.</param>
        /// <param name="mainWindow">Main Window object.</param>
        public HomeViewModel(IEventAggregator events, IHomeScriptingPanel scriptingPanel, IMainWindow mainWindow)
        {
            _events = events;
            _events.Subscribe(this);
            _scriptingPanel = scriptingPanel;
            _mainWindow = mainWindow;
            // Created before the first read below, which takes its read lock.
            ReaderWriterLock = new ReaderWriterLockSlim();
            _recentFilesPath = ZlpPathHelper.Combine(ApplicationProperties.LocalApplicationDataPath, "RecentFiles.xml");
            using (ReaderWriterLockSlimUtilities.Read(ReaderWriterLock))
            {
                _recentFiles = new BindableCollection<RecentFileViewModel>(GetRecentFiles());
            }

            SetGetingStartedLinks();
            // Must be created before SetSampleFiles, which adds to it.
            _sampleFiles = new BindableCollection<SampleFileViewModel>();
            SetSampleFiles();
            _gettingStartedIndex = 0;

            // Rewrites the file right after loading, so entries dropped while reading (missing
            // files, or those over the history limit) are gone from disk as well.
            SaveRecentFiles();

            // The backing fields are set directly so that the property setters do not write the
            // same values back to Settings and save them again.
            _isRegistered = Settings.Default.IsRegistered;
            _isLicensedOrReaderModeWarningsDisabled = LicenseManager.IsLicensedOrReaderModeWarningsDisabled;
            _recentFilesExpanded = Settings.Default.ShowRecentFiles;
            _sampleFilesExpanded = Settings.Default.ShowSampleFiles;
            _gettingStartedVisibility = Settings.Default.ShowGettingStarted;
        }

        /// <summary>
        /// Finalizes an instance of the HomeViewModel class.
        /// </summary>
        ~HomeViewModel()
        {
            // Do not change this code. Put clean-up code in Dispose(bool disposing).
            Dispose(false);
        }

        #endregion

        #region Member methods

        /// <summary>
        /// Returns a list of Recent files from file
        /// </summary>
        private List<RecentFileViewModel> GetRecentFiles()
        {
            var items = new List<RecentFileViewModel>();
            if (!ZlpIOHelper.FileExists(_recentFilesPath))
            {
                return items;
            }

            // Remembered so that a later settings refresh can tell whether the history count has
            // changed. It is left unchanged when the file does not exist.
            _historyCountAtLastReset = AppSettings.Default.HistoryCount;

            Stream stream = null;
            SafeFileHandle fileHandle = null;
            try
            {
                // Opened with read sharing only, so another handle can read the file at the same
                // time but cannot write to it.
                fileHandle = ZlpIOHelper.CreateFileHandle(
                    _recentFilesPath,
                    CreationDisposition.OpenExisting,
                    ZetaLongPaths.Native.FileAccess.GenericRead,
                    ZetaLongPaths.Native.FileShare.Read);
                stream = new FileStream(fileHandle, System.IO.FileAccess.Read);
#pragma warning disable CA5394 // No user input, used for saving and opening files, not relevant

                // The StreamReader now owns the stream and closes it when disposed. Clearing the
                // local keeps the finally block from disposing it a second time.
                using (var sr = new StreamReader(stream))
                {
                    stream = null; // This will be closed by whoever ends up using it
                    var xmlTextReader = new XmlTextReader(sr);
                    // Any DTD in the file is skipped rather than processed.
                    xmlTextReader.DtdProcessing = DtdProcessing.Ignore;
                    while (xmlTextReader.Read())
                    {
                        switch (xmlTextReader.NodeType)
                        {
                            case XmlNodeType.Element:
                                switch (xmlTextReader.Name)
                                {
                                    case RecentFilesTag: break;
                                    case RecentFileTag:
                                        var filePath = xmlTextReader.GetAttribute(FilePathAttribute);
                                        var thumbnailPath = xmlTextReader.GetAttribute(ThumbnailPathAttribute);
                                        var partKey = xmlTextReader.GetAttribute(CentroPartKeyAttribute);
                                        var resourceVersionKey = xmlTextReader.GetAttribute(CentroResourceVersionKeyAttribute);
                                        var versionNumber = xmlTextReader.GetAttribute(CentroResourceVersionNumberAttribute);
                                        var projectName = xmlTextReader.GetAttribute(CentroResourceProjectNameAttribute);
                                        var actionString = xmlTextReader.GetAttribute(RecentFileActionAttribute);
                                        // A missing or unrecognised action is read as Loaded.
                                        if (string.IsNullOrWhiteSpace(actionString) || !Enum.TryParse(actionString, out RecentFileViewModel.RecentFileAction action))
                                        {
                                            action = RecentFileViewModel.RecentFileAction.Loaded;
                                        }

                                        // An entry is kept only if its path is set, the file still
                                        // exists and fewer than _historyCountAtLastReset entries
                                        // have already been loaded. Otherwise its thumbnail, if
                                        // any, is deleted from disk, so lowering the history count
                                        // discards thumbnails too. For example, with HistoryCount
                                        // 5 and eight valid entries in the file, the first five
                                        // load and the thumbnails of the last three are deleted.
                                        // With HistoryCount 0 nothing loads.
                                        if (filePath != null && ZlpIOHelper.FileExists(filePath) && items.Count < _historyCountAtLastReset)
                                        {
                                            // A missing ElapsedTime attribute reads as zero. An
                                            // entry whose ElapsedTime is not a whole number of
                                            // ticks is dropped here. Unlike the branch below, its
                                            // thumbnail is left in place.
                                            var elapsedText = xmlTextReader.GetAttribute(ElapsedTimeAttribute);
                                            long elapsedTicks = 0;
                                            if (elapsedText == null || long.TryParse(elapsedText, out elapsedTicks))
                                            {
                                                items.Add(new RecentFileViewModel(_events, action, filePath, TimeSpan.FromTicks(elapsedTicks), IsConnected, partKey, resourceVersionKey, versionNumber, projectName, thumbnailPath));
                                            }
                                        }
                                        else if (thumbnailPath != null && ZlpIOHelper.FileExists(thumbnailPath))
                                        {
                                            ZlpIOHelper.DeleteFile(thumbnailPath);
                                        }

                                        break;
                                }

                                break;
                            case XmlNodeType.EndElement:
                                // Parsing stops at the closing RecentFiles tag, and anything after
                                // it is not read.
                                if (xmlTextReader.Name is RecentFilesTag)
                                {
                                    return items;
                                }

                                break;
                        }
                    }
                }
            }
            catch
            {
                // Ignore exceptions, just return what you have
            }
            finally
            {
                stream?.Dispose();
                fileHandle?.Dispose();
            }
#pragma warning restore CA5394

            return items;
        }

        /// <summary>
        /// Under exceptional circumstances RecentFiles in memory might be out of sync with what is in the file. Update cache with what is in the file 
        /// </summary>
        private void UpdateRecentFiles()
        {
            // The list is emptied before the reload, so the file on disk is the only source of
            // entries.
            RecentFiles.Clear();
            using (ReaderWriterLockSlimUtilities.Read(ReaderWriterLock))
            {
                RecentFiles.AddRange(GetRecentFiles());
            }

            // Writes back what was loaded, so a lowered history count is persisted. For example,
            // going from 10 to 4 keeps the first four entries, deletes the thumbnails of the other
            // six and rewrites the file with four.
            SaveRecentFiles();
            RefreshGroupedFiles();

            NotifyOfPropertyChange(() => CanClearRecentDocuments);
            NotifyOfPropertyChange(() => RecentFilesHasCentroFiles);
            NotifyOfPropertyChange(() => HasRecentFiles);
        }

        /// <summary>
        /// Saves Recent Files.
        /// </summary>
        private void SaveRecentFiles()
        {
            // The mutex is named, so other processes that open the same name share it. If it
            // cannot be obtained within 2000 ms, or was not created, nothing is written and no
            // error is shown.
            if (RecentFileMutex?.WaitOne(MutexReleaseTimeOutMilliseconds) ?? false)
            {
                try
                {
                    // The mutex guards the file across processes, and the write lock keeps this
                    // process from reading the file while it is rewritten. The mutex is always
                    // taken first.
                    using (ReaderWriterLockSlimUtilities.Write(ReaderWriterLock))
                    {
                        SaveRecentFilesInternal();
                    }

                    NotifyOfPropertyChange(() => CanClearRecentDocuments);
                    NotifyOfPropertyChange(() => RecentFilesHasCentroFiles);
                    NotifyOfPropertyChange(() => HasRecentFiles);
                }
                catch (Exception)
                {
                    // Ignore exceptions, the recent files are not critical
                }
                finally
                {
                    RecentFileMutex?.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Saves Recent Files without regard to threading.
        /// </summary>
        private void SaveRecentFilesInternal()
        {
            // Make sure the folder exists
            if (!ZlpIOHelper.DirectoryExists(ApplicationProperties.LocalApplicationDataPath))
            {
                ZlpIOHelper.CreateDirectory(ApplicationProperties.LocalApplicationDataPath);
            }

#pragma warning disable CA5394 // No user input, used for saving and opening files, not relevant

            SafeFileHandle fileHandle = null;
            Stream fileStream = null;
            try
            {
                // CreateAlways truncates any existing file, so every save writes the complete
                // list.
                fileHandle = ZlpIOHelper.CreateFileHandle(
                    _recentFilesPath,
                    CreationDisposition.CreateAlways,
                    ZetaLongPaths.Native.FileAccess.GenericWrite,
                    ZetaLongPaths.Native.FileShare.Write);
                fileStream = new FileStream(fileHandle, System.IO.FileAccess.Write);
                var xmlWriter = new XmlTextWriter(fileStream, Encoding.UTF8);
                xmlWriter.Formatting = Formatting.Indented;
                using (xmlWriter)
                {
                    // The XmlTextWriter now owns the stream and closes it when disposed. Clearing
                    // the local avoids a second dispose in the finally block.
                    fileStream = null;

                    xmlWriter.WriteStartDocument();
                    // The root element carries the application version, which GetRecentFiles does
                    // not read back.
                    xmlWriter.WriteStartElement(RecentFilesTag);
                    xmlWriter.WriteAttributeString("Version", ApplicationProperties.StringVersion);
                    foreach (var file in RecentFiles)
                    {
                        xmlWriter.WriteStartElement(RecentFileTag);
                        xmlWriter.WriteAttributeString(FilePathAttribute, file.FileName);
                        xmlWriter.WriteAttributeString(ThumbnailPathAttribute, file.ThumbnailPath);
                        xmlWriter.WriteAttributeString(RecentFileActionAttribute, file.Action.ToString());
                        // ElapsedTime is written only when positive. It uses invariant culture, so
                        // the digits carry no culture-specific formatting.
                        if (file.ElapsedTime.Ticks > 0)
                        {
                            xmlWriter.WriteAttributeString(ElapsedTimeAttribute, file.ElapsedTime.Ticks.ToString(CultureInfo.InvariantCulture));
                        }

                        xmlWriter.WriteAttributeString(CentroPartKeyAttribute, file.CentroPartKey);
                        xmlWriter.WriteAttributeString(CentroResourceVersionKeyAttribute, file.CentroResourceVersionKey);
                        xmlWriter.WriteAttributeString(CentroResourceVersionNumberAttribute, file.CentroResourceVersionNumber);
                        xmlWriter.WriteAttributeString(CentroResourceProjectNameAttribute, file.CentroResourceProjectName);
                        xmlWriter.WriteEndElement();
                    }

                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndDocument();
                    xmlWriter.Flush();
                }
            }
            catch (Exception e)
            {
                // Catch all exceptions to make sure home screen will show up
                TelemetryManager.TrackException(e);

                // Failures while writing are logged to telemetry and reported here, so they do not
                // reach the catch in SaveRecentFiles.
                MessageBox.Show(Application.Current.TryFindResource("FailedToSaveRecentDocuments").ToString(), Application.Current.TryFindResource("Error").ToString(), MessageBoxButton.OK, MessageBoxImage.Error, e.Message, false);
            }
            finally
            {
                fileStream?.Dispose();
                fileHandle?.Dispose();
            }
#pragma warning restore CA5394

        }

        private void SetGetingStartedLinks()
        {
            var allItems = new BindableCollection<GettingStartedLinkItem>();
            allItems.Add(new GettingStartedLinkItem("OpenFileSuggestion", "OpenFileSuggestionDescription", _gettingStartedLinksUrls[0], Application.Current.TryFindResource("SuggestionSample1Image") as ImageSource));
            allItems.Add(new GettingStartedLinkItem("NavigateModelSuggestion", "NavigateModelSuggestionDescription", _gettingStartedLinksUrls[1], Application.Current.TryFindResource("SuggestionSample2Image") as ImageSource));
            allItems.Add(new GettingStartedLinkItem("MeasurementSuggestion", "MeasurementSuggestionDescription", _gettingStartedLinksUrls[2], Application.Current.TryFindResource("SuggestionSample3Image") as ImageSource));
            allItems.Add(new GettingStartedLinkItem("BoundingBoxSuggestion", "BoundingBoxSuggestionDescription", _gettingStartedLinksUrls[3], Application.Current.TryFindResource("SuggestionSample4Image") as ImageSource));
            allItems.Add(new GettingStartedLinkItem("SectionCutSuggestion", "SectionCutSuggestionDescription", _gettingStartedLinksUrls[4], Application.Current.TryFindResource("SuggestionSample5Image") as ImageSource));
            allItems.Add(new GettingStartedLinkItem("SaveModelSuggestion", "SaveModelSuggestionDescription", _gettingStartedLinksUrls[5], Application.Current.TryFindResource("SuggestionSample6Image") as ImageSource));
            allItems.Add(new GettingStartedLinkItem("ExportModelSuggestion", "ExportModelSuggestionDescription", _gettingStartedLinksUrls[6], Application.Current.TryFindResource("SuggestionSample7Image") as ImageSource));
            AllGettingStartedLinks = allItems;
            // The first page shows the first three links.
            GettingStartedLinks = new BindableCollection<GettingStartedLinkItem>(AllGettingStartedLinks.Take(SuggestionIndex));
        }

        private void SetSampleFiles()
        {
            // Each sample is listed only if its file exists under the Samples folder, and always
            // in this fixed order.
            var path = SamplesFolderPath + "\\CATIA V5\\Aquo Bottle\\_Aquo Bottle.CATProduct";
            if (ZlpIOHelper.FileExists(path))
            {
                SampleFiles.Add(new SampleFileViewModel(_events, "Water bottle", "_Aquo Bottle.CATProduct", path, Application.Current.TryFindResource("AquoBottleImage") as ImageSource));
            }

            path = SamplesFolderPath + "\\CATIA V5\\Micro Engine\\_micro engine.CATProduct";
            if (ZlpIOHelper.FileExists(path))
            {
                SampleFiles.Add(new SampleFileViewModel(_events, "Micro Engine", "_micro engine.CATProduct", path, Application.Current.TryFindResource("MicroEngineImage") as ImageSource));
            }

            path = SamplesFolderPath + "\\Pellenix\\Helicopter\\helicopter.ACT3D";
            if (ZlpIOHelper.FileExists(path))
            {
                SampleFiles.Add(new SampleFileViewModel(_events, "Helicopter", "helicopter.ACT3D", path, Application.Current.TryFindResource("HelicopterImage") as ImageSource));
            }

            path = SamplesFolderPath + "\\STEP\\LandingGearMainShaft\\LandingGearMainShaft_SpinfireInsight.stp";
            if (ZlpIOHelper.FileExists(path))
            {
                SampleFiles.Add(new SampleFileViewModel(_events, "Landing Gear Main Shaft", "LandingGearMainShaft_SpinfireInsight.stp", path, Application.Current.TryFindResource("LandingGearMainShaftImage") as ImageSource));
            }
        }

        private void WebView_OnNewWindowRequested(object sender, CoreWebView2NewWindowRequestedEventArgs e)
        {
            // Respond to the NewWindowRequested event to prevent a new WebView window from launching. Another possibility would have
            // been to respond to that event by putting the WebView2 control into the state that it is in right before NavigationCompleted.
            e.Handled = true;

            // Only URIs accepted by IsHttpUrl are opened in the default browser. Others are
            // dropped, since the request has already been marked as handled.
            if (e.Uri.IsHttpUrl())
            {
                ProcessUtilities.LaunchDefaultProcess(e.Uri);
            }
        }

        /// <summary>
        /// method returns the recent file from recent list, if not found in the recent list creates a new file (and disposes the last file)
        /// </summary>
        /// <param name="filename">The name of the file </param>
        /// <param name="recentFileAction">Recent file action to attach to the file</param>
        /// <param name="elapsedTime">Duration to be added to the file elapsed time</param>
        /// <param name="add">If true return new RecentFileViewModel if file not found</param>
        /// <returns>RecentFileViewModel</returns>
        private Task<RecentFileViewModel> UpdateRecentFile(string filename, RecentFileViewModel.RecentFileAction recentFileAction, string centroPartKey = null, string centroResourceVersionKey = null, string centroResourceVersionNumber = null, string centroResourceProjectName = null, TimeSpan elapsedTime = default, bool add = true)
        {
            // The lookup and reordering run on a thread-pool thread. The grouped view is refreshed
            // on the UI thread by RefreshGroupedFiles.
            return Task.Run(() =>
            {
                RecentFileViewModel returnItem = null;
                if (RecentFileMutex?.WaitOne(MutexReleaseTimeOutMilliseconds) ?? false)
                {
                    try
                    {
                        if (RecentFiles == null)
                        {
                            return null;
                        }

                        foreach (var item in RecentFiles)
                        {
                            // Paths are matched case-insensitively. A match is taken out of the
                            // list and reinserted at the front below, so each file appears once,
                            // newest first.
                            if (item != null && item.FileName.Equals(filename, StringComparison.OrdinalIgnoreCase))
                            {
                                returnItem = item;
                                _ = RecentFiles.Remove(item);
                                break;
                            }
                        }

                        if (returnItem == null)
                        {
                            // With add false, a file not already in the list is ignored. The
                            // opened-file handler uses this, so a file first enters the list
                            // through a thumbnail update or a save.
                            if (!add)
                            {
                                return null;
                            }

                            returnItem = new RecentFileViewModel(_events, recentFileAction, filename, elapsedTime, IsConnected, centroPartKey, centroResourceVersionKey, centroResourceVersionNumber, centroResourceProjectName, string.Empty);
                        }
                        else
                        {
                            // A default elapsed time keeps the stored value, and a null part key
                            // keeps the stored key. Only the action, part key and resource
                            // version key are overwritten on an existing entry;
                            // its version number and project name stay as they were.
                            if (elapsedTime != default)
                            {
                                returnItem.ElapsedTime = elapsedTime;
                            }

                            returnItem.CentroPartKey = centroPartKey ?? returnItem.CentroPartKey;
                            returnItem.CentroResourceVersionKey = centroResourceVersionKey;
                            returnItem.Action = recentFileAction;
                        }

                        RecentFiles.Insert(0, returnItem);

                        // At most one entry is added per call. Trimming the single last entry
                        // therefore keeps the list within HistoryCount as long as it was within it
                        // before. Remove() on the dropped entry runs before it leaves the
                        // collection.
                        if (RecentFiles.Count > AppSettings.Default.HistoryCount)
                        {
                            var lastRecentFile = RecentFiles[RecentFiles.Count - 1];
                            lastRecentFile.Remove();
                            _ = RecentFiles.Remove(lastRecentFile);
                        }
                    }
                    catch (Exception)
                    {
                        // Ignore exceptions, the recent files are saved below
                    }
                    finally
                    {
                        // A Mutex must be released by the thread that acquired it. The wait and
                        // the release therefore stay in this one synchronous lambda, with no await
                        // between them.
                        RecentFileMutex?.ReleaseMutex();
                    }
                }

                // Runs whether or not the mutex was obtained above. SaveRecentFiles waits for the
                // mutex on its own, after it has been released here.
                SaveRecentFiles();
                RefreshGroupedFiles();
                return returnItem;
            });
        }

        private void RefreshGroupedFiles()
        {
            if (_groupedFiles != null)
            {
                // Callers include the thread-pool work in UpdateRecentFile, so the refresh is
                // marshalled to the UI thread.
                Execute.OnUIThread(() => GroupedFiles.Refresh());
            }
        }

        #region IDisposable interface

        /// <summary>
        /// Releases the unmanaged resources and disposes the managed resources used by this view model.
        /// </summary>
        /// <param name="disposing">A value indicating whether to release both managed and unmanaged resources. True for both, false releases unmanaged resources only.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                ReaderWriterLock?.Dispose();
            }

            _disposed = true;
        }

        /// <summary>
        /// This code was added to correctly implement the disposable pattern.
        /// </summary>
        public void Dispose()
        {
            // Do not change this code. Put clean-up code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Comparer used to determine sorting order in Home screen. Sorted by Centro files first and other files after.
        /// </summary>
        public class RecentFilesComparer : IComparer
        {
            /// <summary>
            /// Main comparing method of comparing
            /// </summary>
            /// <param name="x">Object to compare</param>
            /// <param name="y">Object to compare</param>
            /// <returns>Int that correspond to sorting order</returns>
            /// <exception cref="ArgumentException"></exception>
            public int Compare(object x, object y)
            {
                // Any item that is not a RecentFileViewModel throws, with a message taken from the
                // application resources.
                if (x is not RecentFileViewModel xRecentFile)
                {
                    throw new ArgumentException(Application.Current.TryFindResource("NotRecentFileObject").ToString(), nameof(x));
                }

                if (y is not RecentFileViewModel yRecentFile)
                {
                    throw new ArgumentException(Application.Current.TryFindResource("NotRecentFileObject").ToString(), nameof(y));
                }

                if (xRecentFile.IsCentroFile == yRecentFile.IsCentroFile)
                {
                    return 0;
                }

                // Only the Centro flag is compared, and two entries of the same kind compare
                // equal. When only y is a Centro file the result is -1, placing x first. When only
                // x is one the result is 1, placing y first. So entries that are not Centro files
                // sort ahead of Centro files.
                return yRecentFile.IsCentroFile ? -1 : 1;
            }
        }
        #endregion


        #endregion

        #region Public instance methods

        #region Event handlers

        public void ApplicationSettings()
        {
            _events.PublishOnUIThread(new SettingsPageMessage(SettingsPageMessage.SettingsPage.ApplicationSettings));
        }

        /// <summary>
        /// Opens the same Licensed settings page as Licensed().
        /// </summary>
        public void ActivateTrial()
        {
            _events.PublishOnUIThread(new SettingsPageMessage(SettingsPageMessage.SettingsPage.Manage));
        }

        /// <summary>
        /// Event handler for the ClearRecentDocuments menu item command.
        /// </summary>
        public void ClearRecentDocuments()
        {
            // Each entry's Remove() runs before the list is cleared.
            foreach (var recentFile in RecentFiles)
            {
                recentFile.Remove();
            }

            RecentFiles.Clear();
            SaveRecentFiles();
            RefreshGroupedFiles();
        }

        /// <summary>
        /// Event handler for the Importers command.
        /// </summary>
        public void Importers()
        {
            _events.PublishOnUIThread(new SettingsPageMessage(SettingsPageMessage.SettingsPage.Importers));
        }

        public void Licensed()
        {
            _events.PublishOnUIThread(new SettingsPageMessage(SettingsPageMessage.SettingsPage.Manage));
        }

        /// <summary>
        /// Event handler for the Settings command.
        /// </summary>
        public void SettingsPage()
        {
            _events.PublishOnUIThread(new SettingsPageMessage(null));
        }

        /// <summary>
        /// Event handler for the "Show" button to toggle scripting panel.
        /// </summary>
        public void ToggleShowScripting()
        {
            _scriptingPanelVisibility = !_scriptingPanelVisibility;
            Settings.Default.ShowHomeScripting = _scriptingPanelVisibility;
            Settings.Default.Save();
            NotifyOfPropertyChange(() => ShowScriptingButtonTitle);
            NotifyOfPropertyChange(() => IsScriptingPanelVisible);
        }

        /// <summary>
        /// Toggles the Sample Files panel expanded or minimized.
        /// </summary>
        public void ToggleSampleFilesExpanded()
        {
            IsSampleFilesExpanded = !IsSampleFilesExpanded;
        }

        /// <summary>
        /// Toggles the Getting Started panel expanded or minimized.
        /// </summary>
        public void ToggleGettingStartedExpanded()
        {
            IsGettingStartedVisible = !IsGettingStartedVisible;
        }

        /// <summary>
        /// Toggles the Recent Files panel expanded or minimized.
        /// </summary>
        public void ToggleRecentFilesExpanded()
        {
            IsRecentFilesExpanded = !IsRecentFilesExpanded;
        }

        /// <summary>
        /// Event handler for the "Add Script" to add script to panel.
        /// </summary>
        public void AddScriptToPanel()
        {
            ScriptingPanel?.AddScript();
            NotifyOfPropertyChange(() => HasScripts);
        }

        /// <summary>
        /// Event handler for "+ New Script" button within the Scripting panel
        /// </summary>
        public void NewScript()
        {
            ScriptingPanel?.ShowScriptEditor();
            NotifyOfPropertyChange(() => HasScripts);
        }

        /// <summary>
        /// Event handler for clearing scripts list from panel.
        /// </summary>
        public void ClearScripts()
        {
            ScriptingPanel?.ClearScripts();
            NotifyOfPropertyChange(() => HasScripts);
        }

        /// <summary>
        /// Event handler for showing 3D settings.
        /// </summary>
        public void Viewer3DSettings()
        {
            _events.PublishOnUIThread(new SettingsPageMessage(SettingsPageMessage.SettingsPage.Viewer3DSettings));
        }

        /// <summary>
        /// Event handler for showing 2D settings.
        /// </summary>
        public void Viewer2DSettings()
        {
            _events.PublishOnUIThread(new SettingsPageMessage(SettingsPageMessage.SettingsPage.Viewer2DSettings));
        }

        #endregion

        /// <summary>
        /// This gets called when the view to this object is attached.
        /// </summary>
        /// <param name="view">The view.</param>
        /// <param name="context">The context.</param>
        protected override void OnViewAttached(object view, object context)
        {
            base.OnViewAttached(view, context);
        }

        /// <summary>
        /// This gets called when the ViewModel is loaded.
        /// </summary>
        /// <param name="view">The view.</param>
        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            // _scriptingPanelVisibility starts false, so this toggle turns the panel on. It also
            // saves the same setting again.
            if (Settings.Default.ShowHomeScripting)
            {
                ToggleShowScripting();
            }
        }

        /// <summary>
        /// Event handler for left button of Getting Started link panel of the Home page
        /// </summary>
        public void GettingStartedLinksLeftButton()
        {
            GettingStartedLinks.Clear();
            // Moves back by a page, clamped at zero. From index 4 the index becomes 1 and then 0,
            // so after a clamped forward move the pages no longer line up with the first page.
            if (_gettingStartedIndex < SuggestionIndex)
            {
                _gettingStartedIndex = 0;
            }
            else
            {
                _gettingStartedIndex -= SuggestionIndex;
            }

            GettingStartedLinks.AddRange(AllGettingStartedLinks.Skip(_gettingStartedIndex).Take(SuggestionIndex));
            NotifyOfPropertyChange(() => IsLeftButtonEnabled);
            NotifyOfPropertyChange(() => IsRightButtonEnabled);
        }

        /// <summary>
        /// Event handler for right button of Getting Started link panel of the Home page
        /// </summary>
        public void GettingStartedLinksRightButton()
        {
            GettingStartedLinks.Clear();
            // Moves forward by a page but never past the last full page. With seven links and
            // three per page the index goes 0, then 3, then 4 (because 3 + 3 > 7 - 3). The last
            // page therefore shows links 4 to 6 and repeats one link from the page before.
            if (_gettingStartedIndex + SuggestionIndex > AllGettingStartedLinks.Count - SuggestionIndex)
            {
                _gettingStartedIndex = AllGettingStartedLinks.Count - SuggestionIndex;
            }
            else
            {
                _gettingStartedIndex += SuggestionIndex;
            }

            GettingStartedLinks.AddRange(AllGettingStartedLinks.Skip(_gettingStartedIndex).Take(SuggestionIndex));
            NotifyOfPropertyChange(() => IsLeftButtonEnabled);
            NotifyOfPropertyChange(() => IsRightButtonEnabled);
        }

        #region Messages

        /// <summary>
        /// Handles OpenedFileMessage messages from the event aggregator.
        /// </summary>
        /// <param name="message">The message to handle.</param>
        public async void Handle(OpenedFileMessage message)
        {
            // IHandle needs a void method, so the work lives in HandleTask, which can also be
            // awaited. Exceptions from an async void method are raised on the synchronization
            // context rather than returned.
            await HandleTask(message);
        }

        /// <summary>
        /// Handles SavedFileMessage messages from the event aggregator.
        /// </summary>
        /// <param name="message">The message to handle.</param>
        public async Task Handle(SavedFileMessage message)
        {
            // A save adds the file to the list if it is not there yet, marked as Saved. It then
            // updates the entry's last-modified time, thumbnail and version number.
            var fileViewModel = await UpdateRecentFile(message.Path, RecentFileViewModel.RecentFileAction.Saved, message.CentroPartKey, message.CentroResourceVersionKey, message.CentroVersionNumber, message.CentroResourceProjectName, message.SavingTime);
            fileViewModel.UpdateLastModified();
            await fileViewModel.UpdateThumbnail(message.ImageData);
            fileViewModel.UpdateVersionNumber(message.CentroVersionNumber);
        }

        /// <summary>
        /// Handles ThumbnailUpdatedMessage messages from the event aggregator.
        /// </summary>
        /// <param name="message">The message to handle.</param>
        public async void Handle(ThumbnailUpdatedMessage message)
        {
            await HandleTask(message);
        }

        /// <summary>
        /// Handles OpenedFileMessage messages from the event aggregator.
        /// </summary>
        /// <param name="message">The message to handle.</param>
        public async Task HandleTask(OpenedFileMessage message)
        {
            _ = await UpdateRecentFile(message.Path, RecentFileViewModel.RecentFileAction.Loaded, message.CentroPartKey, message.CentroResourceVersionKey, message.CentroResourceVersionNumber, message.CentroResourceProjectName, message.LoadingTime, false);
        }

        /// <summary>
        /// Handles ThumbnailUpdatedMessage messages from the event aggregator.
        /// </summary>
        /// <param name="message">The message to handle.</param>
        public async Task HandleTask(ThumbnailUpdatedMessage message)
        {
            // Unlike an open, a thumbnail update adds the file when it is missing. The thumbnail
            // is written only when image data came with the message.
            var updatedFileViewModel = await UpdateRecentFile(message.Path, RecentFileViewModel.RecentFileAction.Loaded, null, message.CentroResourceVersionKey, message.CentroResourceVersionNumber, message.CentroResourceProjectName, default, true);
            if (updatedFileViewModel != null && message.ImageData != null)
            {
                await updatedFileViewModel.UpdateThumbnail(message.ImageData);
            }
        }

        /// <summary>
        /// Handles RefreshSettingsMessage messages from the event aggregator.
        /// </summary>
        /// <param name="message">The message to handle.</param>
        public void Handle(RefreshSettingsMessage message)
        {
            // Reloads only when the history count differs from the one used at the last load. The
            // published message makes this class save the list once more.
            if (_historyCountAtLastReset != AppSettings.Default.HistoryCount)
            {
                UpdateRecentFiles();

                _events.PublishOnUIThread(new RecentFileUpdatedMessage());
            }
        }

        /// <summary>
        /// Handles RecentFileUpdatedMessage messages from the event aggregator.
        /// </summary>
        /// <param name="message">The message to handle.</param>
        public void Handle(RecentFileUpdatedMessage message)
        {
            // Also reached after a history-count change on refresh and after a Centro version key
            // change, since both publish this message.
            SaveRecentFiles();
        }

        /// <summary>
        /// Handles LicenseStatusChangedMessage messages from the event aggregator.
        /// </summary>
        /// <param name="message">The message to handle.</param>
        public void Handle(LicenseStatusChangedMessage message)
        {
            IsLicensedOrReaderModeWarningsDisabled = LicenseManager.IsLicensedOrReaderModeWarningsDisabled;
        }

        /// <summary>
        /// Handles HistoryCountMessage messages from the event aggregator.
        /// </summary>
        /// <param name="message">The message to handle.</param>
        public void Handle(HistoryCountMessage message)
        {
            // Always reloads, unlike the settings refresh, which first checks whether the count
            // changed.
            UpdateRecentFiles();
        }

        /// <summary>
        /// Handles UpdateLanguageMessage messages from the event aggregator.
        /// </summary>
        /// <param name="message">The message to handle.</param>
        public virtual void Handle(UpdateLanguageMessage message)
        {
            NotifyOfPropertyChange(() => ShowScriptingButtonTitle);
            NotifyOfPropertyChange(() => LoggedUserName);
            NotifyOfPropertyChange(() => WelcomeText);

            foreach (var item in AllGettingStartedLinks)
            {
                item.UpdateLanguage();
            }

            RefreshGroupedFiles();

            foreach (var item in RecentFiles)
            {
                item.UpdateLanguage();
            }
        }

        /// <summary>
        /// Handles RemoveRecentFile messages from the event aggregator.
        /// </summary>
        /// <param name="message">The message to handle.</param>
        public void Handle(RemoveRecentFileMessage message)
        {
            _ = RecentFiles.Remove(message.RecentFile);
            message.RecentFile.Remove();
            SaveRecentFiles();
            RefreshGroupedFiles();
        }

        /// <summary>
        /// Handles CentroVersionNumberUpdatedMessage messages from the event aggregator.
        /// </summary>
        /// <param name="message">The message to handle.</param>
        public void Handle(CentroVersionNumberUpdatedMessage message)
        {
            foreach (var recentFile in RecentFiles.Where(rf => rf.CentroPartKey == message.PartKey))
            {
                recentFile.UpdateVersionNumber(message.VersionNumber);
                recentFile.UpdateResourceVersionKey(message.ResourceVersionKey);
            }

            SaveRecentFiles();
        }

        public void Handle(CentroVersionUpdatedMessage message)
        {
            // This lookup compares paths case-sensitively, whereas UpdateRecentFile ignores case.
            var recentFile = RecentFiles.FirstOrDefault(rf => rf.FileName == message.FilePath);
            if (recentFile == null)
            {
                return;
            }

            // Not saved here. The published RecentFileUpdatedMessage is handled by this class, and
            // that handler saves the list.
            recentFile.CentroResourceVersionKey = message.ResourceVersionKey;
            _events.PublishOnUIThread(new RecentFileUpdatedMessage());
        }

        public void Handle(IsConnectedSetMessage message)
        {
            // Only entries created after this point receive the new value; existing entries keep
            // the value they were built with. The private setter raises no notification, so it is
            // raised here.
            IsConnected = message.IsConnected;
            NotifyOfPropertyChange(() => IsConnected);
        }
        #endregion

        public void SaveObject()
        {
        }

        public void GetMoniker(uint dwAssign, uint dwWhichMoniker, object ppmk)
        {
        }

        public void GetContainer(object ppContainer)
        {
            ppContainer = this;
        }

        public void ShowObject()
        {
        }

        public void OnShowWindow(bool fShow)
        {
        }

        public void RequestNewObjectLayout()
        {
        }

        /// <summary>
        /// Answers only when IAuthenticate is asked for as both the service and the interface, and
        /// hands out this object's COM interface for it. Any other request gets a null pointer and
        /// InetDefaultAction.
        /// </summary>
        public int QueryService(ref Guid guidService, ref Guid riid, out IntPtr ppvObject)
        {
            if (guidService.Equals(PInvokeConstants.IID_IAuthenticate) && riid.Equals(PInvokeConstants.IID_IAuthenticate))
            {
                ppvObject = Marshal.GetComInterfaceForObject(this, typeof(PInvokeConstants.IAuthenticate));
                return 0;
            }

            ppvObject = IntPtr.Zero;
            return InetDefaultAction;
        }

        /// <summary>
        /// The strings are allocated in CoTaskMem memory. With no current session the pointers are
        /// left as passed in, and 0 is returned either way.
        /// </summary>
        public int Authenticate(ref IntPtr phwnd, ref IntPtr pszUsername, ref IntPtr pszPassword)
        {
            if (CentroSessionState.CurrentSession != null)
            {
                var user = Marshal.StringToCoTaskMemAuto(CentroSessionState.CurrentSession.UserName);
                var password = Marshal.StringToCoTaskMemAuto(CentroSessionState.CurrentSession.Password);
                pszUsername = user;
                pszPassword = password;
            }

            return 0;
        }

        /// <summary>
        /// Opens the File Open dialog
        /// </summary>
        public void OpenFileFromGettingStarted()
        {
            MainWindow.OpenFile(false);
        }

        /// <summary>
        /// Opens the File Open dialog in the samples folder
        /// </summary>
        public void OpenSampleFromGettingStarted()
        {
            MainWindow.OpenFile(SamplesFolderPath);
        }

        /// <summary>
        /// Opens the Login settings and Licensing page of settings
        /// </summary>
        public void LoginSettings()
        {
            MainWindow.LoginSettings();
        }

        /// <summary>
        /// Logs out of the current session
        /// </summary>
        public void Logout()
        {
            MainWindow.Logout();
        }

        /// <summary>
        /// Opens the Email Support functionality in the local email service provider
        /// </summary>
        public void EmailSupport()
        {
            MainWindow.EmailSupport();
        }
        #endregion
    }
}
