/*
 * Option view model for a semicolon-separated list of preferred reference set names. A dialog
 * edits the list and writes the joined names back into Value. Validation runs the base check and
 * then requires a non-empty list with no blank names, no case-insensitive duplicates, and every
 * name taken from the model's initial value.
 */
using System;
using System.Linq;
using System.Windows;
using Caliburn.Micro;
using SpinFire.Common.Utilities;
using SpinFire.Common.ViewModels;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Models.Options;

namespace SpinFire.UI.Graphics.ViewModels
{
    public class PreferredReferenceSetOptionViewModel : OptionViewModel
    {
        #region Required Fields

        private readonly IWindowManager _windowManager;

        /// <summary>
        /// This is the list of specified reference set names.
        /// </summary>
        private readonly string[] _requiredReferenceSets;

        #endregion

        #region Methods

        /// <summary>
        /// Shows a dialog box for entering reference sets in.
        /// </summary>
        private void OpenReferenceSetDialogBox()
        {
            // The dialog receives the pending value and the initial value, the latter holding the
            // names that must stay in the list.
            var viewModel = new PreferredReferenceSetDialogViewModel(_windowManager, OptionModel.Description,
                                                                     OptionModel.NewValue as string,
                                                                     OptionModel.InitialValue as string) { DisplayName = DisplayName };

            // Any result other than true leaves Value unchanged.
            if (_windowManager.ShowDialog(viewModel) != true)
            {
                return;
            }

            if (viewModel.ReferenceSets.Count > 0)
            {
                // Concatenating name(s) in set with special char ';'.
                var newValue = viewModel.ReferenceSets.Aggregate(
                    string.Empty, (a, b) => $"{a}{b.Name}{';'}");
                // Each name is followed by ';', so "A" and "B" build "A;B;", and dropping the last
                // character gives "A;B".
                Value = newValue.Substring(0, newValue.Length - 1); // Remove last special character.
            }
            else
            {
                // An empty list becomes an empty string, which validation then rejects with the
                // must-include message.
                Value = string.Empty;
            }
        }

        #endregion

        #region Validation

        protected override string GetValidationError(object value)
        {
            var validationError = base.GetValidationError(value);
            if (!string.IsNullOrWhiteSpace(validationError))
            {
                return validationError;
            }

            // A non-string value is treated like empty text.
            var text = value as string;
            if (string.IsNullOrWhiteSpace(text))
            {
                return Application.Current.TryFindResource("DefaultReferenceSetMustInclude").ToString();
            }

            // Names are trimmed, so "A; B" yields "A" and "B"; "A;;B" or a trailing ';' produces
            // an empty entry and fails the next check.
            var namedReferenceSets = text.Split(';').Select(s => s.Trim()).ToList();
            if (namedReferenceSets.Any(s => string.IsNullOrWhiteSpace(s)))
            {
                return Application.Current.TryFindResource("MissingReferenceSetNameValidation").ToString();
            }

            // Grouping ignores case, so "Part;part" reports the name once, spelled as in its first
            // occurrence.
            var duplicateReferenceSets = namedReferenceSets.GroupBy(s => s, StringComparer.OrdinalIgnoreCase).Where(g => g.Count() > 1).Select(g => g.Key).ToArray();
            if (duplicateReferenceSets.Length != 0)
            {
                var duplicateList = String.Join($"{';'} ", duplicateReferenceSets);
                return $"{Application.Current.TryFindResource("DuplicateReferenceSetNameValidation")}: " +
                       $"{duplicateList}";
            }

            // Each required name must match some entered name, ignoring case; for example, with
            // required "A;B" and value "a", "B" is reported missing.
            var missingReferenceSets = _requiredReferenceSets
                .Where(s => namedReferenceSets.All(r => !string.Equals(s, r, StringComparison.OrdinalIgnoreCase))).ToArray();
            if (missingReferenceSets.Length == 0)
            {
                // Null means the value passed every check.
                return null;
            }

            var missingList = String.Join($"{';'} ", missingReferenceSets);
            return $"{Application.Current.TryFindResource("DefaultReferenceSetMustInclude")}" +
                   $"{Environment.NewLine}{Application.Current.TryFindResource("Missing")}: " +
                   $"{missingList}";
        }

        #endregion

        #region Constructor

        public PreferredReferenceSetOptionViewModel(
            PreferredReferenceSetOptionModel preferredReferenceSet,
            IEventAggregator events,
            IWindowManager windowManager, 
            IOptionPanelViewModel optionPanelViewModel)
            : base(preferredReferenceSet, events, optionPanelViewModel)
        {
            _windowManager = windowManager;
            // Empty entries are dropped, so "A;;B" requires only "A" and "B".
            _requiredReferenceSets = preferredReferenceSet.InitialValue.ToString().Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        }

        #endregion

        public override void ShowDialog()
        {
            // The base dialog request is routed to the reference set editor.
            OpenReferenceSetDialogBox();
        }

        public override string this[string propertyName]
        {
            get
            {
                if (propertyName == "Value")
                {
                    // Only "Value" is validated; any other property name reports no error.
                    return GetValidationError(Value);
                }

                return null;
            }
        }
    }
}
