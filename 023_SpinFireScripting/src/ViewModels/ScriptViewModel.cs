/*
 * Keeps the list of known scripts and the single script editor window. It keeps a bindable list of
 * script items in step with a persisted scripts model. Adds and deletes change the model first,
 * then save it, and are rolled back if the save fails. Only after a successful save does the
 * bindable list change and an added or removed message go out. The class also tracks whether a
 * script is running by handling status messages. It opens or focuses the one editor window, and
 * runs scripts by publishing their file text to the event aggregator.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Caliburn.Micro;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Messages;
using SpinFire.Common.Messages.Scripting;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Controls.FileFolderPicker;
using SpinFire.Controls.MessageBox;
using SpinFire.Controls.Utilities;
using SpinFire.Core.Diagnostics;
using SpinFire.IO.Data.Scripting;
using SpinFire.IO.Models.Scripting;
using SpinFire.Scripting.Interfaces;
using SpinFire.Scripting.Messages;
using ZetaLongPaths;
using MessageBox = SpinFire.Controls.MessageBox.MessageBox;
#endregion

namespace SpinFire.Scripting.ViewModels
{
    public class ScriptViewModel : PropertyChangedBase,
        IHandle<PythonNETScriptStatusMessage>,
        IHandle<UpdateThemeMessage>,
        IDisposable
    {
        #region Fields

        private readonly ICustomMainWindowManager windowManager;
        private ScriptEditorViewModel scriptEditorViewModel;
        private bool isScriptRunning;
        private bool disposed;
        protected readonly IEventAggregator _events;
        protected readonly ScriptsModel _scriptsModel;
        private BindableCollection<ScriptItemViewModel> scripts;
        private readonly IScriptContextManager scriptManager;

        #endregion

        #region Properties

        /// <summary>
        /// When the value changes, the tooltip change is also raised, because the tooltip text
        /// depends on this flag.
        /// </summary>
        public bool IsScriptRunning
        {
            get
            {
                return isScriptRunning;
            }

            set
            {
                if (isScriptRunning == value)
                {
                    return;
                }

                isScriptRunning = value;

                NotifyOfPropertyChange(() => IsScriptRunning);
                NotifyOfPropertyChange(() => ScriptButtonTooltip);
            }
        }

        /// <summary>
        /// Looks up the "ScriptStop" resource while a script runs and "Script" otherwise. The
        /// result is null when the resource is missing or is not a string.
        /// </summary>
        public string ScriptButtonTooltip => System.Windows.Application.Current.TryFindResource(IsScriptRunning ? "ScriptStop" : "Script") as string;

        public BindableCollection<ScriptItemViewModel> Scripts
        {
            get
            {
                return scripts;
            }

            set
            {
                scripts = value;
            }
        }

        public IScriptContextManager ScriptManager
        {
            get
            {
                return scriptManager;
            }
        }

        #endregion

        /// <summary>
        /// Matches file paths exactly and case-sensitively, so "C:\a.py" does not match "c:\a.py".
        /// Items whose model, data or path is null or empty are skipped.
        /// </summary>
        private ScriptItemViewModel FindScriptViewModel(string scriptPath)
        {
            return Scripts.FirstOrDefault(item => !string.IsNullOrEmpty(item?.ScriptModel?.ScriptData?.FilePath) && item.ScriptModel.ScriptData.FilePath.Equals(scriptPath));
        }

        #region Methods

        /// <summary>
        /// Rebuilds the bindable list from scratch, with one item for each model in the scripts
        /// model and in the same order.
        /// </summary>
        private void LoadScripts()
        {
            Scripts.Clear();

            foreach (var scriptModel in _scriptsModel.ScriptModels)
            {
                Scripts.Add(new ScriptItemViewModel(scriptModel));
            }
        }

        /// <summary>
        /// Runs only until the settings flag is set. After that first pass it does nothing, even if
        /// a sample file appears later. Files that are missing or already listed are skipped. The
        /// flag is saved as true whatever the outcome for each file.
        /// </summary>
        private void AddDefaultScriptsToListIfNeeded()
        {
            if (Settings.Default.AreDefaultScriptsAdded)
            {
                return;
            }

            var scriptsDirectory = PythonNETUtilities.SampleScriptsDirectory;
            var expectedScriptsPaths = new List<string>()
            {
                ZlpPathHelper.Combine(scriptsDirectory, @"Sample - Calculate Cylindrical Radius.py"),
            };

            foreach (var scriptPath in expectedScriptsPaths)
            {
                if (!ZlpIOHelper.FileExists(scriptPath))
                {
                    continue;
                }

                var scriptViewModel = FindScriptViewModel(scriptPath);

                if (scriptViewModel != null)
                {
                    continue;
                }

                var scriptModel =
                    new ScriptModel(new ScriptData
                    {
                        FilePath = scriptPath,
                        Name = ZlpPathHelper.GetFileNameFromFilePath(scriptPath)
                    });

                scriptViewModel = new ScriptItemViewModel(scriptModel);
                // The model is added before saving so the save includes it. If the save fails, it
                // is taken back out and the list item is never shown.
                _scriptsModel.ScriptModels.Add(scriptModel);

                if (!_scriptsModel.Save(out ErrorData _))
                {
                    _scriptsModel.ScriptModels.Remove(scriptModel);
                }
                else
                {
                    Scripts.Add(scriptViewModel);
                }
            }

            Settings.Default.AreDefaultScriptsAdded = true;
            Settings.Default.Save();
        }

        /// <summary>
        /// When deleteScript is false, there is no prompt, no save and no removed message. The
        /// script only leaves the in-memory model and list. When it is true, the user must confirm,
        /// and the change is saved.
        /// </summary>
        private void ShowConfirmRemoveScriptMessageBox(ScriptItemViewModel scriptItemViewModel, bool deleteScript)
        {
            if (deleteScript)
            {
                string title = System.Windows.Application.Current.TryFindResource("ConfirmRemoveScriptTitle").ToString();

                var finalMessage = string.Format(
                    System.Windows.Application.Current.TryFindResource("ConfirmRemoveScriptMessage").ToString(),
                    scriptItemViewModel.Name);


                var result = MessageBox.Show(
                    finalMessage,
                    title,
                    System.Windows.MessageBoxButton.YesNo,
                    System.Windows.MessageBoxImage.Question);

                if (result != System.Windows.MessageBoxResult.Yes)
                {
                    return;
                }
            }

            // The index is recorded so that a failed save can put the model back at its original
            // position.
            var indexModelToDelete = _scriptsModel.ScriptModels.IndexOf(scriptItemViewModel.ScriptModel);

            _scriptsModel.ScriptModels.Remove(scriptItemViewModel.ScriptModel);

            if (deleteScript && !_scriptsModel.Save(out var errorData))
            {
                _scriptsModel.ScriptModels.Insert(indexModelToDelete, scriptItemViewModel.ScriptModel);

                MessageBox.Show(
                    new ErrorData(
                        string.Format(
                            System.Windows.Application.Current.TryFindResource("FailedToSaveFile").ToString(),
                            ScriptsModel.FilePath), ""));
                return;
            }

            Scripts.Remove(scriptItemViewModel);

            if (deleteScript)
            {
                _events.PublishOnUIThread(new ScriptRemovedMessage(scriptItemViewModel.FilePath));
            }
        }

        /// <summary>
        /// Shows the same failed-to-save error as the inline cases, naming the scripts file path.
        /// </summary>
        protected static void ShowFailedToSaveFileError()
        {
            MessageBox.Show(
                new ErrorData(
                    string.Format(
                        System.Windows.Application.Current.TryFindResource("FailedToSaveFile").ToString(),
                        ScriptsModel.FilePath), ""));
        }

        /// <summary>
        /// Only an explicit Dispose call disposes the editor view model. The finalizer path passes
        /// false and only marks the object as disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            if (disposing && scriptEditorViewModel != null)
            {
                scriptEditorViewModel.Dispose();
            }

            disposed = true;
        }

        /// <summary>
        /// When VerifyScripts returns true, the list is left as is. Otherwise the bindable list is
        /// rebuilt from the model.
        /// </summary>
        public void UpdateScriptsList()
        {
            if (_scriptsModel.VerifyScripts())
            {
                return;
            }

            LoadScripts();
        }

        /// <summary>
        /// Called with a script the editor has worked on. If a model with the same path is already
        /// listed (compared ignoring case), nothing happens. Otherwise the user chooses whether to
        /// add it. No or Cancel still shows it in the editor, but it is not added to the list.
        /// </summary>
        public void UpdateScriptsList(ScriptModel updatedScriptModel)
        {
            if (_scriptsModel.ScriptModels.Find(scriptModel => scriptModel.ScriptData.FilePath.Equals(updatedScriptModel.ScriptData.FilePath, StringComparison.OrdinalIgnoreCase)) != null)
            {
                return;
            }

            var result = MessageBox.Show(
                string.Format(
                    System.Windows.Application.Current.TryFindResource("AddToScriptsListConfirmation").ToString(),
                    updatedScriptModel.ScriptData.Name),
                System.Windows.Application.Current.TryFindResource("Script").ToString(),
                System.Windows.MessageBoxButton.YesNoCancel,
                System.Windows.MessageBoxImage.Question);

            if (result != System.Windows.MessageBoxResult.Yes)
            {
                ShowScriptItem(updatedScriptModel);
                return;
            }

            // Adding, saving and then either committing or removing follows the same rollback rule
            // as the other add paths.
            _scriptsModel.ScriptModels.Add(updatedScriptModel);

            if (_scriptsModel.Save(out var errorData))
            {
                Scripts.Add(new ScriptItemViewModel(updatedScriptModel));
                ShowScriptItem(updatedScriptModel);
                _events.PublishOnUIThread(new ScriptAddedMessage(updatedScriptModel.ScriptData.FilePath));
            }
            else
            {
                _scriptsModel.ScriptModels.Remove(updatedScriptModel);

                errorData = new ErrorData(
                        string.Format(
                            System.Windows.Application.Current.TryFindResource("FailedToSaveFile").ToString(),
                            ScriptsModel.FilePath), "");

                MessageBox.Show(errorData);
            }
        }

        /// <summary>
        /// The new model has a name but no file path, so FindScriptViewModel never matches it and
        /// it is not added to the list here.
        /// </summary>
        public void NewScript()
        {
            var scriptNewModel = new ScriptModel(new ScriptData
            {
                Name = System.Windows.Application.Current.TryFindResource("ScriptUntitled").ToString()
            });

            ShowScriptItem(scriptNewModel);
        }

        /// <summary>
        /// A hook for subclasses. The base version does nothing.
        /// </summary>
        public virtual void BeforeRunScript() { }

        /// <summary>
        /// Does nothing when the item has no path or the file is not on disk. The script text is
        /// read from the file, so only the saved content runs, not edits still in the editor.
        /// </summary>
        public virtual void RunScript(ScriptItemViewModel scriptItemViewModel)
        {
            var scriptData = scriptItemViewModel?.ScriptModel?.ScriptData;

            if (string.IsNullOrEmpty(scriptData?.FilePath) || !File.Exists(scriptData.FilePath))
            {
                return;
            }

            var scriptCode = File.ReadAllText(scriptData.FilePath);

            // As the editor's Run does: the home list shows its console first.
            BeforeRunScript();
            // PublishOnCurrentThread hands the message to handlers on the calling thread, which is
            // why BeforeRunScript's work happens first.
            _events.PublishOnCurrentThread(new RunPythonNETScriptMessage(ScriptManager, scriptData.Name, scriptCode));
        }

        public void EditScript(ScriptItemViewModel scriptItemViewModel)
        {
            ShowScriptItem(scriptItemViewModel.ScriptModel);
        }

        /// <summary>
        /// Removes a listed script without a prompt and without saving the model. A path that is
        /// not in the list is ignored.
        /// </summary>
        public void RemoveScript(string scriptPath)
        {
            var scriptItemViewModel = FindScriptViewModel(scriptPath);

            if (scriptItemViewModel == null)
            {
                return;
            }

            ShowConfirmRemoveScriptMessageBox(scriptItemViewModel, false);
        }

        public void DeleteScript(ScriptItemViewModel scriptItemViewModel)
        {
            ShowConfirmRemoveScriptMessageBox(scriptItemViewModel, true);
        }

        /// <summary>
        /// Empties both the bindable list and the model list without saving.
        /// </summary>
        public virtual void ClearScripts()
        {
            Scripts.Clear();
            _scriptsModel.ScriptModels.Clear();
        }

        /// <summary>
        /// showMessageBox also decides whether the change is saved and the added message goes out.
        /// When it is false, the model and the item are added in memory only.
        /// </summary>
        private void ShowAddScriptDialog(string scriptFilePath, bool showMessageBox)
        {
            //check if that script exists
            var scriptViewModel = FindScriptViewModel(scriptFilePath);

            if (scriptViewModel != null)
            {
                //show message if same script exists
                if (showMessageBox)
                {
                    var message = string.Format(
                        System.Windows.Application.Current.TryFindResource("ScriptExistsInListMessage").ToString(),
                        scriptFilePath);
                    var caption = System.Windows.Application.Current.TryFindResource("ScriptExistsInListTitle").ToString();

                    MessageBox.Show(message, caption,
                        System.Windows.MessageBoxImage.Exclamation);
                }

                return;
            }

            var scriptModel = new ScriptModel(new ScriptData
            {
                FilePath = scriptFilePath,
                Name = ZlpPathHelper.GetFileNameFromFilePath(scriptFilePath)
            });

            scriptViewModel = new ScriptItemViewModel(scriptModel);

            _scriptsModel.ScriptModels.Add(scriptModel);

            if (showMessageBox && !_scriptsModel.Save(out var errorData))
            {
                _scriptsModel.ScriptModels.Remove(scriptModel);
                ShowFailedToSaveFileError();
                return;
            }

            Scripts.Add(scriptViewModel);

            if (showMessageBox)
            {
                _events.PublishOnUIThread(new ScriptAddedMessage(scriptViewModel.FilePath));
            }
        }

        /// <summary>
        /// Adds the script quietly. There is no duplicate warning, no save and no added message.
        /// </summary>
        public void AddExistingScript(string scriptPath)
        {
            ShowAddScriptDialog(scriptPath, false);
        }

        public void AddScript()
        {
            var caption = System.Windows.Application.Current.TryFindResource("ScriptOpen").ToString();

            // The picker can return several files. Each non-empty path is added on its own and
            // shows its own duplicate warning or save error.
            var selectedScripts = FileFolderPicker.OpenFiles(null, null, FileFiltersUtilities.ScriptFilter, caption);

            if (selectedScripts == null || selectedScripts.Length == 0)
            {
                return;
            }

            foreach (var scriptFilePath in selectedScripts)
            {
                if (!string.IsNullOrEmpty(scriptFilePath))
                {
                    ShowAddScriptDialog(scriptFilePath, true);
                }
            }
        }

        /// <summary>
        /// A listed script opens with its existing model, so the editor and the list share it. An
        /// unlisted path gets a new model that is shown but not added to the list.
        /// </summary>
        public void OpenScript(string scriptFilePath)
        {
            var scriptViewModel = FindScriptViewModel(scriptFilePath);

            if (scriptViewModel != null)
            {
                ShowScriptItem(scriptViewModel.ScriptModel);
                return;
            }

            var scriptModel = new ScriptModel(new ScriptData
            {
                FilePath = scriptFilePath,
                Name = ZlpPathHelper.GetFileNameFromFilePath(scriptFilePath)
            });


            ShowScriptItem(scriptModel);
        }

        public static void ScriptOpenDocumentation()
        {
            Process.Start(AppDomain.CurrentDomain.BaseDirectory + @"\Documentation\index.html");
        }


        /// <summary>
        /// Only one editor window is kept. A later call focuses it instead of opening a second one.
        /// Passing null only shows or focuses the editor.
        /// </summary>
        public void ShowScriptItem(ScriptModel scriptModel)
        {
            if (scriptEditorViewModel != null)
            {
                //show about the window it is already open...

                ((System.Windows.Window)scriptEditorViewModel.GetView()).Focus();
            }
            else
            {
                scriptEditorViewModel = new ScriptEditorViewModel(this, windowManager, _events, IsScriptRunning);
                // Clearing the field when the editor deactivates means the next call creates and
                // shows a new window.
                scriptEditorViewModel.Deactivated += (sender, args) => scriptEditorViewModel = null;
                windowManager.ShowWindow(scriptEditorViewModel);
            }

            if (scriptModel != null)
            {
                scriptEditorViewModel.ShowScriptItem(scriptModel);
            }
        }

        public void ShowScriptEditor()
        {
            ShowScriptItem(null);
        }

        /// <summary>
        /// Any status other than Started, including one that is not a stop status, sets the flag to
        /// false.
        /// </summary>
        public void Handle(PythonNETScriptStatusMessage message)
        {
            IsScriptRunning = message.Status == PythonNETScriptStatusMessage.PythonNETScriptStatus.Started;
        }

        /// <summary>
        /// Raising the change for IsScriptRunning makes bindings that depend on it re-read their
        /// values after the theme changes.
        /// </summary>
        public void Handle(UpdateThemeMessage message)
        {
            NotifyOfPropertyChange(() => IsScriptRunning);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Scripts must exist before LoadScripts runs, because LoadScripts clears it first.
        /// Subscribing makes this instance receive the status and theme messages.
        /// </summary>
        public ScriptViewModel(ICustomMainWindowManager windowManager, IEventAggregator events, IScriptContextManager scriptManager)
        {
            this.windowManager = windowManager;
            _events = events;
            _events.Subscribe(this);

            _scriptsModel = new ScriptsModel();
            Scripts = new BindableCollection<ScriptItemViewModel>();
            this.scriptManager = scriptManager;

            if (_scriptsModel.LoadScriptsData(out var errorData))
            {
                LoadScripts();
                AddDefaultScriptsToListIfNeeded();
            }
            else
            {
                var errorMessage = string.Format(System.Windows.Application.Current.TryFindResource("FailedToOpenFile").ToString(), ScriptsModel.FilePath);

                // When the error has no details, the message becomes the error's own text followed
                // by the wrong-format resource text. This replaces the file-path message.
                if (string.IsNullOrEmpty(errorData.Details))
                {
                    errorMessage = $"{errorData.Message}{Environment.NewLine}{System.Windows.Application.Current.TryFindResource("WrongFileFormatOrMissingData")}";
                }

                errorData = new ErrorData(errorMessage, "");

                // If the user answers Yes, the list is built from whatever the model holds, the
                // defaults are added, and the model is saved.
                if (MessageBox.ShowXmlNotLoaded(ScriptsModel.FileName, ScriptsModel.FilePath, errorData.Message) == System.Windows.MessageBoxResult.Yes)
                {
                    LoadScripts();
                    AddDefaultScriptsToListIfNeeded();
                    _scriptsModel.Save(out ErrorData _);
                }
            }
        }

        #endregion

        /// <summary>
        /// Finalizer that is called by Garbage Collector. (https://msdn.microsoft.com/en-us/library/ee415524%28v=vs.110%29.aspx)
        /// </summary>
        ~ScriptViewModel()
        {
            Dispose(false);
        }
    }
}
