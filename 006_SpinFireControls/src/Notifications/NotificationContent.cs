namespace SpinFire.Controls.Notifications
{
    /// <summary>What a notification shows: a title, a message and its kind.</summary>
    public class NotificationContent
    {
        public enum NotificationType
        {
            Information,
            Success,
            Warning,
            Error
        }

        public string Title { get; set; }

        public string Message { get; set; }

        public NotificationType Type { get; set; }
    }
}
