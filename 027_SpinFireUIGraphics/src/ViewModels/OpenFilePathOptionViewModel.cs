using System;
using System.Windows;
using System.Windows.Forms;

using Caliburn.Micro;

using SpinFire.Controls.MessageBox;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Models.Options;

using Application = System.Windows.Application;

namespace SpinFire.UI.Graphics.ViewModels
{
    /// <summary>
    /// Class that defines a view model for the <see cref="OpenFilePathOptionModel" />.
    /// </summary>
    public class OpenFilePathOptionViewModel : PathOptionViewModel
    {
        /// <summary>
        /// Opens an OpenFileDialog.
        /// </summary>
        /// <param name="model">Open File Dialog option model.</param>
        private void ShowDialog(OpenFilePathOptionModel model)
        {
            OpenFileDialog selectFileDialog = new OpenFileDialog
            {
                Title = Application.Current.TryFindResource("SelectFile").ToString(),
                Multiselect = model.Multiselect
            };
            if (!string.IsNullOrWhiteSpace(model.Filter))
            {
                selectFileDialog.Filter = model.Filter;
                // Assigning the index to itself leaves the dialog's default filter in place.
                selectFileDialog.FilterIndex = selectFileDialog.FilterIndex;
            }

            if (!string.IsNullOrWhiteSpace(this.Value as string))
            {
                // A multi-select value holds paths joined by ';', so only the first path seeds the
                // dialog.
                string oldValue = this.Value.ToString().Split(';')[0];
                // The full file path is used as the initial directory, with its file name preset.
                selectFileDialog.InitialDirectory = oldValue;
                selectFileDialog.FileName = ZetaLongPaths.ZlpPathHelper.GetFileNameFromFilePath(oldValue);
            }

            if (selectFileDialog.ShowDialog() == DialogResult.OK)
            {
                String selectedFiles = String.Empty;
                foreach (string item in selectFileDialog.FileNames)
                {
                    // Chosen files are joined with ';' and no trailing separator, e.g.
                    // "a.txt;b.txt", the same format read back above.
                    selectedFiles = selectedFiles + ((!string.IsNullOrEmpty(selectedFiles)) ? ";" : string.Empty) + item;
                }
                Value = selectedFiles;
            }
        }

        /// <summary>
        /// Calls <see cref="ShowDialog(OpenFilePathOptionModel)"/>
        /// </summary>
        public override void ShowDialog()
        {
            // Only an open-file model opens the dialog; any other model makes this call do
            // nothing.
            var openFilePathOptionModel = OptionModel as OpenFilePathOptionModel;
            if (openFilePathOptionModel != null)
            {
                ShowDialog(openFilePathOptionModel);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OpenFilePathOptionViewModel"/> class.
        /// </summary>
        /// <param name="openFilePathOptionModel">The <see cref="OpenFilePathOptionModel"/> option model.</param>
        /// <param name="events">The <see cref="IEventAggregator">IEventAggregator</see>.</param>
        /// <param name="optionPanelViewModel">The parent option panel view model.</param>
        public OpenFilePathOptionViewModel(OpenFilePathOptionModel openFilePathOptionModel, IEventAggregator events,
                IOptionPanelViewModel optionPanelViewModel)
            : base(openFilePathOptionModel, events, optionPanelViewModel)
        {
        }
    }
}
