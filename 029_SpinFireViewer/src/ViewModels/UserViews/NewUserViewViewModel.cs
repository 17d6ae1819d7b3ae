/*
 * Backs the dialog used both to name a new user view and to rename an existing one. The entered
 * name is checked against the base class's required-field rule and against names already used in
 * the owning view group. Each change to ViewName recomputes the duplicate flag and raises
 * notifications for the derived properties that enable the buttons. Ok closes the dialog with
 * true, after which the caller reads ViewName (trimmed) and MakeThisTheStartupView.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using SpinFire.Common.Attributes;
using SpinFire.Common.Utilities;

namespace SpinFire.Viewer.ViewModels.UserViews
{
    public sealed class NewUserViewViewModel : ValidatingScreen<NewUserViewViewModel>
    {        
        /// <summary>
        /// Name the dialog opened with, set only by the two-argument constructor; ViewName is
        /// compared with it to tell whether anything has changed.
        /// </summary>
        private readonly string _currentName;
        private readonly ViewGroupViewModel _userViewGroupViewModel;
        private string _viewName;
        private bool _isRenameView;
        /// <summary>
        /// True when the edited name differs from the opening name and, once trimmed, equals the
        /// Name of an item already in the group.
        /// </summary>
        private bool _nameExists;
        private bool _makeThisTheStartupView;

        public bool NoValidationErrors => !HasErrorsByGroup() && !_nameExists;

        /// <summary>Gets an error message indicating what is wrong with this object.</summary>
        public override string this[string columnName]
        {
            get
            {
                string message = base[columnName];
                // The duplicate message is added to whatever the base validation returned for
                // ViewName, on a new line, so a required-field error and a duplicate error can
                // show together; other columns get only the base message.
                if (columnName == ExpressionUtilities.GetPropertyName(() => ViewName) && _nameExists)
                {
                    string nameExistsMessage = Application.Current.TryFindResource("ViewNameDuplicatedValidationMessage").ToString();
                    message = string.IsNullOrEmpty(message) ?
                        (nameExistsMessage) :
                        message + Environment.NewLine + nameExistsMessage;
                }
                return message;
            }
        }


        public bool IsRenameView
        {
            get => _isRenameView;
            set
            {
                _isRenameView = value;
                NotifyOfPropertyChange(() => IsRenameView);
            }
        }

        [LocalizedRequired("NameRequired")]
        public string ViewName
        {
            get => _viewName;
            set
            {
                _viewName = value;
                // The duplicate check is skipped while the name still equals the opening name, so
                // a view is never reported as clashing with itself. Example: with views "A" and
                // "B", renaming "A" and typing "B " trims to "B" and sets the flag, while typing
                // "A" leaves it false.
                _nameExists = NameHasPendingChanges && _userViewGroupViewModel.ViewItemViewModels.Any(a => a.Name == ViewName.Trim());
                // The derived properties have no setters, so each is notified here for bindings to
                // refresh.
                NotifyOfPropertyChange(() => NoValidationErrors);
                NotifyOfPropertyChange(() => ViewName);
                NotifyOfPropertyChange(() => NameHasPendingChanges);
                NotifyOfPropertyChange(() => ButtonsEnabled);
            }
        }

        public bool NameHasPendingChanges => _currentName != _viewName;

        public bool MakeThisTheStartupView
        {
            get => _makeThisTheStartupView;
            set
            {
                _makeThisTheStartupView = value;
            }
        }


        /// <summary>
        /// In rename mode the buttons stay disabled until the name changes; in create mode only the
        /// validation result counts.
        /// </summary>
        public bool ButtonsEnabled => (!_isRenameView || NameHasPendingChanges) && NoValidationErrors;

        public void Ok()
        {
            TryClose(true);
        }

        public NewUserViewViewModel(ViewGroupViewModel userViewGroupViewModel)
        {
            _userViewGroupViewModel = userViewGroupViewModel;
        }

        /// <summary>
        /// Sets rename mode, which a caller can override with IsRenameView = false in an object
        /// initializer because that runs after this body. _currentName is set before ViewName, so
        /// the suggested name starts with no pending change and no duplicate flag.
        /// </summary>
        public NewUserViewViewModel(string defaultName, ViewGroupViewModel userViewGroupViewModel) : this(userViewGroupViewModel)
        {
            IsRenameView = true;
            if (!string.IsNullOrEmpty(defaultName))
            {
                _currentName = defaultName;
                ViewName = defaultName;
            }
        }
    }
}
