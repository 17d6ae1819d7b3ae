/*
 * Runs a batch conversion window in which files chosen by the user are grouped by the import model
 * that opens them. AddImportModel opens a file picker using the filters built by
 * ComputeOpenFileDialogFilters. AddImportModels then creates one ConvertViewModel per new file,
 * gives files with the same import model Name one shared OptionsModel, and files each view model
 * into a ConvertViewModelGroup keyed by that Name. After each add or remove, the settings view
 * model, the window title and the enable flags are rebuilt. Both the initial 2D/3D scan of a file
 * and later document-type changes go through OnImportModelDocumentTypeChanged, which marks each
 * export format of that file as valid or invalid.
 */
using Caliburn.Micro;
using SpinFire.Common.Utilities;
using SpinFire.Controls.FileFolderPicker;
using SpinFire.Controls.MessageBox;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Import;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Visualization;
using SpinFire.UI.Graphics.Models.Options.Import;
using SpinFire.UI.Graphics.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using ZetaLongPaths;
using SpinFire.Graphics.Models.Export;
using SpinFire.IO.Options.Import;
using SpinFire.Graphics.EventArguments;
using MessageBox = SpinFire.Controls.MessageBox.MessageBox;

namespace SpinFire.Library.ViewModels
{
    /// <summary>
    /// Represents <see cref="ViewModel"/> for the window batch converting in group mode
    /// </summary>
    public class BatchConvertGroupViewModel : BatchConvertViewModel
    {
        /// <summary>
        /// A collection of <see cref="OptionsModel"/> linked with the import model name
        /// </summary>
        private readonly Dictionary<string, OptionsModel> _importModelsOptions = new Dictionary<string, OptionsModel>();

        /// <summary>
        /// The <see cref="ConvertViewModelGroup"/> currently selected in the group changer
        /// </summary>
        private ConvertViewModelGroup _selectedConvertViewModelGroup;

        /// <summary>
        /// A collection of <see cref="ConvertViewModelGroup"/> available for selection
        /// </summary>
        public ObservableCollection<ConvertViewModelGroup> ConvertViewModelGroups { get; } = new ObservableCollection<ConvertViewModelGroup>();

        /// <summary>
        /// A collection of <see cref="ConvertViewModelGroup"/> mapped by import model type name
        /// </summary>
        public Dictionary<string, ConvertViewModelGroup> ConvertViewModelGroupByImportModelType { get; } =
            new Dictionary<string, ConvertViewModelGroup>();

        /// <summary>
        /// Represents the current filters applied when browsing files
        /// </summary>
        public string OpenFileDialogFilters
        {
            // The filter string is built by ComputeOpenFileDialogFilters in the constructor and
            // passed to the file picker in AddImportModel.
            get;
            set;
        }

        /// <summary>
        /// Returns TRUE if you can add new files
        /// </summary>
        public bool IsEnableAddImportModel
        {
            get
            {
                // Caps the list at 10 files. AddImportModels checks this before each path, so
                // picking 15 files when 8 are loaded adds at most 2 and ignores the remaining
                // paths.
                return ConvertViewModels.Count < 10;
            }
        }

        /// <summary>
        /// Returns TRUE if you can remove the selected model
        /// </summary>
        public bool IsEnableRemoveImportModel
        {
            get
            {
                // The Contains check returns false for the blank view model that RemoveImportModel
                // selects after the last file is gone, because that view model is never added to
                // ConvertViewModels.
                return SelectedConvertViewModel != null && ConvertViewModels.Contains(SelectedConvertViewModel);
            }
        }

        /// <summary>
        /// Returns TRUE if there are no added models
        /// </summary>
        public bool IsEmptyImportModelList
        {
            get
            {
                return ConvertViewModels.Count == 0;
            }
        }

        /// <summary>
        /// Returns TRUE if conversion is available
        /// </summary>
        public bool IsEnableConvert
        {
            get
            {
                return ConvertViewModels.Count > 0;
            }
        }

