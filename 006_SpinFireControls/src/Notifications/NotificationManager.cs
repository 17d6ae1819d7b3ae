using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace SpinFire.Controls.Notifications
{
    /// <summary>
    /// Shows notifications as small windows stacked upwards from the bottom right of the screen's
    /// work area. A notification closes when clicked (after onClick) or when its time runs out; a
    /// time too long for a timer (such as TimeSpan.MaxValue) keeps it until clicked. onClose runs
    /// once it is closed. Without an expiration time it stays five seconds.
    /// </summary>
    public class NotificationManager : INotificationManager
    {
        private static readonly TimeSpan DefaultExpirationTime = TimeSpan.FromSeconds(5);
        private static readonly List<Window> OpenWindows = new List<Window>();
        private readonly Dispatcher dispatcher;

        /// <param name="dispatcher">The UI dispatcher; null takes the application's.</param>
        public NotificationManager(Dispatcher dispatcher = null)
        {
            this.dispatcher = dispatcher ?? Application.Current?.Dispatcher ?? Dispatcher.CurrentDispatcher;
        }

        public void Show(object content, string areaName = "", TimeSpan? expirationTime = null, Action onClick = null, Action onClose = null)
        {
            dispatcher.BeginInvoke(new Action(() => ShowWindow(content, expirationTime ?? DefaultExpirationTime, onClick, onClose)));
        }

        private static void ShowWindow(object content, TimeSpan expirationTime, Action onClick, Action onClose)
        {
            var window = new Window
            {
                WindowStyle = WindowStyle.None,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                ShowActivated = false,
                Topmost = true,
                Width = 320,
                SizeToContent = SizeToContent.Height,
                Content = CreateView(content)
            };
            window.MouseLeftButtonUp += (_, _) =>
            {
                onClick?.Invoke();
                window.Close();
            };
            window.Closed += (_, _) =>
            {
                OpenWindows.Remove(window);
                onClose?.Invoke();
            };

            if (expirationTime > TimeSpan.Zero && expirationTime.TotalMilliseconds <= int.MaxValue)
            {
                var timer = new DispatcherTimer { Interval = expirationTime };
                timer.Tick += (_, _) =>
                {
                    timer.Stop();
                    window.Close();
                };
                timer.Start();
            }

            // Above the notifications already open.
            double bottom = SystemParameters.WorkArea.Bottom;
            foreach (var open in OpenWindows)
                bottom = Math.Min(bottom, open.Top);
            window.Loaded += (_, _) =>
            {
                window.Left = SystemParameters.WorkArea.Right - window.ActualWidth - 8;
                window.Top = bottom - window.ActualHeight - 8;
            };
            OpenWindows.Add(window);
            window.Show();
        }

        private static object CreateView(object content)
        {
            if (!(content is NotificationContent notification))
                return content;

            var panel = new StackPanel { Margin = new Thickness(12) };
            panel.Children.Add(new TextBlock { Text = notification.Title, FontWeight = FontWeights.Bold, TextWrapping = TextWrapping.Wrap });
            panel.Children.Add(new TextBlock { Text = notification.Message, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 4, 0, 0) });
            return new Border
            {
                Background = Brushes.WhiteSmoke,
                BorderThickness = new Thickness(0, 0, 0, 4),
                BorderBrush = notification.Type switch
                {
                    NotificationContent.NotificationType.Success => Brushes.ForestGreen,
                    NotificationContent.NotificationType.Warning => Brushes.Orange,
                    NotificationContent.NotificationType.Error => Brushes.Firebrick,
                    _ => Brushes.SteelBlue
                },
                Child = panel
            };
        }
    }
}
