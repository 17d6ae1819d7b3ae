/*
 * An abstract Screen base that reports validation to WPF through IDataErrorInfo using a single
 * Error string. Bindings call the indexer, which runs the subclass Validate and returns the shared
 * Error. The Error setter calls the OnErrorChanged hook before it notifies Error and
 * NoValidationErrors.
 */
using System.ComponentModel;
using Caliburn.Micro;

namespace SpinFire.Common.ViewModels
{
    /// <summary>
    /// Adds validation support to the corresponding classes.
    /// System.ComponentModel.DataAnnotations.Validator
    /// http://stackoverflow.com/questions/2411477/wpf-how-to-validate-an-entire-object-using-a-validation-rule
    /// http://stackoverflow.com/questions/8368431/using-validation-attributes-in-idataerrorinfo
    /// </summary>
    public abstract class ValidatingScreenViewModel: Screen, IDataErrorInfo
    {
        protected abstract void Validate();

        public string Error
        {
            get => _Error;

            set
            {
                if (_Error != value)
                {
                    _Error = value;
                    OnErrorChanged();

                    NotifyOfPropertyChange(() => Error);
                    NotifyOfPropertyChange(() => NoValidationErrors);
                }
            }
        }

        public bool NoValidationErrors
        {
            get
            {
                return string.IsNullOrEmpty(_Error);
            }
        }

        /// <summary>
        /// columnName is ignored, so every bound property gets the same message.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                Validate();
                return Error;
            }
        }

        /// <summary>
        /// Hook for subclasses; it runs only when Error actually changes.
        /// </summary>
        protected virtual void OnErrorChanged()
        {
        }

        /// <summary>
        /// An empty property name tells bindings that every property changed, so they read the
        /// indexer again and Validate runs again.
        /// </summary>
        public void RefreshValidation()
        {
            NotifyOfPropertyChange(string.Empty);
        }

        #region Fields

        private string _Error;

        #endregion
    }
}
