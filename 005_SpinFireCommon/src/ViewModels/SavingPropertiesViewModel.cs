/*
 * Combines many saving property view models into two flags: whether any has changes and whether
 * any is invalid. Each added property's state and validation events keep a changed set and an
 * invalid set up to date, and each flag is recomputed from its set's count. Save, discard and
 * clear set _isChanging so that state events raised by the properties during the loop are ignored;
 * afterwards the changed set is emptied and both flags are recomputed.
 */
using System.Collections.Generic;
using Caliburn.Micro;
using SpinFire.Common.EventArguments;
using SpinFire.Common.Interfaces;

namespace SpinFire.Common.ViewModels
{
    public class SavingPropertiesViewModel : PropertyChangedBase
    {
        public delegate void SavingPropertyStateChangedEventHandler(object sender, SavingPropertyStateChangedEventArgs e);
        public event System.EventHandler PropertiesStateChanged;
        
        public delegate void SavingPropertyValidatedEventHandler(object sender, SavingPropertyValidatedEventArgs e);
        public event System.EventHandler PropertiesValidationChanged;

        private readonly HashSet<ISavingPropertyViewModel> _properties;
        /// <summary>
        /// Members whose last state event had IsPropertySaved true and that have not been saved,
        /// discarded or removed since.
        /// </summary>
        private readonly HashSet<ISavingPropertyViewModel> _changedProperties;
        private readonly HashSet<ISavingPropertyViewModel> _invalidProperties;
        /// <summary>
        /// Mutes OnSavingPropertyStateChanged while the bulk operations enumerate or clear the
        /// sets.
        /// </summary>
        private bool _isChanging;
        private bool _isAnyPropertyChanged;
        private bool _isAnyPropertyInvalid;

        public bool IsAnyPropertyChanged
        {
            get => _isAnyPropertyChanged;
            // The notification and PropertiesStateChanged fire only on a transition. For example,
            // a second changed property leaves the flag true and raises nothing.
            private set
            {
                if (_isAnyPropertyChanged != value)
                {
                    _isAnyPropertyChanged = value;
                    NotifyOfPropertyChange("IsAnyPropertyChanged");
                    if (PropertiesStateChanged != null)
                    {
                        PropertiesStateChanged(this, new System.EventArgs());
                    }
                }
            }
        }
        public bool IsAnyPropertyInvalid
        {
            get => _isAnyPropertyInvalid;
            private set
            {
                if (_isAnyPropertyInvalid != value)
                {
                    _isAnyPropertyInvalid = value;
                    NotifyOfPropertyChange("IsAnyPropertyInvalid");
                    PropertiesValidationChanged?.Invoke(this, new System.EventArgs());
                }
            }
        }

        private void UpdateIsAnyPropertyChanged()
        {
            IsAnyPropertyChanged = _changedProperties.Count != 0;
        }

        private void UpdateIsAnyPropertyInvalid()
        {
            IsAnyPropertyInvalid = _invalidProperties.Count != 0;
        }

        private void OnSavingPropertyStateChanged(object a, SavingPropertyStateChangedEventArgs eventArgs)
        {
            // HashSet Add and Remove ignore repeats, so duplicate state events do not change the
            // count.
            if (this._isChanging || !(a is ISavingPropertyViewModel propertyViewModel))
            {
                return;
            }

            if (eventArgs.IsPropertySaved)
            {
                _changedProperties.Add(propertyViewModel);
            }
            else
            {
                _changedProperties.Remove(propertyViewModel);
            }
            UpdateIsAnyPropertyChanged();
        }

        private void OnSavingPropertyValidated(object a, SavingPropertyValidatedEventArgs eventArgs)
        {
            // Not ignored during a bulk discard: a reverted value's validation must reach the
            // invalid set, which no bulk operation enumerates.
            if (!(a is ISavingPropertyViewModel propertyViewModel))
            {
                return;
            }

            if (eventArgs.IsValid)
            {
                _invalidProperties.Remove(propertyViewModel);
            }
            else
            {
                _invalidProperties.Add(propertyViewModel);
            }
            UpdateIsAnyPropertyInvalid();
        }

        public void AddProperty(ISavingPropertyViewModel savingPropertyViewModel)
        {
            // Add returns false for a property already registered, so it is not subscribed twice.
            if (_properties.Add(savingPropertyViewModel))
            {
                savingPropertyViewModel.SavingPropertyStateChangedEvent += OnSavingPropertyStateChanged;
                savingPropertyViewModel.SavingPropertyValidatedEvent += OnSavingPropertyValidated;
                // Validate runs after subscribing, so any validation event it raises reaches
                // OnSavingPropertyValidated and records the initial validity.
                savingPropertyViewModel.Validate();
            }
        }

        public void RemoveProperty(ISavingPropertyViewModel savingPropertyViewModel)
        {
            // Removal also drops the property from the changed and invalid sets, so it no longer
            // counts toward the flags.
            if (_properties.Remove(savingPropertyViewModel))
            {
                savingPropertyViewModel.SavingPropertyStateChangedEvent -= OnSavingPropertyStateChanged;
                savingPropertyViewModel.SavingPropertyValidatedEvent -= OnSavingPropertyValidated;
                _changedProperties.Remove(savingPropertyViewModel);
                _invalidProperties.Remove(savingPropertyViewModel);
                UpdateIsAnyPropertyChanged();
                UpdateIsAnyPropertyInvalid();
            }
        }

        public void SaveChanges()
        {
            // The muting keeps state events raised by SaveChanges from adding to or removing from
            // _changedProperties while it is enumerated, which the HashSet enumerator would reject
            // with an exception.
            this._isChanging = true;
            foreach (var changedProperty in _changedProperties)
            {
                changedProperty.SaveChanges();
            }
            _changedProperties.Clear();
            this._isChanging = false;
            UpdateIsAnyPropertyChanged();
            // The invalid flag is recomputed too, since validation events are not muted and may
            // have changed the invalid set during the loop.
            UpdateIsAnyPropertyInvalid();
        }

        public void DiscardChanges()
        {
            // Muted for the same reason as SaveChanges: reverting a property can raise state
            // events during the loop.
            this._isChanging = true;
            foreach (var changedProperty in _changedProperties)
            {
                changedProperty.DiscardChanges();
            }
            _changedProperties.Clear();
            this._isChanging = false;
            UpdateIsAnyPropertyChanged();
            UpdateIsAnyPropertyInvalid();
        }
        
        /// <summary>
        /// Unhooks every property and empties the changed and invalid sets, so the flags
        /// recomputed below become false.
        /// </summary>
        public void ClearProperties()
        {
            this._isChanging = true;
            foreach (var property in _properties)
            {
                property.SavingPropertyStateChangedEvent -= OnSavingPropertyStateChanged;
                property.SavingPropertyValidatedEvent -= OnSavingPropertyValidated;
            }
            _properties.Clear();
            _changedProperties.Clear();
            _invalidProperties.Clear();
            this._isChanging = false;
            UpdateIsAnyPropertyChanged();
            UpdateIsAnyPropertyInvalid();
        }

        public void Validate()
        {
            // Any validation events the properties raise update the invalid set through
            // OnSavingPropertyValidated.
            foreach (var property in _properties)
            {
                property.Validate();
            }
        }

        public SavingPropertiesViewModel()
        {
            _properties = new HashSet<ISavingPropertyViewModel>();
            _changedProperties = new HashSet<ISavingPropertyViewModel>();
            _invalidProperties = new HashSet<ISavingPropertyViewModel>();
        }
    }
}
