/*
 * Ends a subscription session after a period of user inactivity. A DispatcherTimer fires every
 * InactivityPollingInterval seconds, and each tick reads the system idle time. The tick then sends
 * a heartbeat, or shows a warning on a separate thread when the timeout is near, or, once the
 * timeout is reached, disables itself, runs the timed-out callback and publishes a
 * LicenseStatusChangedMessage. Enable and Disable switch idle tracking under a lock, and
 * StartInactivityTimer creates or restarts the timer. Nothing runs until StartInactivityTimer or
 * EnableInactivityTimer is called.
 */
using Caliburn.Micro;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using SpinFire.Common.Messages;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Controls.MessageBox;
using SpinFire.Controls.Utilities;
using SpinFire.Controls;
using SpinFire.License;
using MessageBox = SpinFire.Controls.MessageBox.MessageBox;

namespace SpinFire.Common.Managers
{
    public class InactivityTimerManager
    {
        private readonly Func<Task> _onTimedOutAction;
        private readonly Func<Task> _showWarningAction;
        private readonly IEventAggregator _events;

        /// <summary>
        /// Guards IsDisabled, the timer start and stop, and _lastCheckDate across Enable, Disable
        /// and Start.
        /// </summary>
        private readonly object _lockObject;
        /// <summary>
        /// Time of the last heartbeat, or of the last timer start or stop. Each tick measures its
        /// elapsed seconds from this time.
        /// </summary>
        private DateTime _lastCheckDate;
        /// <summary>
        /// Thread that shows the current warning. It is replaced each time a new warning is raised.
        /// </summary>
        private Thread _thread;
        private MessageBox _messageBox;
        private DispatcherTimer _timer;

        private bool _isDiabled;
        public bool IsDisabled
        {
            get => _isDiabled;
            private set => _isDiabled = value;
        }

        /// <param name="onTimedOutAction">
        /// It must be an async method.
        /// There is no need to explicity call the deactivation timer,
        /// because it will be internally done.
        /// </param>
        public InactivityTimerManager(
            IEventAggregator events,
            bool isDisabled,
            Func<Task> onTimedOutAction,
            Func<Task> showWarningAction = null)
        {
            IsDisabled = isDisabled;
            _lockObject = new object();
            _events = events;
            _onTimedOutAction = onTimedOutAction;
            _showWarningAction = showWarningAction;
        }

        /// <summary>
        /// If the warning thread is still running, closes any open warning box on the UI thread and
        /// aborts the thread. Then it drops the reference.
        /// </summary>
        private void TerminateWarningThread()
        {
            if (_thread?.IsAlive ?? false)
            {
                Application.Current.Dispatcher.Invoke(() => TerminateMessageBox());
                _thread.Abort();
            }

            _thread = null;
        }

        private void TerminateMessageBox()
        {
            _messageBox?.Close(MessageBoxResult.None);
        }

