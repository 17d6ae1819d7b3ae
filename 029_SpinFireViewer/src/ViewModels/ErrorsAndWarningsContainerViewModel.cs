/*
 * Shows a filtered, searchable list of the error and warning entries from a viewer's event log,
 * with per-type counts, clipboard copy and text export. RefreshCollections rebuilds DisplayItems
 * from EventLogNotes, but only while the view is visible. It filters by the type toggles and a
 * case-insensitive match on message or code. Search edits, toggles, Enter and the view becoming
 * visible all go through it. A LogMessage from the same viewer adds only the newest entry, if it
 * passes the filter, and a 200 ms timer then raises the change notifications once for the whole
 * burst.
 */
#region using

using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Threading;
using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.Common.Utilities;
using SpinFire.Controls.FileFolderPicker;
using SpinFire.Graphics.Models;
using SpinFire.Viewer.Properties;
using Application = System.Windows.Application;
using Clipboard = System.Windows.Clipboard;
using DependencyPropertyChangedEventArgs = System.Windows.DependencyPropertyChangedEventArgs;
using MessageBox = System.Windows.MessageBox;

#endregion

namespace SpinFire.Viewer.ViewModels
{
    public class ErrorsAndWarningsContainerViewModel : Screen, IHandle<LogMessage>, IHandle<UpdateLanguageMessage>
    {
        // ----------------- INSTANCE FIELDS -----------------
        private readonly IEventAggregator eventAggregator;
        /// <summary>
        /// Source of the log entries, and also compared with LogMessage.Sender so that only this
        /// viewer's messages are handled.
        /// </summary>
        private readonly MainViewModel viewerInstance;
        /// <summary>
        /// Created in the constructor with a 200 ms interval at background priority, it is started
        /// by Handle(LogMessage) and stopped after its first tick. Messages arriving within those
        /// 200 ms therefore share one round of notifications.
        /// </summary>
        private readonly DispatcherTimer dispatcherTimer;
        private bool noMatchesFound;
        private string searchText;
        private BindableCollection<EventHandlerModel> displayItems;
        private bool isErrorsFilterChecked;
        private bool isWarningsFilterChecked;
        /// <summary>
        /// RefreshCollections does nothing while this is false, so the list is only rebuilt when
        /// the view is or becomes visible.
        /// </summary>
        private bool isVisible;

        // ----------------- EVENT HANDLERS -----------------
        private async void DispatcherTimerOnTick(object sender, EventArgs e)
        {
            // Notifications are raised from a pool thread; stopping after the await makes each
            // start of the timer yield exactly one tick.
            await Task.Run(UpdateCollection);
            dispatcherTimer.Stop();
        }

        // ----------------- HELPER METHODS -----------------
        private void RefreshCollections()
        {
            // A hidden panel skips the rebuild; OnViewIsVisibleChanged calls this again once the
            // view is shown, so the list catches up then.
            if (!IsVisible)
                return;

            // Clear plus AddRange keeps the same bound collection instance while the filter is
            // re-applied to every entry of the full log.
            DisplayItems.Clear();
            DisplayItems.AddRange(viewerInstance.EventLogNotes.Where(a =>
                DisplayWindow(a)));

            NotifyOfPropertyChange(() => DisplayItems);
            NotifyOfPropertyChange(() => WarningsCount);
            NotifyOfPropertyChange(() => ErrorsCount);
        }

        /// <summary>
        /// An entry is shown only if its type toggle is on and it matches the search text.
        /// </summary>
        private bool DisplayWindow(EventHandlerModel a) =>
            CheckIfEventTypeSelected(a) && CheckIfStringContainsAnElementOneOf(a);

        /// <summary>
        /// Only Error and Warning entries can pass, so any other type never appears; with both
        /// toggles off the list is empty.
        /// </summary>
        private bool CheckIfEventTypeSelected(EventHandlerModel a) =>
            (isErrorsFilterChecked && a.Type == EventHandlerModel.EventType.Error) ||
            (isWarningsFilterChecked && a.Type == EventHandlerModel.EventType.Warning);

        /// <summary>
        /// A null or empty search matches everything; otherwise both sides are lower-cased, so
        /// searching "err" matches a code of "ERR42".
        /// </summary>
        private bool CheckIfStringContainsAnElementOneOf(EventHandlerModel a) =>
            String.IsNullOrEmpty(searchText) || a.Message.ToLower().Contains(searchText.ToLower()) ||
            a.Code.ToLower().Contains(searchText.ToLower());

