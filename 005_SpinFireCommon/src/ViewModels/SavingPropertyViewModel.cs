/*
 * Holds one editable value next to its last saved copy, so a settings page can tell whether it is
 * dirty, validate it, and commit or revert it. The constructor registers the instance with its
 * parent collection through AddProperty. Each real change to Value runs in order: store the value,
 * raise the changed event, work out the dirty state again, validate, then notify bindings.
 * Validation is handed to SavingPropertyValidatingEvent handlers, and the result is cached until
 * the next change. SaveChanges makes the current value the saved one, and DiscardChanges puts the
 * saved value back through the setter, so the usual events fire.
 */
using System;
using System.Linq.Expressions;
using SpinFire.Common.EventArguments;
using SpinFire.Common.Interfaces;

namespace SpinFire.Common.ViewModels
{
    public class SavingPropertyViewModel<T>: ValidatingViewModel, ISavingPropertyViewModel
    {
        private readonly SavingPropertiesViewModel _SavingPropertiesViewModel;

        private T _Value;
        private T _SavedValue;
        /// <summary>
        /// Cache flag for the validation result; each change to Value resets it.
        /// </summary>
        private bool _IsValidated;

        public event EventHandler<SavingPropertyChangedEventArgs<T>> SavingPropertyChangedEvent;
        public event EventHandler<SavingPropertyValidatingEventArgs<T>> SavingPropertyValidatingEvent;
        public event EventHandler<SavingPropertyValidatedEventArgs> SavingPropertyValidatedEvent;
        public event EventHandler<SavingPropertyStateChangedEventArgs> SavingPropertyStateChangedEvent;

        private bool _IsSavedPropertyChanged;
        public bool IsSavedPropertyChanged
        {
            get => _IsSavedPropertyChanged;
            private set => _IsSavedPropertyChanged = value;
        }

        private bool _IsValueUpdating;
        /// <summary>
        /// True only while the Value setter runs, so event handlers can tell that the change is
        /// still in progress.
        /// </summary>
        public bool IsValueUpdating
        {
            get => _IsValueUpdating;
            private set => _IsValueUpdating = value;
        }

        public T Value
        {
            get => _Value;
            set
            {
                // Static object.Equals handles nulls, and setting an equal value raises nothing.
                if (!Equals(_Value, value))
                {
                    IsValueUpdating = true;

                    var oldValue = _Value;
                    _Value = value;
                    _IsValidated = false;

                    OnValueChange(oldValue);
                    CheckForPropertiesChange();
                    Validate();
                    
                    NotifyOfPropertyChange(() => Value);

                    IsValueUpdating = false;
                }
            }
        }

        private void OnValueChange(T oldValue)
        {
            if (SavingPropertyChangedEvent != null)
            {
                SavingPropertyChangedEvent(this, new SavingPropertyChangedEventArgs<T>(oldValue, _Value));
            }
        }

        private void CheckForPropertiesChange()
        {
            // If the setting value had been changed from another source, instances is same, but the value of the object is different.
            // Compares with value not instance.
            var changed = !Equals(_SavedValue, _Value);

            // The state event fires only when the dirty state flips; with saved value 5, editing
            // to 6 raises true, 6 to 7 raises nothing, and going back to 5 raises false.
            if (IsSavedPropertyChanged != changed)
            {
                IsSavedPropertyChanged = changed;

                if (SavingPropertyStateChangedEvent != null)
                {
                    SavingPropertyStateChangedEvent(this, new SavingPropertyStateChangedEventArgs(IsSavedPropertyChanged));
                }
            }
        }

        protected override void Validate()
        {
            if (_IsValidated) return;

            // With no handler, Error is cleared and the cache flag stays false, so a handler added
            // later is asked on the next call.
            if (SavingPropertyValidatingEvent != null)
            {
                var args = new SavingPropertyValidatingEventArgs<T>(_Value);
                SavingPropertyValidatingEvent(this, args);
                // A null error from the handlers counts as no error.
                Error = args.Error ?? string.Empty;
                _IsValidated = true;
            }
            else
            {
                Error = string.Empty;
            }
        }

        void ISavingPropertyViewModel.Validate()
        {
            Validate();
        }

        /// <summary>
        /// Called from the base Error setter only when the message really changes; it reports true
        /// when the error is empty.
        /// </summary>
        protected override void OnErrorChanged()
        {
            if (SavingPropertyValidatedEvent != null)
            {
                SavingPropertyValidatedEvent(this, new SavingPropertyValidatedEventArgs(string.IsNullOrEmpty(Error)));
            }
        }

        public void SaveChanges()
        {
            _SavedValue = _Value;
            CheckForPropertiesChange();
        }

        public void DiscardChanges()
        {
            // Goes through the setter, so it does nothing if the value already equals the saved
            // one.
            Value = _SavedValue;
        }

        public void Subscribe(EventHandler<SavingPropertyStateChangedEventArgs> savingPropertyStateChangedEventHandler)
        {
            SavingPropertyStateChangedEvent += savingPropertyStateChangedEventHandler;
        }

        /// <summary>
        /// Both copies start equal, so a new property is not dirty; a null parent throws
        /// NullReferenceException in AddProperty.
        /// </summary>
        public SavingPropertyViewModel(SavingPropertiesViewModel savingPropertiesViewModel, T value)
        {
            _SavedValue = value;
            _Value = value;
            _SavingPropertiesViewModel = savingPropertiesViewModel;

            _SavingPropertiesViewModel.AddProperty(this);
        }
    }
}
