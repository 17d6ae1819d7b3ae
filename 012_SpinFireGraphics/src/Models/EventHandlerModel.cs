namespace SpinFire.Graphics.Models
{
    /// <summary>
    /// This class encapsulates the event handler for service event created by reviewer
    /// </summary>
    public class EventHandlerModel
    {
        /// <summary>
        /// This Enum encapsulates the event handler level for service event created by reviewer
        /// </summary>
        public enum EventType
        {
            /// <summary>
            /// Import
            /// </summary>
            Import,

            /// <summary>
            /// Information
            /// </summary>
            Info,

            /// <summary>
            /// Warning
            /// </summary>
            Warning,

            /// <summary>
            /// Error
            /// </summary>
            Error
        }

        /// <summary>
        /// Type of the event
        /// </summary>
        public EventType Type { get; private set; }

        /// <summary>
        /// DateTime of the event
        /// </summary>
        public string DateTime { get; private set; }

        /// <summary>
        /// Code of the Event
        /// </summary>
        public string Code { get; private set; }

        /// <summary>
        /// Message of the event
        /// </summary>
        public string Message { get; private set; }

        /// <summary>
        /// Returns the string of the event
        /// </summary>
        public override string ToString()
        {
            // DateTime must not be null because ToLower is called on it. A null Code or Message
            // prints as empty. Trim removes leading gaps from empty parts, e.g. empty DateTime and
            // Code with Info and "Done" give "Info: Done".
            return string.Format("{0} {1} {2}: {3}", DateTime.ToLower(), Code, Type, Message).Trim();
        }

        /// <summary>
        /// Create the event handler model
        /// </summary>
        /// <param name="eventType"></param>
        /// <param name="datetime"></param>
        /// <param name="code"></param>
        /// <param name="message"></param>
        public EventHandlerModel(EventType eventType, string datetime, string code, string message)
        {
            // Values are stored as given, with no validation or parsing of the date text.
            Type = eventType;
            DateTime = datetime;
            Code = code;
            Message = message;
        }
    }
}