        /// <summary>
        /// One line per displayed item via its ToString, so Copy and Export both output only what
        /// the current filter shows.
        /// </summary>
        private string GetContent()
        {
            System.Text.StringBuilder contentBuilder = new System.Text.StringBuilder();

            foreach (EventHandlerModel item in DisplayItems)
            {
                contentBuilder.AppendLine(item.ToString());
            }
            return contentBuilder.ToString();
        }

        /// <summary>
        /// Visible if any attached view of this type is visible; views of any other type count as
        /// hidden.
        /// </summary>
        private void UpdateIsVisible() =>
            IsVisible = Views.Values.Any(v => (v as Views.ErrorsAndWarningsContainerView)?.IsVisible ?? false);

        private void OnViewIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UpdateIsVisible();

            // Only becoming visible triggers a rebuild; hiding just updates the flag.
            if ((bool)e.NewValue)
                RefreshCollections();
        }

        // ----------------- INSTANCE PROPERTIES -----------------
        public BindableCollection<EventHandlerModel> DisplayItems
        {
            get => displayItems;
            set => displayItems = value;
        }

        public bool NoMatchesFound
        {
            get => noMatchesFound;
            set
            {
                noMatchesFound = value;
                NotifyOfPropertyChange(() => NoMatchesFound);
            }
        }

        /// <summary>
        /// Setters on both toggles neither notify nor rebuild; the Toggle methods call
        /// RefreshCollections themselves.
        /// </summary>
        public bool IsErrorsFilterChecked
        {
            get => isErrorsFilterChecked;
            set => isErrorsFilterChecked = value;
        }

        public bool IsWarningsFilterChecked
        {
            get => isWarningsFilterChecked;
            set => isWarningsFilterChecked = value;
        }

        public string SearchText
        {
            get => searchText;
            set
            {
                // Assigning the same value skips both the notification and the rebuild.
                if (value != searchText)
                {
                    searchText = value;
                    NotifyOfPropertyChange(() => SearchText);

                    RefreshCollections();
                }
            }
        }

        public string ErrorsCount
        {
            get
            {
                var errorsCount = viewerInstance.EventLogNotes.Count(a =>
                    a.Type == EventHandlerModel.EventType.Error);

                var displayedErrorsCount = DisplayItems.Count(a =>
                    a.Type == EventHandlerModel.EventType.Error);

                // With 10 errors in the log and 3 displayed, the FilteredRecordsCount resource is
                // formatted with 3 then 10; if all 10 are displayed the text is just "10".
                var filteredRecordsCount = displayedErrorsCount != errorsCount
                    ? String.Format(Application.Current.TryFindResource("FilteredRecordsCount").ToString(),
                        displayedErrorsCount, errorsCount)
                    : errorsCount.ToString();

                // The localized "Errors" word is appended, so this must be re-read after a
                // language change.
                return $"{filteredRecordsCount} {Application.Current.FindResource("Errors")}";
            }
        }

        public string WarningsCount
        {
            get
            {
                var warningsCount = viewerInstance.EventLogNotes.Count(a =>
                    a.Type == EventHandlerModel.EventType.Warning);

                var displayedWarningsCount = DisplayItems.Count(a =>
                    a.Type == EventHandlerModel.EventType.Warning);

                var filteredRecordsCount = displayedWarningsCount != warningsCount
                    ? String.Format(Application.Current.TryFindResource("FilteredRecordsCount").ToString(),
                        displayedWarningsCount, warningsCount)
                    : warningsCount.ToString();

                return $"{filteredRecordsCount} {Application.Current.FindResource("Warnings")}";
            }
        }

        /// <summary>
        /// Only UpdateIsVisible sets this, and no change notification is raised.
        /// </summary>
        public bool IsVisible
        {
            get => isVisible;
            private set => isVisible = value;
        }

