/*
 * Lets the user pick folders for a path option and writes the result into Value, either as one
 * path or as a ';'-separated list. With Multiselect, a folder-list dialog edits the whole list and
 * replaces Value. Otherwise the system folder picker is used, and its result either replaces Value
 * or is appended to it.
 */
using System.Linq;
using Caliburn.Micro;
using SpinFire.Common.ViewModels;
using SpinFire.Controls.FileFolderPicker;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Models.Options;

namespace SpinFire.UI.Graphics.ViewModels
{
    public class FolderPathOptionViewModel : PathOptionViewModel
    {
        private readonly IWindowManager _windowManager;

        private void ShowFolderBrowserDialog()
        {
            if (Multiselect)
            {
                FolderPathDialogViewModel folderPicker =
                    new FolderPathDialogViewModel(OptionModel.Description, OptionModel.NewValue as string)
                    {
                        DisplayName = DisplayName
                    };
                bool? showDialog = _windowManager.ShowDialog(folderPicker);

                // A dialog that returns false or null leaves Value unchanged.
                if (!showDialog.GetValueOrDefault())
                {
                    return;
                }

                if (folderPicker.PathViewModels.Count > 0)
                {
                    // Joins the paths with a trailing ';' and then trims it: paths A and B give
                    // "A;B;" and then "A;B". An empty list clears Value.
                    string filePaths = folderPicker.PathViewModels.Aggregate(string.Empty,
                        (a, b) => a + b.Path + ';');
                    Value = filePaths.Substring(0, filePaths.Length - 1);
                }
                else
                {
                    Value = string.Empty;
                }
            }
            else
            {
                string[] folders = FileFolderPicker.OpenFolder(false);

                // An empty or missing selection leaves Value untouched.
                if (folders == null || folders.Length == 0)
                {
                    return;
                }

                if (IsSingleValue)
                {
                    Value = folders[0];
                }
                else
                {
                    string fileUrlBuilder = string.Empty;
                    string valueString = Value as string;
                    bool winValueIsEmpty = string.IsNullOrWhiteSpace(valueString);

                    foreach (string folderUrl in folders)
                    {
                        // If Value is not empty and dialog provides one of ours we discard it.
                        if (winValueIsEmpty || !(valueString?.Split(';').Contains(folderUrl) ?? false))
                        {
                            fileUrlBuilder += folderUrl + ';';
                        }
                    }

                    // The new folders are appended after a ';', giving "A;B;C" in the example
                    // above. If every pick was a duplicate, Value is not written.
                    if (!string.IsNullOrEmpty(fileUrlBuilder))
                    {
                        fileUrlBuilder = fileUrlBuilder.Substring(0, fileUrlBuilder.Length - 1);

                        Value = winValueIsEmpty
                            ? fileUrlBuilder
                            : $"{Value}{';'}{fileUrlBuilder}";
                    }
                }
            }
        }

        public override void ShowDialog()
        {
            ShowFolderBrowserDialog();
        }

        public FolderPathOptionViewModel(FolderPathOptionModel folderPathOptionModel, IEventAggregator events,
            IWindowManager windowManager, IOptionPanelViewModel optionPanelViewModel) : base(folderPathOptionModel,
            events, optionPanelViewModel)
        {
            _windowManager = windowManager;
        }
    }
}
