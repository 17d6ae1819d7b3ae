/*
 * An abstract PropertyChangedBase base that reports validation through IDataErrorInfo with one
 * shared Error string. The indexer runs the subclass Validate for any column and returns that
 * string. The Error setter calls the OnErrorChanged hook and then notifies Error and its
 * ErrorContent mirror.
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
    public abstract class ValidatingViewModel: PropertyChangedBase, IDataErrorInfo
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
                    NotifyOfPropertyChange(() => ErrorContent);
                }
            }
        }

        /// <summary>
        /// Mirrors Error; the Error setter notifies both together.
        /// </summary>
        public string ErrorContent => Error;

        public string this[string columnName]
        {
            get
            {
                Validate();
                return Error;
            }
        }

        /// <summary>
        /// Hook for subclasses, run only when the message changes and before the change
        /// notifications.
        /// </summary>
        protected virtual void OnErrorChanged()
        {
        }

        public void RefreshValidation()
        {
            // Validate runs first, so Error is current before all bindings are told to refresh.
            Validate();
            NotifyOfPropertyChange(string.Empty);
        }

        #region Fields

        private string _Error;

        #endregion
    }
}