        // ----------------- INSTANCE CALIBURN METHODS -----------------
        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);

            // The flag is set first so that the following RefreshCollections is not skipped for an
            // already visible view.
            UpdateIsVisible();

            RefreshCollections();

            ((Views.ErrorsAndWarningsContainerView)view).IsVisibleChanged += OnViewIsVisibleChanged;
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            // The constructor already subscribes, so messages arrive before the first activation
            // as well; deactivation stops them until the next activation.
            eventAggregator.Subscribe(this);
        }

        protected override void OnDeactivate(bool close)
        {
            eventAggregator.Unsubscribe(this);

            base.OnDeactivate(close);
        }

        // ----------------- INSTANCE METHODS -----------------
        public void OnKeyDown(KeyEventArgs e)
        {
            // Enter rebuilds with the current search; Escape clears the search, and the SearchText
            // setter rebuilds only if it was not already empty.
            switch (e.Key)
            {
                case Key.Return:
                    RefreshCollections();
                    break;
                case Key.Escape:
                    SearchText = String.Empty;
                    break;
            }
        }

        public void ToggleWarningsFilter()
        {
            IsWarningsFilterChecked = !IsWarningsFilterChecked;
            RefreshCollections();
        }

        public void ToggleErrorsFilter()
        {
            IsErrorsFilterChecked = !IsErrorsFilterChecked;
            RefreshCollections();
        }

        public void Copy()
        {
            if (viewerInstance == null)
                return;

            Clipboard.Clear();
            Clipboard.SetText(GetContent());
        }

        public void Export()
        {
            if (viewerInstance == null)
                return;

            // The main window stays disabled while the save dialog is open and the file is
            // written; the finally block re-enables it even if either throws.
            Application.Current.MainWindow.IsEnabled = false;

            try
            {
                var filename = FileFolderPicker.SaveFile(Application.Current.TryFindResource("ErrorsAndWarnings").ToString(),
                    filter: FileFiltersUtilities.TextFilter);

                // An empty or null name from the picker means nothing is written.
                if (!String.IsNullOrEmpty(filename))
                    ZetaLongPaths.ZlpIOHelper.WriteAllText(filename, GetContent());
            }
            finally
            {
                Application.Current.MainWindow.IsEnabled = true;
            }
        }

        public void Handle(LogMessage message)
        {
            // The newest log entry is taken to be the last element of EventLogNotes.
            if (viewerInstance == message.Sender)
            {
                var item = viewerInstance.EventLogNotes[viewerInstance.EventLogNotes.Count - 1];

                // Entries that fail the filter neither get added nor start the timer.
                if (!DisplayWindow(item))
                    return;

                // This bit of code is used instead of RefreshCollections method for performance reasons                
                DisplayItems.Add(item);

                // Unlike RefreshCollections, this path does not check IsVisible; if the timer is
                // already running, the pending tick covers the new item.
                if (!dispatcherTimer.IsEnabled)
                    dispatcherTimer.Start();
            }
        }

        public void Handle(UpdateLanguageMessage message)
        {
            // Both count strings embed localized resources, so they are re-read after a language
            // change.
            NotifyOfPropertyChange(() => ErrorsCount);
            NotifyOfPropertyChange(() => WarningsCount);
        }

        // ----------------- CONSTRUCTORS -----------------
        public ErrorsAndWarningsContainerViewModel(
            IEventAggregator events, 
            MainViewModel viewerInstance)
        {
            this.eventAggregator = events;
            this.eventAggregator.Subscribe(this);

            this.viewerInstance = viewerInstance;
            DisplayItems = new BindableCollection<EventHandlerModel>();
            
            // With both toggles on at start, every error and warning is shown.
            IsErrorsFilterChecked = true;
            IsWarningsFilterChecked = true;

            // This bit of code is used instead of RefreshCollection method for performance reasons
            dispatcherTimer = new System.Windows.Threading.DispatcherTimer(
                new TimeSpan(0, 0, 0, 0, 200),
                System.Windows.Threading.DispatcherPriority.Background,
                DispatcherTimerOnTick,
                System.Windows.Threading.Dispatcher.CurrentDispatcher);
        }

        /// <summary>
        /// Notifies that the error/warning lists and counts have changed.
        /// </summary>
        private void UpdateCollection()
        {
            // Raising DisplayItems makes bindings re-read the list, and the two counts are
            // recomputed on read.
            NotifyOfPropertyChange(() => DisplayItems);
            NotifyOfPropertyChange(() => WarningsCount);
            NotifyOfPropertyChange(() => ErrorsCount);
        }
    }
}