        /// <summary>
        /// Reacts to option changes raised by a ConvertViewModel. Only DocumentTypesOptionModel
        /// changes are handled; they re-run the export validity rules for that file using its
        /// stored 2D/3D flags.
        /// </summary>
        private void OnConvertViewModelSettingChanged(object sender, OptionValueChangedEventArgs eventArgs)
        {
            var convertModel = sender as ConvertViewModel;
            // Both flags are assigned only by OnImportModelPathAdded after a successful
            // configuration scan. While either flag is null the change is ignored, since the call
            // below reads .Value on both.
            if (convertModel == null || (convertModel.Has3DDocuments == null || convertModel.Has2DDocuments == null))
            {
                return;
            }

            var documentTypesModel = eventArgs.OptionModel as DocumentTypesOptionModel;
            if (documentTypesModel != null)
            {
                OnImportModelDocumentTypeChanged(convertModel.FilePath, convertModel.Has3DDocuments.Value, convertModel.Has2DDocuments.Value, documentTypesModel.NewValue);
            }
        }

        /// <summary>
        /// Gets an <see cref="OptionsModel"/> based on import model
        /// </summary>
        /// <param name="importModel">Import model to check</param>
        /// <returns>The matching options model</returns>
        private OptionsModel GetImportOptionsModel(ImportModel importModel)
        {
            // Caches the OptionsModel of the first import model seen under each Name, so later
            // files with the same Name get that same instance. Entries are never removed when
            // files are removed, so re-adding that format later reuses the earlier options.
            if (!_importModelsOptions.TryGetValue(importModel.Name, out var importOptionsModel))
            {
                importOptionsModel = importModel.OptionsModel;
                _importModelsOptions[importModel.Name] = importOptionsModel;
            }

            return importOptionsModel;
        }

        /// <summary>
        /// Adds a list of <see cref="ImportModel"/> which will be handled for convert.
        /// </summary>
        /// <param name="filePaths">String path collection</param>
        /// <param name="logs">String collection representing all errors thrown by application</param>
        private void AddImportModels(string[] filePaths, out List<string> logs)
        {
            // Collects messages for failed creations and duplicates; the caller shows them
            // together in one box. Exceptions are reported separately, each in its own box, during
            // the loop.
            logs = new List<string>();

            // Remembers the group of the first file actually added in this call; after the loop,
            // that group's first entry is selected.
            ConvertViewModelGroup firstCVMG = null;
            foreach (var filePath in filePaths)
            {
                // Checked for every path because the count grows inside the loop; once 10 files
                // are present, the remaining paths are dropped without any log entry.
                if (!IsEnableAddImportModel)
                {
                    break;
                }

                try
                {
                    // check if it already exists
                    ImportModel importModel = null;
                    string importCreateModelLog = null;
                    if (!string.IsNullOrEmpty(filePath))
                    {
                        // Duplicates are matched by path ignoring case, so paths that differ only
                        // in letter case count as the same file.
                        var fileAlreadyAdded = ConvertViewModels.Any((cViewM) => { return cViewM.FilePath.Equals(filePath, StringComparison.OrdinalIgnoreCase); });
                        // Because of short-circuiting, CreateImportModel is not called for a
                        // duplicate, so importCreateModelLog stays null and only the duplicate
                        // message is logged. A failed creation logs its own message only if it
                        // produced one.
                        if (fileAlreadyAdded || !ConversionsViewModel.CreateImportModel(filePath, out importModel, out importCreateModelLog))
                        {
                            if (importCreateModelLog != null)
                            {
                                logs.Add(importCreateModelLog);
                            }

                            if (fileAlreadyAdded)
                            {
                                // The FileAlreadyAdded resource is formatted with the path and a
                                // newline as its arguments.
                                logs.Add(string.Format((Application.Current.TryFindResource("FileAlreadyAdded")).ToString(), filePath, Environment.NewLine));
                            }

                            continue;
                        }
                    }

                    // re-use the same OptionsModel for the same import
                    importModel.OptionsModel = GetImportOptionsModel(importModel);

                    // The view model is built with the shared options applied just above and then
                    // wired to this class's handlers; RemoveImportModel detaches the same
                    // handlers.
                    var convertViewModel = ConversionsViewModel.CreateConvertViewModel(_windowManager, _events, importModel, filePath);
                    convertViewModel.PropertyChanged += OnConvertViewModelPropertyChanged;
                    convertViewModel.SettingChanged += OnConvertViewModelSettingChanged;

                    // Each export view model is subscribed individually, so per-export setting
                    // edits reach the inherited OnConversionExportViewModelSettingChanged.
                    foreach (var exportViewModel in convertViewModel.ExportViewModels)
                    {
                        exportViewModel.SettingChanged += OnConversionExportViewModelSettingChanged;
                    }
                    ConvertViewModels.Add(convertViewModel);

                    ConvertViewModelGroup convertViewModelGroup;
                    // Groups are keyed by importModel.Name but titled with ImportDisplayName. The
                    // first file of a type creates the group and appends it, so groups appear in
                    // the order in which their first file was added.
                    if (!ConvertViewModelGroupByImportModelType.ContainsKey(importModel.Name))
                    {
                        convertViewModelGroup = new ConvertViewModelGroup(this, importModel.ImportDisplayName);
                        ConvertViewModelGroupByImportModelType[importModel.Name] = convertViewModelGroup;
                        ConvertViewModelGroups.Add(convertViewModelGroup);
                    }
                    else
                    {
                        convertViewModelGroup = ConvertViewModelGroupByImportModelType[importModel.Name];
                    }

                    if (firstCVMG == null)
                    {
                        firstCVMG = convertViewModelGroup;
                    }

                    convertViewModelGroup.Add(convertViewModel);             

                    // The choice comes from the shared options. If they contain no
                    // DocumentTypesOptionModel, Only2D is used, and then exports are restricted
                    // only when the file has no 3D documents.
                    DocumentTypesOptionModel documentTypesOptionModel = importModel.OptionsModel.GetOptions().FirstOrDefault((model) => model is DocumentTypesOptionModel) as DocumentTypesOptionModel;
                    OnImportModelPathAdded(filePath, importModel, convertViewModel, documentTypesOptionModel?.Value ?? DocumentTypes.Only2D);
                }
                catch (Exception ex)
                {
                    // An exception for one file is shown in its own error box, with the full
                    // exception text as detail, and the loop continues with the next path.
                    Execute.OnUIThread(() =>
                    {
                        MessageBox.Show(Application.Current.MainWindow, ex.Message, (Application.Current.TryFindResource("Error")).ToString(), MessageBoxButton.OK, MessageBoxImage.Hand, ex.ToString());
                    });
                }
            }

            // This picks the group's first entry, which may be a file added in an earlier call if
            // the group already existed.
            if (firstCVMG != null)
                firstCVMG.SelectedConvertViewModel = firstCVMG.ConvertViewModels.FirstOrDefault();
        }