        /// <summary>
        /// Three cases are checked in order. First, if at least 300 s have passed since the last
        /// check and the user was active within that span (idle &lt; elapsed), a heartbeat is sent
        /// and the clock resets; elapsed 310 with idle 20 lands here. Second, if idle time is still
        /// below Timeout, a warning is shown only during the last polling interval; if Timeout were
        /// 900, idle 840 to 899 warns. Third, any idle time at or past Timeout ends the session.
        /// </summary>
        private async Task ManageTimeout(int elapsedSeconds, int idleSeconds)
        {
            if (elapsedSeconds >= InactivityHeartbeatInterval && idleSeconds < elapsedSeconds)
            {
                InactivityUtilities.SetHeartbeat();
                _lastCheckDate = DateTime.Now;
            }
            else if (idleSeconds < InactivityUtilities.Timeout) //Check whether the timeout has not been reached yet.
            {
                if (idleSeconds >= InactivityUtilities.Timeout - InactivityPollingInterval)
                {
                    // The first placeholder gets the polling interval and the second the clock
                    // time 60 seconds from now. That 60 is written separately from
                    // InactivityPollingInterval, so both must change together.
                    string errorMessage = string.Format(Application.Current.TryFindResource("InactivityTimerWarning").ToString(), 
                        InactivityPollingInterval, 
                        DateTime.Now.AddSeconds(60).ToShortTimeString());
                    // Any warning from an earlier tick is closed first, so at most one warning
                    // thread exists at a time.
                    TerminateWarningThread();
                    _thread = new Thread(() =>
                    {
                        // Without a custom action, the default box is created and shown on the UI
                        // thread. It is kept in _messageBox so TerminateMessageBox can close it
                        // later.
                        if (_showWarningAction == null)
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                _messageBox = MessageBox.Create(errorMessage,
                                    Application.Current.TryFindResource("ImportersHeaderStatusInactive").ToString(),
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Warning);

                                MessageBox.Show(_messageBox, false);
                            });
                        }
                        else
                        {
                            // The returned task is not awaited, so the thread ends as soon as the
                            // action yields.
                            _showWarningAction();
                        }
                    });
                    _thread.Start();
                }
            }
            else
            {                
                // The timer is disabled first, so no further ticks run. The warning is closed
                // before the timed-out action runs and before listeners are notified.
                InactivityUtilities.Reset();
                DisableInactivityTimer();
                TerminateWarningThread();
                await _onTimedOutAction();
                _events.PublishOnUIThread(new LicenseStatusChangedMessage());
            }
        }

        /// <summary>
        /// Only subscription licenses are checked. For any other license type each tick returns at
        /// once, while the timer keeps running.
        /// </summary>
        private async void TimerTick(object sender, EventArgs e)
        {
            if (InactivityUtilities.GetLicenseType() != LicenseType.Subscription)
            {
                return;
            }

            // IdleTime is in milliseconds, and integer division gives whole seconds: 125400
            // becomes 125.
            int idleSeconds = (int)(IdleDetectionUtilities.IdleTime / 1000L);
            int elapsedSeconds = (int)(DateTime.Now - _lastCheckDate).TotalSeconds;
            await ManageTimeout(elapsedSeconds, idleSeconds);
        }

        /// <summary>
        /// A second call returns early. The current time is recorded so that a later start measures
        /// from now.
        /// </summary>
        public void DisableInactivityTimer()
        {
            lock (_lockObject)
            {
                if (IsDisabled)
                {
                    return;
                }

                IdleDetectionUtilities.EndTrackingUserActivity();
                IsDisabled = true;
                _timer?.Stop();
                InactivityUtilities.RemoveInactivityTime();
                _lastCheckDate = DateTime.Now;
            }
        }

        public void EnableInactivityTimer()
        {
            lock (_lockObject)
            {
                // Does nothing when the timer is already enabled or when the timeout feature is
                // off. In the second case IsDisabled stays true.
                if (!IsDisabled || !InactivityUtilities.IsTimeoutEnabled)
                {
                    return;
                }

                IdleDetectionUtilities.StartTrackingUserActivity();
                IsDisabled = false;
                // StartInactivityTimer takes the same lock again. C# lock is re-entrant on one
                // thread, so this does not deadlock.
                StartInactivityTimer();
            }
        }

        public void StartInactivityTimer()
        {
            // The timer and its Tick handler are set up only once. Later calls stop and restart
            // the timer, which also restarts the interval countdown.
            if (_timer == null)
            {
                _timer = new DispatcherTimer(DispatcherPriority.Normal)
                {
                    Interval = new TimeSpan(0, 0, InactivityPollingInterval)
                };

                _timer.Tick += TimerTick;
            }
            else
            {
                _timer.Stop();
            }

            lock (_lockObject)
            {
                // Starting sends a heartbeat and resets the elapsed-time baseline, so the first
                // tick does not count earlier time.
                if (!IsDisabled && InactivityUtilities.IsTimeoutEnabled)
                {
                    InactivityUtilities.SetHeartbeat();
                    _lastCheckDate = DateTime.Now;
                    _timer.Start();
                }
            }
        }

        /// <summary>
        /// Also sets the width of the warning window before the timeout.
        /// </summary>
        public const int InactivityPollingInterval = 60; //In seconds.
        public const int InactivityHeartbeatInterval = 300; //In seconds.
    }
}
