/*
 * Runs a list of file conversions. Requests to convert one or many files arrive as
 * event-aggregator messages. For each file, the code builds an import model, copying long-path
 * files to a temporary folder first. It then shows a dialog for choosing export formats, and for
 * every checked export it creates a ConversionFileItemModel, adds a row to FileList and queues the
 * item in a ConversionModel that is created on first use. Progress and finish messages find their
 * row by conversion GUID. Remove drops the selected rows, asks once before stopping running
 * conversions, and renumbers what is left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.ComponentModel.Composition;
using System.Windows.Threading;
using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.Controls.Utilities;
using SpinFire.Graphics;
using ExportModel = SpinFire.Graphics.Models.Export.ExportModel;
using SpinFire.Graphics.Models.Import;
using SpinFire.IO.Utilities;
using SpinFire.Library.Messages;
using SpinFire.Library.Models;
using SpinFire.Library.Utilities;
using SpinFire.UI.Graphics.Models.Export;
using SpinFire.UI.Graphics.Utilities;
using ZetaLongPaths;
using SpinFire.Common.Properties;
using MessageBox = SpinFire.Controls.MessageBox.MessageBox;

namespace SpinFire.Library.ViewModels
{
    /// <summary>
    /// Exported under its own type through MEF. The constructor subscribes the instance to the
    /// aggregator, so the IHandle methods receive published messages from then on.
    /// </summary>
    [Export(typeof(ConversionsViewModel))]
    public class ConversionsViewModel : PropertyChangedBase, IHandle<ConvertFileMessage>, IHandle<ConvertFilesMessage>,
        IHandle<ConversionMessage>, IHandle<ConversionFinishedMessage>, IHandle<StopConversionProcessesMessage>
    {
        private readonly IEventAggregator _events;
        private readonly IWindowManager _windowManager;
        private string _columns;
        /// <summary>
        /// Stays null until AddNewFile queues the first conversion, which is why Remove and the
        /// stop handler reach it through the null-conditional operator.
        /// </summary>
        private ConversionModel _conversion;
        private BindableCollection<ConversionFileItemViewModel> _list;

        public string Columns
        {
            // Loads lazily from settings. If the stored setting is null, the field stays null and
            // the setting is read again on every get.
            get { return _columns ?? (_columns = Settings.Default.ConversionColumns); }
            set
            {
                // Compares against the field, not the getter. If the getter has not run yet, the
                // field is null, so assigning a value equal to the stored setting still writes it
                // back.
                if (value == _columns)
                    return;

                _columns = value;
                Settings.Default.ConversionColumns = _columns;
            }
        }

        public BindableCollection<ConversionFileItemViewModel> FileList
        {
            get { return _list; }
            set { _list = value; }
        }

        /// <summary>
        /// Returns false with errorMessage set when the licensed import refuses the file, and true
        /// otherwise. Exceptions are not caught here and reach the caller, but the finally block
        /// still runs first.
        /// </summary>
        public static bool CreateImportModel(string filePath, out ImportModel importModel, out string errorMessage)
        {
            string path = null;
            importModel = null;

            try
            {
                string tempName = null;
                filePath = IOUtilities.GetLongPathName(filePath);
                // A long path is imported from a copy placed in a unique temp directory. tempName
                // is then non-null, so the import reads the copy and not the original path.
                if (ZlpIOHelper.IsPathLong(filePath))
                {
                    path = DirectoryUtilities.CreateUniqueDirectoryOnTemp("Convert");
                    tempName = IOUtilities.CopyFileWithLongPathToTempFolder(path, filePath);
                    filePath = IOUtilities.GetPathWithoutPrefix(filePath);
                }

                if (!ImportUtilities.GetLicensedImportModel(tempName ?? filePath, out importModel, out errorMessage))
                    return false;
            }
            finally
            {
                // Runs on success, on failure and on exceptions, so the temporary copy is removed
                // once the import model has been built. path is only non-null when a copy was
                // made.
                DirectoryUtilities.Delete(path);
            }

            return true;
        }

        /// <summary>
        /// Messages whose GUID matches no row are ignored. On completion the bar is forced to 100
        /// and the row data refreshed before Status changes, so the row shows full progress when it
        /// turns Completed.
        /// </summary>
        private void ConversionFinishedMessageHandler(Guid guid, ConversionFileItemViewModel.ConversionStatus status)
        {
            var item = FileList.FirstOrDefault(x => x.ConversionGuid.Equals(guid));
            if (item != null)
            {
                if (status == ConversionFileItemViewModel.ConversionStatus.Completed)
                {
                    item.Progress = 100;
                    item.UpdateData();
                }

                item.Status = status;
            }
        }

        /// <summary>
        /// Reading the file name, size or type can throw, for example when the input path cannot be
        /// reached. In that case an error box is shown, and neither the list nor the queue changes.
        /// </summary>
        private void AddNewFile(ConversionFileItemModel importModel)
        {
            if (importModel == null)
                return;

            ConversionFileItemViewModel newFile;
            try
            {
                newFile = new ConversionFileItemViewModel(_events, importModel)
                {
                    Name = ZlpPathHelper.GetFileNameFromFilePath(importModel.InputPath),
                    FileSize = ZlpIOHelper.GetFileLength(importModel.InputPath),
                    FileType = FileUtilities.GetFileType(importModel.InputPath),
                    OrderNumber = FileList.Count + 1
                };
            }
            catch (Exception excp)
            {
                MessageBox.Show($"{Application.Current.TryFindResource("PathInaccessible")}.{Environment.NewLine}{excp.Message}",
                    Application.Current.TryFindResource("Error").ToString(), MessageBoxButton.OK,
                    MessageBoxImage.Error, excp.ToString());

                return;
            }

            // The row is added before the item is queued, so progress messages for its GUID can
            // already find it.
            FileList.Add(newFile);
            _events.PublishOnUIThread(new LibraryActionMessage(LibraryActionMessage.MessageType.FileTreeUpdatedOnFileOpening));

            if (_conversion == null)
                _conversion = new ConversionModel(_events);

            _conversion.AddConversionToQueue(importModel);
        }

        /// <summary>
        /// Every dialog offers the same 18 export formats, each built from the source path. The
        /// title inserts the file name into the "ConvertTitle" resource format.
        /// </summary>
        public static ConvertViewModel CreateConvertViewModel(IWindowManager windowManager, IEventAggregator events, ImportModel importModel, string filePath)
        {
            return new ConvertViewModel(windowManager, events, filePath, importModel, new List<ExportModel>
            {
                new PellenixExportModel(filePath),
                new AutoCADExportModel(filePath),
                new PDF3DExportModel(filePath),
                new ThreeMFExportModel(filePath),
                new ACISExportModel(filePath),
                new FBXExportModel(filePath),
                new GlTFExportModel(filePath),
                new HSFExportModel(filePath),
                new HTMLExportModel(filePath),
                new IGESExportModel(filePath),
                new JTExportModel(filePath),
                new ParasolidExportModel(filePath),
                new PRCExportModel(filePath),
                new STEPExportModel(filePath),
                new STLExportModel(filePath),
                new U3DExportModel(filePath),
                new VRMLExportModel(filePath),
                new OBJExportModel(filePath)
            })
            {
                DisplayName = string.Format(Application.Current.TryFindResource("ConvertTitle").ToString(),
                    ZlpPathHelper.GetFileNameFromFilePath(filePath))
            };
        }

        private void ConvertFileCommand(string filePath)
        {
            ImportModel importModel = null;
            try
            {
                // An import refusal and an exception each show an error on the UI thread and end
                // the command without opening a dialog.
                if (!CreateImportModel(filePath, out importModel, out string errorMessage))
                {
                    Execute.OnUIThread(() => MessageBox.Show(errorMessage, Application.Current.TryFindResource("Error").ToString(), MessageBoxButton.OK, MessageBoxImage.Error));
                    return;
                }
            }
            catch (Exception excp)
            {
                Execute.OnUIThread(() => MessageBox.Show(Application.Current.MainWindow, excp.Message, Application.Current.TryFindResource("Error").ToString(), MessageBoxButton.OK, MessageBoxImage.Error, excp.ToString()));
                return;
            }
            var viewmodel = CreateConvertViewModel(_windowManager, _events, importModel, filePath);
            var result = _windowManager.ShowDialog(viewmodel);
            // ShowDialog returns a nullable bool, and GetValueOrDefault treats null as a cancel.
            // Nothing is queued unless the user accepted and at least one export is checked.
            if (result.GetValueOrDefault() && viewmodel.IsAnyChecked)
            {
                _events.PublishOnUIThread(new LibraryMessage());
                // Each checked export becomes its own conversion with a fresh GUID. One source
                // file with STEP and STL checked therefore produces two rows and two queued items.
                foreach (var item in viewmodel.ExportViewModels.Where(m => m.IsChecked))
                {
                    var conversion = new ConversionFileItemModel(_events,
                        filePath,
                        item.SaveFilePath,
                        Guid.NewGuid(),
                        importModel,
                        item.ExportModel,
                        item.OverwriteExistingFile
                        );

                    AddNewFile(conversion);
                }
            }
        }

        private void ConvertFileCommand(string[] filePaths)
        {
            var list = new Dictionary<string, ImportModel>();
            var genericErrorsFound = new List<string>();
            foreach (var filePath in filePaths)
            {
                ImportModel importModel = null;

                try
                {
                    // Null or empty paths skip the import step and are stored with a null import
                    // model. A path that appears twice makes Dictionary.Add throw; the catch below
                    // shows the message and abandons the whole batch.
                    if (!string.IsNullOrEmpty(filePath)
                        && !CreateImportModel(filePath, out importModel, out string errorMessage))
                    {
                        genericErrorsFound.Add(errorMessage);
                        continue;
                    }

                    list.Add(filePath, importModel);
                }
                catch (Exception excp)
                {
                    Execute.OnUIThread(() => MessageBox.Show(Application.Current.MainWindow,
                        excp.Message, Application.Current.TryFindResource("Error").ToString(),
                        MessageBoxButton.OK, MessageBoxImage.Error, excp.ToString()));
                    return;
                }
            }

            // Import refusals do not stop the batch. Their messages are collected, shown together
            // in one box, and the remaining files still reach the dialog.
            if (genericErrorsFound.Count != 0)
            {
                Execute.OnUIThread(() => MessageBox.Show(
                    string.Join(Environment.NewLine, genericErrorsFound),
                    Application.Current.TryFindResource("Error").ToString(),
                    MessageBoxButton.OK, MessageBoxImage.Error));
            }

            if (list.Count == 0)
                return;

            var convertViewModel = list
                .Select(x => CreateConvertViewModel
                    (_windowManager, _events, x.Value, x.Key))
                .ToArray();

            BatchConvertViewModel batchConvertViewModel;
            // The group view model is used only when no entry has an import model. Its title joins
            // the quoted names of the non-empty paths, for example 'a.step', 'b.igs', into the
            // "ConvertAllTitle" format.
            if (!convertViewModel.Any(x => x.ImportModel != null))
            {
                batchConvertViewModel = new BatchConvertGroupViewModel(_windowManager, _events, convertViewModel)
                {
                    DisplayName = string.Format(Application.Current.TryFindResource("ConvertAllTitle").ToString(),
                        string.Join(", ", list.Keys.Where(x => !string.IsNullOrEmpty(x))
                            .Select(x => $"'{ZlpPathHelper.GetFileNameFromFilePath(x)}'")))
                };

            }
            else
            {
                batchConvertViewModel = new BatchConvertViewModel(_windowManager, _events, convertViewModel);
            }

            var result = _windowManager.ShowDialog(batchConvertViewModel);

            // Cancelling, closing the dialog or leaving every export unchecked queues nothing.
            if (!result.GetValueOrDefault() || !batchConvertViewModel.IsAnyChecked)
                return;

            _events.PublishOnUIThread(new LibraryMessage());
            // Walks every file's dialog model and queues each checked export exactly as in the
            // single-file case.
            foreach (var convert in batchConvertViewModel.ConvertViewModels)
            {
                foreach (var item in convert.ExportViewModels.Where(m => m.IsChecked))
                {
                    var conversion = new ConversionFileItemModel(_events,
                        convert.FilePath,
                        item.SaveFilePath,
                        Guid.NewGuid(),
                        convert.ImportModel,
                        item.ExportModel,
                        item.OverwriteExistingFile
                    );

                    AddNewFile(conversion);
                }
            }
        }

        public void Remove()
        {
            var list = FileList.Where(x => x.IsSelected).ToList();
            bool? abortConversionConfirm = null;
            // All selected items leave the queue, whatever the user later answers about running
            // ones. Items not yet started therefore never start.
            _conversion?
                .RemoveConversionsFromQueue(list.Select(x => x.ConversionFileItemModel));
            foreach (var item in list)
            {
                // Only rows with a live process that are still converting need confirmation. Other
                // selected rows are removed directly.
                if (item.ProcessId > 0 && item.Status == ConversionFileItemViewModel.ConversionStatus.Converting)
                {
                    // The question is asked at most once per call, and the answer applies to every
                    // running row. If the answer is No, those rows stay in the list.
                    if (abortConversionConfirm == null)
                    {
                        var result = MessageBox.Show(Application.Current.MainWindow, Application.Current.TryFindResource("AbortConversionMessageBoxText").ToString(),
                            Application.Current.TryFindResource("AbortConversion").ToString(), MessageBoxButton.YesNo,
                            MessageBoxImage.Question);

                        abortConversionConfirm = result == MessageBoxResult.Yes;
                    }

                    if (abortConversionConfirm.Value)
                    {
                        item.StopConversion();
                        FileList.Remove(item);
                    }

                    continue;
                }

                FileList.Remove(item);
            }

            // Renumbers the remaining rows from 1. Removing row 2 of four leaves rows numbered 1,
            // 2 and 3.
            for (var i = 1; i <= FileList.Count; i++)
            {
                FileList[i - 1].OrderNumber = i;
            }
        }

        public void SetNewProgressValue(Guid conversionGuid, int value)
        {
            // Progress for a GUID with no row, for example one already removed, is dropped.
            ConversionFileItemViewModel file = FileList.FirstOrDefault(x => x.ConversionGuid.Equals(conversionGuid));
            if (file != null)
                file.Progress = value;
        }

        public void Handle(ConversionFinishedMessage message)
        {
            // Null messages are ignored, as in the progress handler below.
            if (message == null)
                return;

            ConversionFinishedMessageHandler(message.ConversionGuid, message.Status);
        }

        public void Handle(ConversionMessage message)
        {
            if (message == null)
                return;

            SetNewProgressValue(message.ConversionGuid, message.Progress);
        }

        public void Handle(ConvertFileMessage message)
        {
            ConvertFileCommand(message.FilePath);
        }

        public void Handle(ConvertFilesMessage message)
        {
            ConvertFileCommand(message.FilePaths);
        }

        public void Handle(StopConversionProcessesMessage message)
        {
            // Does nothing when no conversion has been queued yet, because _conversion is still
            // null.
            _conversion?.StopConversionProcesses();
        }

        public ConversionsViewModel(IEventAggregator events, IWindowManager windowManager)
        {
            _windowManager = windowManager;
            _events = events;
            // Subscription happens before FileList is assigned. The list must exist before any
            // progress or finish message can be matched against it.
            _events.Subscribe(this);
            FileList = new BindableCollection<ConversionFileItemViewModel>();
        }
    }
}
