/*
 * Shows the viewer's whole event log as plain text in an AvalonEdit editor, appending only the
 * entries added since the last render. lastLineIndex counts entries already written. Update(true)
 * resets that count and empties the editor, while Update(false) appends the rest. A loaded view
 * gets a full redraw, a view becoming visible gets an append, and LogMessages from this viewer
 * start a 200 ms timer that appends once. Copy and Export use the full log rather than the editor
 * text.
 */
#region

using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.Common.Utilities;
using SpinFire.Controls.FileFolderPicker;
using SpinFire.Viewer.Properties;
using Application = System.Windows.Application;
using DependencyPropertyChangedEventArgs = System.Windows.DependencyPropertyChangedEventArgs;
using FileDialog = Microsoft.Win32.FileDialog;
using MessageBox = System.Windows.MessageBox;

#endregion

namespace SpinFire.Viewer.ViewModels
{
    public class OutputContainerViewModel : Screen, IHandle<LogMessage>
    {
        // ----------------- INSTANCE FIELDS -----------------
        private readonly IEventAggregator eventAggregator;
        private readonly MainViewModel viewerInstance;
        private readonly DispatcherTimer dispatcherTimer;
        
        private ICSharpCode.AvalonEdit.TextEditor textEditor;

        /// <summary>
        /// Number of EventLogNotes entries already written to the editor; it equals the log's Count
        /// when the editor is up to date.
        /// </summary>
        private int lastLineIndex;
        private bool isVisible;

        public bool IsVisible
        {
            get => isVisible;
            private set => isVisible = value;
        }

        // ----------------- EVENT HANDLERS -----------------
        private async void DispatcherTimerOnTick(object sender, EventArgs e)
        {
            // A single append per timer start, covering every entry logged since the last render.
            await Update(false);
            dispatcherTimer.Stop();
        }

        // ----------------- HELPER METHODS -----------------
        private async Task Update(bool clean = true)
        {
            // While hidden or before the editor is found, nothing changes, so the missed entries
            // are appended on the next call.
            if (!IsVisible || textEditor == null)
                return;

            if (clean)
            {
                lastLineIndex = 0;
                // Update runs on pool threads, so the editor is only touched through the UI
                // thread.
                await Execute.OnUIThreadAsync(() => textEditor.Text = String.Empty);
            }

            if (lastLineIndex == viewerInstance.EventLogNotes.Count)
                return;

            // A non-zero index means the editor already holds text. For example, with 5 entries
            // shown and 3 new, GetRange(5, 3) is taken, the index becomes 8, and the text starts
            // with a line break.
            var cleanText = lastLineIndex != 0;
            var items = viewerInstance.EventLogNotes.GetRange(lastLineIndex, viewerInstance.EventLogNotes.Count - lastLineIndex);
            lastLineIndex = viewerInstance.EventLogNotes.Count;

            var builder = new StringBuilder();
            if (cleanText)
                builder.AppendLine();

            foreach (var item in items)
            {
                builder.AppendLine(item.ToString());
            }
            // TrimEnd drops the trailing line break, so the next append's leading break yields
            // exactly one separator.
            var content = builder.ToString().TrimEnd();
            await Execute.OnUIThreadAsync(() => textEditor.Text += content);
        }

        private async Task AppendIfNeeded()
        {
            await Update(false);
        }

        private async Task ClearAndUpdate()
        {
            await Update(true);
        }

        private string GetContent()
        {
            var contentBuilder = new StringBuilder();

            foreach (var item in viewerInstance.EventLogNotes)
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
            IsVisible = Views.Values.Any(v => (v as Views.OutputContainerView)?.IsVisible ?? false);

        private void OnViewIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UpdateIsVisible();

            // Run on the thread pool so the log text is built away from the UI thread.
            if ((bool)e.NewValue)
                Task.Run(AppendIfNeeded);
        }

        // ----------------- INSTANCE CALIBURN METHODS -----------------
        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);

            // A view that is not a FrameworkElement skips all setup, including the visibility
            // hook.
            if (!(view is FrameworkElement v))
                return;

            UpdateIsVisible();

            // The editor is looked up by name; if none is found, this is null and Update does
            // nothing.
            textEditor = v.FindName("TextEditor") as ICSharpCode.AvalonEdit.TextEditor;

            // Every view load redraws the whole log from the start.
            Task.Run(ClearAndUpdate);
            ((Views.OutputContainerView)view).IsVisibleChanged += OnViewIsVisibleChanged;
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            // The constructor already subscribes, so activation only re-subscribes after an
            // earlier deactivation.
            eventAggregator.Subscribe(this);
        }

        protected override void OnDeactivate(bool close)
        {
            eventAggregator.Unsubscribe(this);

            base.OnDeactivate(close);
        }

        // ----------------- INSTANCE METHODS -----------------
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

            // The main window stays disabled during the dialog and the write; the finally block
            // re-enables it even on an exception.
            Application.Current.MainWindow.IsEnabled = false;

            try
            {
                // The picker is called with only the text filter; an empty or null result means
                // nothing is written.
                var filename = FileFolderPicker.SaveFile(filter: FileFiltersUtilities.TextFilter);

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
            // This only starts the timer; entries are read when it ticks, so a burst of messages
            // within 200 ms causes one append.
            if (viewerInstance == message.Sender && 
                !dispatcherTimer.IsEnabled)
                dispatcherTimer.Start();
        }

        // ----------------- CONSTRUCTORS -----------------
        public OutputContainerViewModel(
            IEventAggregator events, 
            MainViewModel viewerInstance)
        {
            this.eventAggregator = events;
            // Subscribing here means log messages are received even before the first activation.
            this.eventAggregator.Subscribe(this);

            this.viewerInstance = viewerInstance;

            // This bit of code is used instead of AppendIfNeeded method for performance reasons and error suppression
            dispatcherTimer = new System.Windows.Threading.DispatcherTimer(
                new TimeSpan(0, 0, 0, 0, 200),
                System.Windows.Threading.DispatcherPriority.Background,
                DispatcherTimerOnTick,
                System.Windows.Threading.Dispatcher.CurrentDispatcher);
        }
    }
}
