using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using SpinFire.Common.Utilities;
using SpinFire.Common.ViewModels;
using Xunit;

namespace SpinFire.Tests.Common
{
    // The library's dialogs (new folder, folder connection) confirm only while NoValidationErrors
    // holds; their attributes read WPF resources, so a dialog of the same shape stands in for them.
    public class ValidatingScreenTests
    {
        private sealed class NameDialog : ValidatingScreen<NameDialog>
        {
            [RegularExpression(@"[^:]*", ErrorMessage = "FolderNameIsInvalid")]
            public string FolderName { get; set; }

            public bool NoValidationErrors => !HasErrorsByGroup();
        }

        [Fact]
        public void AnInvalidValueAskedByItsBindingTurnsNoValidationErrorsFalseUntilItIsMended()
        {
            var dialog = new NameDialog { FolderName = "a:b" };
            var raised = new List<bool>();
            dialog.PropertyChanged += (s, e) => { if (e.PropertyName == "NoValidationErrors") raised.Add(dialog.NoValidationErrors); };

            Assert.Equal("FolderNameIsInvalid", ((IDataErrorInfo)dialog)["FolderName"]);
            dialog.FolderName = "ab";
            Assert.Equal(string.Empty, ((IDataErrorInfo)dialog)["FolderName"]);

            Assert.Equal(new[] { false, true }, raised);
        }

        // A standard view's name that was emptied and then discarded is valid again, so the
        // dialog's save is no longer blocked.
        [Fact]
        public void DiscardingAnInvalidEditLeavesNoPropertyInvalid()
        {
            var properties = new SavingPropertiesViewModel();
            var name = new SavingPropertyViewModel<string>(properties, "Top");
            name.SavingPropertyValidatingEvent += (s, e) => { if (string.IsNullOrEmpty(e.Value)) e.Error = "MissingStandardViewNameValidation"; };

            name.Value = string.Empty;
            Assert.True(properties.IsAnyPropertyInvalid);

            properties.DiscardChanges();

            Assert.Equal("Top", name.Value);
            Assert.False(properties.IsAnyPropertyInvalid);
        }
    }
}