        /// <summary>
        /// Reads the file's configurations to learn whether it holds 2D and/or 3D documents, stores
        /// both flags on the view model, then applies the export validity rules. If
        /// GetConfigurations fails, the flags stay unset and no export is re-evaluated.
        /// </summary>
        private void OnImportModelPathAdded(string filePath, ImportModel importModel, ConvertViewModel convertViewModel, DocumentTypes documentTypes)
        {
            bool has3DDocuments = false;
            bool has2DDocuments = false;
            if (!importModel.GetConfigurations(filePath, null, null, out var configurationsModel, out var logTest))
                return;

            foreach (var configurationModel in configurationsModel.Configurations)
            {
                if (configurationModel.DocumentType == Graphics.DocumentType.Document2D)
                    has2DDocuments = true;
                else if (configurationModel.DocumentType == Graphics.DocumentType.Document3D)
                    has3DDocuments = true;

                // Each configuration is disposed as soon as its document type has been read.
                configurationModel.Dispose();
            }

            convertViewModel.Has3DDocuments = has3DDocuments;
            convertViewModel.Has2DDocuments = has2DDocuments;

            OnImportModelDocumentTypeChanged(filePath, has3DDocuments, has2DDocuments, documentTypes);

        }

        /// <summary>
        /// Re-evaluates the exports of every grouped view model whose path equals filePath under
        /// case-sensitive == comparison. Example: a file with both 2D and 3D content set to Only2D
        /// takes the else branch and every export becomes valid; the same file set to Only3D keeps
        /// only the listed formats, and those only when licensed.
        /// </summary>
        private void OnImportModelDocumentTypeChanged(string filePath, bool has3DDocuments, bool has2DDocuments, DocumentTypes newValue)
        {
            foreach (var exportViewModel in ConvertViewModelGroups.SelectMany(viewModelGroup => viewModelGroup.ConvertViewModels).Where(convertViewModel => convertViewModel.FilePath == filePath).SelectMany(convertViewModel => convertViewModel.ExportViewModels))
            {
                // When the 3D document type is chosen, or the file has no 3D documents, only
                // Pellenix, PDF 3D, HSF and AutoCAD exports stay valid, and only if licensed;
                // otherwise every format is valid.
                if (newValue == DocumentTypes.Only3D || !has3DDocuments)
                {
                    exportViewModel.IsValidFormat = (exportViewModel.ExportModel is PellenixExportModel
                                                || exportViewModel.ExportModel is PDF3DExportModel
                                                || exportViewModel.ExportModel is HSFExportModel
                                                || exportViewModel.ExportModel is AutoCADExportModel) && exportViewModel.IsLicensed;
                    // An export that becomes invalid is also unchecked and collapsed. If it later
                    // becomes valid again, only IsValidFormat is set, and IsChecked stays false.
                    if (!exportViewModel.IsValidFormat)
                    {
                        exportViewModel.IsChecked = false;
                        exportViewModel.IsExpanded = false;
                    }
                }
                else
                {
                    exportViewModel.IsValidFormat = true;
                }
            }
        }

