/*
 * Mirrors processing-progress messages from the event aggregator into bindable properties for a
 * busy indicator with an optional cancel button. A started message resets the state and stores the
 * cancel action. When notifications are enabled in the application settings, it also starts a
 * timer that sets a flag after the configured number of seconds. The finished message clears the
 * state and shows a popup only if that flag was set or the message asks to be shown as a
 * notification. A static, lock-guarded count per message hash code, shared by all instances, stops
 * repeat "show once" notifications until their popups close.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using System.Windows;
using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.Common.Properties;
using SpinFire.Controls.BusyIndicator;
using SpinFire.Controls.Notifications;

namespace SpinFire.Common.ViewModels
{
    /// <summary>
    /// Busy indicator view model implementation
    /// </summary>
    public class BusyIndicatorViewModel : PropertyChangedBase, IBusyIndicatorViewModel,
        IHandle<ProcessingStartedMessage>,
        IHandle<ProcessingMessageMessage>,
        IHandle<ProcessingValueMessage>,
        IHandle<ProcessingFinishedMessage>,
        IHandle<CancelButtonEnabledMessage>,
        IDisposable
    {
        // Private fields
        #region Private fields

        private readonly IEventAggregator eventAggregator;
        private readonly NotificationManager notificationManager;

        private string headerMessage;
        private string processingMessage;
        private double processingValue;
        private bool isBusy;
        private bool isIndeterminate;
        private Visibility cancelButtonVisibility;
        private bool isCancelButtonEnabled;

        private System.Action cancelAction;

        private Timer showTimer;
        private bool isDisposed;

        /// <summary>
        /// Keyed by message hash code and shared by every instance. Showing a popup adds one to its
        /// count and closing that popup takes one away, so a key stays present while at least one
        /// popup with that hash is open.
        /// </summary>
        private static readonly Dictionary<int, int> shownNotifications = new Dictionary<int, int>();
        /// <summary>
        /// Guards every read and write of the shared dictionary, because popups from parallel
        /// processing may add or remove counts at the same time.
        /// </summary>
        private static readonly object notificationLock = new object();

        /// <summary>
        /// Set by the timer's Elapsed handler once processing has run for the configured time, then
        /// read by the finished handler, which sets it back to false after handling the
        /// notification.
        /// </summary>
        private bool canShow;
        private bool isNotificationEnabled;
        /// <summary>
        /// Both values are in seconds: the timer interval is this value times 1000, and non-warning
        /// popups expire after the duration.
        /// </summary>
        private int showTimeInterval;
        private int duration;

        #endregion // Private fields


        // Public properties
        #region Public properties

        public string HeaderMessage
        {
            get => headerMessage;
            // Each setter raises PropertyChanged on every assignment, even when the value is
            // unchanged.
            set
            {
                headerMessage = value;

                NotifyOfPropertyChange(() => HeaderMessage);
            }
        }

        public string ProcessingMessage
        {
            get => processingMessage;
            set
            {
                processingMessage = value;

                NotifyOfPropertyChange(() => ProcessingMessage);
            }
        }

        public double ProcessingValue
        {
            get => processingValue;
            set
            {
                processingValue = value;

                NotifyOfPropertyChange(() => ProcessingValue);
            }
        }

        public bool IsBusy
        {
            get => isBusy;
            set
            {
                isBusy = value;

                NotifyOfPropertyChange(() => IsBusy);
            }
        }

        public bool IsIndeterminate
        {
            get => isIndeterminate;
            set
            {
                isIndeterminate = value;

                NotifyOfPropertyChange(() => IsIndeterminate);
            }
        }

        public Visibility CancelButtonVisibility
        {
            get => cancelButtonVisibility;
            set
            {
                cancelButtonVisibility = value;

                NotifyOfPropertyChange(() => CancelButtonVisibility);
            }
        }

        public bool IsCancelButtonEnabled
        {
            get => isCancelButtonEnabled;
            set
            {
                isCancelButtonEnabled = value;

                NotifyOfPropertyChange(() => IsCancelButtonEnabled);
            }
        }

        #endregion // Public properties


        // Constructors
        #region Constructors

        public BusyIndicatorViewModel(IEventAggregator events, bool isSubscribe = true)
        {
            eventAggregator = events;
            // If subscription is skipped, the instance reacts to messages only when its Handle
            // methods are called directly.
            if (isSubscribe)
                eventAggregator.Subscribe(this);

            // Setup the initial state
            isBusy = false;
            isIndeterminate = false;
            cancelButtonVisibility = Visibility.Collapsed;
            // Only a CancelButtonEnabledMessage or a new started message changes this.
            isCancelButtonEnabled = true;

            // Creating the Notification manager
            notificationManager = new NotificationManager(null);

            // Get settings from the software
            isNotificationEnabled = ApplicationSettings.Default.NotificationEnabled;
            // Settings are read once, so later changes reach only instances created afterwards.
            showTimeInterval = ApplicationSettings.Default.NotificationTimeLimit;
            duration = ApplicationSettings.Default.NotificationDuration;
        }

        ~BusyIndicatorViewModel()
        {
            // Passing false keeps the finalizer from touching the timer; only the disposed flag is
            // set.
            Dispose(false);
        }

        #endregion // Constructors


        // Public methods
        #region Public methods

        public void Cancel()
        {
            cancelAction?.Invoke();
            // Clearing the action makes repeated cancel clicks do nothing until the next started
            // message supplies a new one.
            cancelAction = null;
        }

        #endregion // Public methods


        // Protected methods
        #region Protected methods

        /// <summary>
        /// Tracks if the notification with this hash is shown.
        /// Prevents calling showing the same notification multiple times during parallel processing.
        /// </summary>
        private static void AddNotification(int hashCode)
        {
            lock (notificationLock)
            {
                // A duplicate hash raises the count, so two open popups need two closes before the
                // hash counts as not shown.
                if (shownNotifications.ContainsKey(hashCode))
                    shownNotifications[hashCode] += 1;
                else
                    shownNotifications.Add(hashCode, 1);
            }
        }

        private static void RemoveNotification(int hashCode)
        {
            lock (notificationLock)
            {
                if (shownNotifications.TryGetValue(hashCode, out var count))
                {
                    // At count 1 the key is removed, and IsNotificationShown reports false again.
                    if (count > 1)
                        shownNotifications[hashCode] -= 1;
                    else
                        shownNotifications.Remove(hashCode);
                }
            }
        }

        private static bool IsNotificationShown(int hashCode)
        {
            lock (notificationLock)
            {
                // A hash that is not present counts as not shown.
                return shownNotifications.TryGetValue(hashCode, out var count) && count > 0;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (isDisposed)
                return;

            if (disposing)
            {
                // The timer is the only resource released here.
                showTimer?.Dispose();
            }

            isDisposed = true;
        }

        #endregion // Protected methods


        // Private methods
        #region Private methods

        /// <summary>
        /// Release memory resources
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Processing started event
        /// </summary>
        /// <param name="message">Contains message info</param>
        public void Handle(ProcessingStartedMessage message)
        {
            HeaderMessage = message.HeaderMessage;
            IsIndeterminate = message.IsIndeterminate;

            cancelAction = message.CancelAction;
            // The cancel button is shown only when the started message carries a cancel action.
            CancelButtonVisibility = cancelAction != null ? Visibility.Visible : Visibility.Collapsed;
            IsCancelButtonEnabled = true;

            // Progress is reset so the bar does not begin at the previous run's value.
            ProcessingValue = 0;
            IsBusy = true;

            // Timer logic for notifications
            if (isNotificationEnabled)
            {
                // Initializing and configuring the timer
                showTimer?.Dispose();
                // Any earlier timer is disposed first, so back-to-back starts never leave two
                // timers able to set the flag. For example, a limit of 5 gives an interval of 5000
                // ms.
                showTimer = new Timer
                {
                    Interval = showTimeInterval * 1000
                };
                showTimer.Elapsed += (_, _) =>
                {
                    // Runs on a timer thread and only sets the flag, so firing more than once has
                    // no further effect.
                    canShow = true;
                };
                showTimer.Start();
            }
        }

        /// <summary>
        /// Processing message event
        /// </summary>
        /// <param name="message">Contains message info</param>
        public void Handle(ProcessingMessageMessage message)
        {
            // The text stays until the finished message clears it; a started message does not
            // reset it.
            ProcessingMessage = message.ProcessingMessage;
        }

        /// <summary>
        /// Processing value event
        /// </summary>
        /// <param name="message">Contains message info</param>
        public void Handle(ProcessingValueMessage message)
        {
            // The value is stored as given, with no clamping; start and finish both reset it to 0.
            ProcessingValue = message.ProcessingValue;
        }

        /// <summary>
        /// Processing finished event
        /// </summary>
        /// <param name="message">Contains message info</param>
        public void Handle(ProcessingFinishedMessage message)
        {
            IsBusy = false;
            ProcessingMessage = string.Empty;
            ProcessingValue = 0.0;
            cancelAction = null;
            // Stopping the timer keeps the flag from being set after processing has ended, while
            // leaving any already-set flag for the checks below.
            showTimer?.Stop();

            // If notifications turned off and message is not a notification
            if (!canShow && !message.ShowAsNotification)
                return;

            // Check if the message is not empty
            if (string.IsNullOrEmpty(message.Information))
                return;

            string header = message.ShowAsNotification
                ? Application.Current.TryFindResource("Warning").ToString()
                : message.IsSuccess
                    ? Application.Current.TryFindResource("Completed").ToString()
                    : Application.Current.TryFindResource("Failed").ToString();
            // The message's own GetHashCode keys the shown-count. Only a message that is both a
            // notification and show-once is skipped, and only while a popup with the same hash is
            // still open. Warning popups get TimeSpan.MaxValue as their expiration, while others
            // expire after the configured duration. Closing a popup takes its count back down.
            int hashCode = message.GetHashCode();

            // Notification is shown unless it may be shown only once and already is
            if (!(message.ShowAsNotification && message.ShowNotificationOnce) ||
                !IsNotificationShown(hashCode))
            {
                // Showing the Notification
                notificationManager.Show(new NotificationContent
                    {
                        Title = header,
                        Message = message.Information,
                        Type = message.IsSuccess
                            ? NotificationContent.NotificationType.Success
                            : NotificationContent.NotificationType.Error
                    },
                    expirationTime: message.ShowAsNotification
                        ? TimeSpan.MaxValue
                        : TimeSpan.FromSeconds(duration),
                    onClose: () => RemoveNotification(hashCode));

                // Do not show notifications for this pointer anymore
                AddNotification(hashCode);
            }

            // Turn off the notification shown flag
            canShow = false;
        }

        /// <summary>
        /// Cancel button enabled event
        /// </summary>
        /// <param name="message">Contains message info</param>
        public void Handle(CancelButtonEnabledMessage message)
        {
            // This changes only whether the button is enabled; its visibility still depends on the
            // started message's cancel action.
            IsCancelButtonEnabled = message.IsEnabled;
        }

        #endregion // Private methods
    }
}
