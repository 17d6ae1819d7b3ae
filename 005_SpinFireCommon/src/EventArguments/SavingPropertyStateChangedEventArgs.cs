/*
 * Holds the event arguments for saving a property: whether it was saved, whether it passed
 * validation, the value being validated, and the old and new values after a change. Every field is
 * fixed at construction except Error on the validating arguments.
 */
using System;

namespace SpinFire.Common.EventArguments
{
    public class SavingPropertyStateChangedEventArgs : EventArgs
    {
        private readonly bool _isPropertySaved;

        public bool IsPropertySaved => _isPropertySaved;

        public SavingPropertyStateChangedEventArgs(bool isPropertySaved)
        {
            _isPropertySaved = isPropertySaved;
        }
    }

    public class SavingPropertyValidatedEventArgs : EventArgs
    {
        private readonly bool _isValid;
        public bool IsValid => _isValid;

        public SavingPropertyValidatedEventArgs(bool isValid)
        {
            _isValid = isValid;
        }
    }

    public class SavingPropertyValidatingEventArgs<T> : EventArgs
    {
        private readonly T _newValue;
        public T Value => _newValue;

        /// <summary>
        /// Error has a public setter, so a handler receiving the validating arguments can fill it
        /// in for the code that raised the event to read.
        /// </summary>
        private string _error;

        public string Error
        {
            get => _error;
            set => _error = value;
        }

        public SavingPropertyValidatingEventArgs(T newValue) => _newValue = newValue;
    }

    public class SavingPropertyChangedEventArgs<T> : EventArgs
    {
        private readonly T _oldValue;
        public T OldValue => _oldValue;

        private readonly T _newValue;
        public T NewValue => _newValue;

        public SavingPropertyChangedEventArgs(T oldValue, T newValue)
        {
            _oldValue = oldValue;
            _newValue = newValue;
        }
    }
}