        /// <summary>
        /// Creates a new <see cref="AllConvertSettingsViewModel"/> instance from the current export view models
        /// </summary>
        private void CreateAllSettingsViewModel()
        {
            // Rebuilt after every add or remove, because it is given an array snapshot of
            // ConversionExportViewModels taken at this moment.
            AllSettingsViewModel = new AllConvertSettingsViewModel(
                this,
                _windowManager,
                _events,
                ConversionExportViewModels.ToArray());
        }

        /// <summary>
        /// Compute the display name from added models
        /// </summary>
        private void ComputeDisplayName()
        {
            // Lists only files with a non-empty path, each as its quoted file name, for example
            // 'a.prt', 'b.prt'. The joined text becomes the argument of the ConvertAllTitle
            // format.
            string addedFiles = string.Join(", ", ConvertViewModels.Where(v => !string.IsNullOrEmpty(v.FilePath)).Select(v => "'" + ZlpPathHelper.GetFileNameFromFilePath(v.FilePath) + "'"));

            DisplayName = string.Format((Application.Current.TryFindResource("ConvertAllTitle")).ToString(), addedFiles);
        }

        /// <summary>
        /// Computes the <see cref="Microsoft.Win32.OpenFileDialog"/> filters using the currently supported import model extensions
        /// </summary>
        private void ComputeOpenFileDialogFilters()
        {
            // Builds one description|patterns| pair per import model, places an "all supported"
            // pair before them and the all-files filter after them, in the pipe-separated form
            // used by OpenFileDialog filters.
            string globalExtensions = string.Empty;

            StringBuilder local = new StringBuilder();
            string formatFilesTranslation = (Application.Current.TryFindResource("CADFormatFiles")).ToString();

            foreach (var importModel in ImportUtilities.GetImportModels())
            {
                string[] extensions = importModel.Extensions.Split(',');

                string modelExtensions = string.Empty;

                foreach (string item in extensions)
                {
                    // A leading dot becomes "*." and a trailing dot becomes ".*", so ".prt" turns
                    // into "*.prt" and "prt." turns into "prt.*".
                    string extension = Regex.Replace(item.Trim(), @"^\.", "*.");
                    extension = Regex.Replace(extension, @"\.$", ".*");

                    modelExtensions += extension + ", ";
                    if (!globalExtensions.Contains(item.Trim() + ","))
                    {
                        globalExtensions += extension + ", ";
                    }
                }

                // Drops the final ", " separator, so extensions ".a,.b" end up as "*.a, *.b".
                modelExtensions = modelExtensions.Remove(modelExtensions.Length - 2);

                // Each entry has the form "text (*.a, *.b)|*.a;*.b|": the visible list uses
                // commas, the pattern part uses semicolons, and the trailing "|" lets the next
                // pair follow directly.
                local.Append(string.Format(formatFilesTranslation, importModel.DisplayName) + " (" + modelExtensions + ")|" + modelExtensions.Replace(", ", ";") + "|");
            }

            local.Append(FileFiltersUtilities.AllFilesFilter);

            // Strips the last ", " from the combined list in the same way as for each model's
            // list.
            globalExtensions = globalExtensions.Remove(globalExtensions.Length - 2);

            var globalFilter = $"{Application.Current.TryFindResource("AllSupportedFiles")} ({globalExtensions})|{globalExtensions.Replace(", ", ";")}|";

            // Inserting at index 0 makes the "all supported files" pair the first filter in the
            // string.
            local.Insert(0, globalFilter); // add to the top of the collection

            OpenFileDialogFilters = local.ToString();
        }

