/*
 * Asks for the name of a new reference set, starting from a localized default. Attributes mark the
 * name as required and unique, and the existing names are held in AssociatedNames. Ok closes the
 * dialog with a true result, and NoValidationErrors is refreshed on every name change.
 */
using SpinFire.Common.Attributes;
using SpinFire.Common.Utilities;
using System.Windows;

namespace SpinFire.Common.ViewModels
{
    public sealed class NewReferenceSetViewModel : ValidatingScreen<NewReferenceSetViewModel>
    {
        #region Properties

        public string[] AssociatedNames { get; set; }

        public bool NoValidationErrors => !HasErrorsByGroup();

        [LocalizedRequired("NameRequired")]
        [LocalizedUniqueName("DuplicateReferenceSetNameValidation")]
        public string RefeferenceName
        {
            get { return m_ReferenceSetName; }
            set
            {
                m_ReferenceSetName = value;
                NotifyOfPropertyChange(() => NoValidationErrors);
                NotifyOfPropertyChange(() => RefeferenceName);
            }
        }
        #endregion
        #region Fields

        private string m_ReferenceSetName;
        #endregion
        public void Ok()
        {
            TryClose(true);
        }
        #region Constructor

        /// <summary>
        /// The default name is set through the property setter, so the change notifications fire as
        /// soon as the view model is constructed.
        /// </summary>
        public NewReferenceSetViewModel(string[] names)
        {
            AssociatedNames = names;
            RefeferenceName = Application.Current.TryFindResource("ReferenceSet").ToString();
        }
        #endregion
    }
}
