using System.ComponentModel;

namespace SpinFire.Controls.EventArguments
{
    /// <summary>
    /// Represents a property changed event arguments.
    /// </summary>
    public class PropertyValueChangedEventArgs<T> : PropertyChangedEventArgs
    {
        /// <summary>
        /// Gets the property old value.
        /// </summary>
        public T OldValue
        {
            get { return _oldValue; }
        }

        /// <summary>
        /// Gets the property new value.
        /// </summary>
        public T NewValue
        {
            get { return _newValue; }
        }

        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="oldValue">The property's old value.</param>
        /// <param name="newValue">The property's new value.</param>
        public PropertyValueChangedEventArgs(string propertyName, T oldValue, T newValue)
            : base(propertyName)
        {
            // Both values are kept as given, so consumers can compare the old and new value of the
            // named property.
            _oldValue = oldValue;
            _newValue = newValue;
        }

        #region < Private members >

        private readonly T _oldValue;
        private readonly T _newValue;

        #endregion < Private members >
    }
}