        /// <summary>
        /// Notifies the UI about a property change
        /// </summary>
        /// <param name="propertyName">Property to notify</param>
        public override void NotifyOfPropertyChange(string propertyName = null)
        {
            // The base notification runs first. A change to SelectedConvertViewModel also raises
            // IsEnableRemoveImportModel, whose value depends on the selection.
            base.NotifyOfPropertyChange(propertyName);

            if (Equals("SelectedConvertViewModel", propertyName))
            {
                NotifyOfPropertyChange(() => IsEnableRemoveImportModel);
            }
        }

        /// <summary>
        /// Updates the SelectedConvertViewModel and the SelectedConvertViewModelGroup from source <see cref="ConvertViewModelGroup"/>
        /// </summary>
        /// <param name="convertViewModelGroup">Selected convert view model group</param>
        /// <param name="selectedConvertViewModel">Selected convert view model</param>
        public void ChangeSelectedConvertViewModel(ConvertViewModelGroup convertViewModelGroup, ConvertViewModel selectedConvertViewModel)
        {
            // Keeps at most one group with a selection: when a different group is passed in, the
            // previous group's SelectedConvertViewModel is cleared before the new group and view
            // model are stored.
            if (_selectedConvertViewModelGroup != null && _selectedConvertViewModelGroup != convertViewModelGroup)
            {
                _selectedConvertViewModelGroup.SelectedConvertViewModel = null;
            }

            _selectedConvertViewModelGroup = convertViewModelGroup;
            SelectedConvertViewModel = selectedConvertViewModel;
        }

        /// <summary>
        /// Adds new <see cref="ImportModel"/> instances from files picked by the user
        /// </summary>
        public void AddImportModel()
        {
            // Opens the picker with the computed filters; if it returns null or an empty array,
            // nothing changes.
            var translatedOpen = (Application.Current.TryFindResource("Open")).ToString();

            string[] paths = FileFolderPicker.OpenFiles(null, null, OpenFileDialogFilters, translatedOpen);
            if (paths != null && paths.Length > 0)
            {
                // add it to the specific group
                AddImportModels(paths, out var logs); // add the new information

                // The settings view model is rebuilt from the updated export list before the
                // inherited RefreshSettings is called, and only then is the title recomputed.
                CreateAllSettingsViewModel();

                RefreshSettings(); // refresh settings

                ComputeDisplayName(); // compute the display name

                // These flags are computed properties with no change events of their own, so each
                // one is raised by hand after the list changes.
                NotifyOfPropertyChange(() => IsEnableRemoveImportModel);
                NotifyOfPropertyChange(() => IsEnableAddImportModel);
                NotifyOfPropertyChange(() => IsEmptyImportModelList);
                NotifyOfPropertyChange(() => IsEnableConvert);
                NotifyOfPropertyChange(() => IsAnyChecked);
                NotifyOfPropertyChange(() => SettingsExportDifferFromDefaults);

                // Collected messages are joined one per line into a single warning box.
                if (logs.Count > 0)
                {
                    Execute.OnUIThread(() =>
                    {
                        MessageBox.Show(Application.Current.MainWindow,
                        string.Join(Environment.NewLine, logs),
                        (Application.Current.TryFindResource("AddImportModel")).ToString(),
                        MessageBoxButton.OK,
                        MessageBoxImage.Exclamation,
                        null);
                    });
                }
            }
        }

