/*
 * View model for the library toolbar. Bound properties and command methods publish
 * LibraryActionMessage requests through the event aggregator, and the selection messages it
 * handles set LastSelection, which decides which actions the toolbar enables. It is subscribed to
 * the same aggregator it publishes on, so it also receives its own LibraryActionMessage traffic.
 * Property setters return early on unchanged values, which stops a received message from
 * publishing itself again.
 */
using Caliburn.Micro;
using SpinFire.Common;
using SpinFire.Common.Messages;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Library.Messages;
using System;
using System.Windows.Input;

namespace SpinFire.Library.ViewModels
{
    public class LibraryToolBarPanelViewModel : PropertyChangedBase, IHandle<SelectedFolderMessage>, IHandle,
        IHandle<SelectedConnectionMessage>, IHandle<SelectedCentroMessage>, IHandle<SelectedFileMessage>,
        IHandle<LibraryActionMessage>, IHandle<VisualizeLoginChangedMessage>
    {
        /// <summary>
        /// Selection kinds that drive HasSelection, HasProperty and CanBeRemoved.
        /// </summary>
        public enum SelectionType
        {
            File,
            Folder,
            Connection,
            Connections,
            CentroPart,
            None
        }

        private readonly IEventAggregator _events;
        private SelectionType _lastSelection = SelectionType.None;
        private bool _showConversion;
        private FileDisplayMode _fileDisplayMode;
        private bool _noMatchesFound;
        private string _searchText;
        private double _thumbnailSize;

        /// <summary>
        /// Each change, including a change to null or empty, publishes a SearchFiles request
        /// carrying the new text.
        /// </summary>
        public string SearchText
        {
            get { return _searchText; }
            set
            {
                if (Equals(value, _searchText))
                    return;

                _searchText = value;
                NotifyOfPropertyChange(() => SearchText);
                _events.PublishOnUIThread(new LibraryActionMessage(LibraryActionMessage.MessageType.SearchFiles, _searchText));
            }
        }

        public double ThumbnailSize
        {
            get { return _thumbnailSize; }
            set
            {
                if (Equals(value, _thumbnailSize))
                    return;

                _thumbnailSize = value;
                NotifyOfPropertyChange(() => ThumbnailSize);
                // The constructor writes the backing field directly, so the starting size never
                // publishes a ResizePreview.
                _events.PublishOnUIThread(new LibraryActionMessage(LibraryActionMessage.MessageType.ResizePreview, _thumbnailSize));
            }
        }

        public bool ShowConversion
        {
            get { return _showConversion; }
            set
            {
                if (_showConversion == value)
                    return;
                _showConversion = value;
                // The message is published before the change notification. When the aggregator
                // delivers it back to Handle(LibraryActionMessage), the value already matches, so
                // the setter returns without publishing again.
                _events.PublishOnUIThread(new LibraryActionMessage(
                    _showConversion ? LibraryActionMessage.MessageType.ShowConversion : LibraryActionMessage.MessageType.HideConversion));
                NotifyOfPropertyChange(() => ShowConversion);
            }
        }

        public FileDisplayMode FileDisplayMode
        {
            get { return _fileDisplayMode; }
            set
            {
                if (_fileDisplayMode == value)
                    return;

                _fileDisplayMode = value;
                // Tiles maps to ShowTiles, and every other mode maps to ShowDetails.
                _events.PublishOnUIThread(new LibraryActionMessage(_fileDisplayMode == FileDisplayMode.Tiles ? LibraryActionMessage.MessageType.ShowTiles : LibraryActionMessage.MessageType.ShowDetails));
                NotifyOfPropertyChange(() => FileDisplayMode);

                // The mode is saved as its enum name, and the settings file is written only when
                // the stored text differs.
                string setStr = _fileDisplayMode.ToString();
                if (!Settings.Default.FileDisplayMode.Equals(setStr))
                {
                    Settings.Default.FileDisplayMode = setStr;
                    Settings.Default.Save();
                }
            }
        }

        public SelectionType LastSelection
        {
            get { return _lastSelection; }
            set
            {
                if (_lastSelection == value)
                    return;

                _lastSelection = value;
                // HasSelection, HasProperty and CanBeRemoved are computed from LastSelection, so
                // each of them is notified here as well.
                NotifyOfPropertyChange(() => LastSelection);
                NotifyOfPropertyChange(() => HasSelection);
                NotifyOfPropertyChange(() => HasProperty);
                NotifyOfPropertyChange(() => CanBeRemoved);
            }
        }

        public bool HasSelection
        {
            get { return LastSelection != SelectionType.None; }
        }

        public bool HasProperty
        {
            // True only for File, Folder and Connection.
            get { return LastSelection != SelectionType.None && LastSelection != SelectionType.CentroPart && LastSelection != SelectionType.Connections; }
        }

        public bool CanBeRemoved
        {
            // True for File, Folder, Connection and Connections.
            get { return LastSelection != SelectionType.None && LastSelection != SelectionType.CentroPart; }
        }

        public bool NoMatchesFound
        {
            get { return _noMatchesFound; }
            set
            {
                // Unlike the other setters, this one has no equality check, so every assignment
                // raises a change notification.
                _noMatchesFound = value;
                NotifyOfPropertyChange(() => NoMatchesFound);
            }
        }

        /// <summary>
        /// The private setter raises no notification. The Visualize login handler notifies by hand
        /// after refreshing the value.
        /// </summary>
        public bool IsVisualize { get; private set; }

        #region Methods

        public void AddConnection()
        {
            _events.PublishOnUIThread(new LibraryActionMessage(LibraryActionMessage.MessageType.AddConnection));
        }

        public void AddCentroConnection()
        {
            _events.PublishOnUIThread(new LibraryActionMessage(LibraryActionMessage.MessageType.AddCentroConnection));
        }

        public void Delete()
        {
            _events.PublishOnUIThread(new LibraryActionMessage(LibraryActionMessage.MessageType.Delete));
        }

        public void OpenFile()
        {
            _events.PublishOnUIThread(new LibraryActionMessage(LibraryActionMessage.MessageType.OpenFile));
        }

        public void GetProperties()
        {
            _events.PublishOnUIThread(new LibraryActionMessage(LibraryActionMessage.MessageType.GetProperties));
        }

        #endregion

        public void Handle(SelectedFileMessage message)
        {
            // An empty file selection leaves the containing folder as the selection
            LastSelection = (message != null && (message.Paths == null || message.Paths.Count == 0))
                ? SelectionType.Folder : SelectionType.File;
        }

        public void Handle(SelectedFolderMessage message)
        {
            if (message == null || message.HasError)
            {
                LastSelection = SelectionType.None;
                return;
            }

            // Any other item type clears the selection, even when the message has no error.
            if (message.SelectedItemsType != 16)
            {
                LastSelection = SelectionType.None;
                return;
            }

            // A blank path is treated as Connection and any other path as Folder.
            LastSelection = string.IsNullOrWhiteSpace(message.Path) ? SelectionType.Connection : SelectionType.Folder;
        }

        public void Handle(SelectedConnectionMessage message)
        {
            if (message == null)
            {
                LastSelection = SelectionType.None;
                return;
            }
            switch (message.SelectedItemsType)
            {
                case 1:
                case 2:
                    {
                        // Types 1 and 2 depend on the path and selection count. A blank path gives
                        // None, a single selection gives Connection, and a multiple selection
                        // gives Connections.
                        LastSelection = string.IsNullOrWhiteSpace(message.Path) ? SelectionType.None : (message.IsSingleSelect ? SelectionType.Connection : SelectionType.Connections);
                        break;
                    }
                case 3:
                    // Type 3 gives Connections whenever the path is present, whatever
                    // IsSingleSelect says.
                    LastSelection = string.IsNullOrWhiteSpace(message.Path) ? SelectionType.None : SelectionType.Connections;
                    break;
                default:
                    LastSelection = SelectionType.None;
                    break;
            }
        }

        public void Handle(SelectedCentroMessage message)
        {
            if (message == null)
            {
                LastSelection = SelectionType.None;
                return;
            }
            switch (message.SelectedItemsType)
            {
                // These item types all give CentroPart, which turns off HasProperty and
                // CanBeRemoved.
                case 32:
                case 64:
                case 96:
                    LastSelection = SelectionType.CentroPart;
                    break;
                case 1:
                case 2:
                case 3:
                    {
                        // Unlike the connection handler, these types do not check Path; only
                        // IsSingleSelect decides the result.
                        LastSelection = message.IsSingleSelect ? SelectionType.Connection : SelectionType.Connections;
                        break;
                    }
                default:
                    LastSelection = SelectionType.None;
                    break;
            }
        }

        public void Handle(LibraryActionMessage message)
        {
            if (message == null)
                return;

            // Other message types are ignored, including the ones this class publishes itself.
            switch (message.Type)
            {
                case LibraryActionMessage.MessageType.LibraryCreateFinished:
                    LastSelection = SelectionType.None;
                    break;

                case LibraryActionMessage.MessageType.ShowConversion:
                    // These cases let another publisher's conversion toggle update this toolbar.
                    // Because of the setter's guard, an echo of this class's own message changes
                    // nothing.
                    ShowConversion = true;
                    break;

                case LibraryActionMessage.MessageType.HideConversion:
                    ShowConversion = false;
                    break;
            }
        }

        public void Handle(VisualizeLoginChangedMessage message)
        {
            // The value comes from the shared application property rather than from the message.
            IsVisualize = ApplicationProperties.IsVisualize;
            NotifyOfPropertyChange(() => IsVisualize);
        }

        public void OnKeyDown(KeyEventArgs keyEventArgs)
        {
            if (keyEventArgs.Key == Key.Return)
            {
                // Pressing Return publishes the search again even when the text has not changed,
                // which the SearchText setter would skip. Empty text publishes nothing.
                if (!string.IsNullOrEmpty(_searchText))
                    _events.PublishOnUIThread(new LibraryActionMessage(LibraryActionMessage.MessageType.SearchFiles, _searchText));
            }
        }

        public void ResetSearch()
        {
            // The backing fields are cleared directly so that no SearchFiles request is published.
            // Only the change notifications are raised.
            _searchText = null;
            _noMatchesFound = false;
            NotifyOfPropertyChange(() => SearchText);
            NotifyOfPropertyChange(() => NoMatchesFound);
        }

        #region Constructor
        public LibraryToolBarPanelViewModel(IEventAggregator events, double thumbnailSize)
            : base()
        {
            _events = events;
            // The null-conditional operator applies only to the subscription. The property setters
            // and command methods call _events without it.
            _events?.Subscribe(this);

            _thumbnailSize = thumbnailSize;
            IsVisualize = ApplicationProperties.IsVisualize;

            // The stored name is matched case-insensitively. A valid mode goes through the setter,
            // which publishes a display message unless the parsed value equals the field's
            // default. An unparseable setting leaves the default in place.
            if (Enum.TryParse(Settings.Default.FileDisplayMode, true, out FileDisplayMode displayMode))
                FileDisplayMode = displayMode;
        }

        #endregion
    }
}