        /// <summary>
        /// Removes the currently selected <see cref="ImportModel"/>
        /// </summary>
        public void RemoveImportModel()
        {
            // remove current selection
            if (SelectedConvertViewModel == null)
            {
                // With no selection there is nothing to remove.
                return;
            }

            ConvertViewModel viewModelToDelete = SelectedConvertViewModel;

            // Uses the import model's Name, the same key under which AddImportModels filed the
            // group.
            string importModelName = viewModelToDelete.ImportModel.Name;

            ConvertViewModelGroup convertViewModelGroup = ConvertViewModelGroupByImportModelType[importModelName];
            // The view model is removed from its group, then from the flat list, and then its
            // handlers are detached, so it no longer raises events into this class.
            convertViewModelGroup.RemoveImportModel(viewModelToDelete);

            ConvertViewModels.Remove(viewModelToDelete);
            viewModelToDelete.PropertyChanged -= OnConvertViewModelPropertyChanged;
            viewModelToDelete.SettingChanged -= OnConvertViewModelSettingChanged;

            foreach (var exportViewModel in viewModelToDelete.ExportViewModels)
            {
                exportViewModel.SettingChanged -= OnConversionExportViewModelSettingChanged;
            }

            // A group left empty is removed from both the map and the visible list. Setting the
            // local to null makes the selection below fall back to the first remaining group.
            if (convertViewModelGroup.ConvertViewModels.Count == 0)
            {
                ConvertViewModelGroupByImportModelType.Remove(importModelName);
                ConvertViewModelGroups.Remove(convertViewModelGroup);
                convertViewModelGroup = null;
            }

            CreateAllSettingsViewModel();

            RefreshSettings(); // refresh settings

            ComputeDisplayName(); // compute the display name

            // group selection
            if (convertViewModelGroup == null)
            {
                // Selection moves to the first file of the same group if it still has files,
                // otherwise to the first file of the first remaining group.
                convertViewModelGroup = ConvertViewModelGroups.FirstOrDefault();
            }

            if (convertViewModelGroup != null)
            {
                convertViewModelGroup.SelectedConvertViewModel = convertViewModelGroup.ConvertViewModels.FirstOrDefault();
            }
            else
            {
                // When no files remain, a blank view model with no import model and an empty path
                // becomes the selection. It is not added to ConvertViewModels, and only
                // PropertyChanged is attached to it.
                SelectedConvertViewModel = ConversionsViewModel.CreateConvertViewModel(_windowManager, _events, null, string.Empty);
                SelectedConvertViewModel.PropertyChanged += OnConvertViewModelPropertyChanged;
            }

            // Raises the same flags as after adding, plus IsCancel.
            NotifyOfPropertyChange(() => IsEnableRemoveImportModel);
            NotifyOfPropertyChange(() => IsEnableAddImportModel);
            NotifyOfPropertyChange(() => IsEmptyImportModelList);
            NotifyOfPropertyChange(() => IsEnableConvert);
            NotifyOfPropertyChange(() => IsAnyChecked);
            NotifyOfPropertyChange(() => IsCancel);
            NotifyOfPropertyChange(() => SettingsExportDifferFromDefaults);
        }

        /// <summary>
        /// Instantiates a new <see cref="BatchConvertGroupViewModel"/>
        /// </summary>
        /// <param name="windowManager"><see cref="IWindowManager"/> instance</param>
        /// <param name="events"><see cref="IEventAggregator"/> instance</param>
        /// <param name="convertViewModels"><see cref="ConvertViewModel"/> collection</param>
        public BatchConvertGroupViewModel(IWindowManager windowManager, IEventAggregator events, ConvertViewModel[] convertViewModels) : base(windowManager, events, convertViewModels)
        {
            // The base constructor receives the passed view models, but ConvertViewModels is then
            // replaced by an empty collection, so the window starts with no files.
            ConvertViewModels = new ObservableCollection<ConvertViewModel>();
            // The settings view model is created for this empty state before the file filters are
            // built from the registered import models.
            CreateAllSettingsViewModel();

            ComputeOpenFileDialogFilters();
        }
    }
}
