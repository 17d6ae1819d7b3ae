/*
 * Manages a set of open script tabs as a Caliburn.Micro conductor with one active item, together
 * with a toolbar panel, a shared syntax highlighting definition and a minimizable window wrapper.
 * ShowScriptItem opens tabs, reusing the tab for the same ScriptModel if one exists.
 * DeactivateItemSafe closes tabs and asks about unsaved changes first, possibly saving. Save falls
 * back to a Save As dialog when the script's file path does not exist on disk. Each activation or
 * deactivation refreshes the window title and the toolbar button states. The event aggregator
 * subscription made in the constructor is released by Dispose, which runs when the conductor
 * itself is deactivated with close.
 */
using System;
using System.Collections.ObjectModel;
using System.Dynamic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Caliburn.Micro;
using ICSharpCode.AvalonEdit.Highlighting;
using SpinFire.Common;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Messages;
using SpinFire.Common.MinimizableWindow;
using SpinFire.Common.Utilities;
using SpinFire.Controls.FileFolderPicker;
using SpinFire.Controls.MessageBox;
using SpinFire.IO.Data.Scripting;
using SpinFire.IO.Models.Scripting;
using SpinFire.IO.Utilities;
using SpinFire.Scripting.Messages;
using SpinFire.Scripting.Utilities;
using SpinFire.Scripting.Views;
using ZetaLongPaths;

namespace SpinFire.Scripting.ViewModels
{
    public class ScriptEditorViewModel : Conductor<IScreen>.Collection.OneActive, IDisposable, IHandle<ActiveScriptIsModifiedChangedMessage>, IHandle<UpdateLanguageMessage>, IHandle<UpdateThemeMessage>
    {
        #region Fields
        // Dependency Injection
        private readonly IEventAggregator _eventAggregator;
        private readonly ICustomMainWindowManager _windowManager;

        // Private Members
        private bool _alreadyDisposed;
        /// <summary>
        /// Loaded once in the constructor and reloaded on theme change; the same definition is
        /// handed to every new tab.
        /// </summary>
        private IHighlightingDefinition _scriptSyntaxHighlighting;
        /// <summary>
        /// Null until the view has loaded, which is why Dispose calls it with the null-conditional
        /// operator.
        /// </summary>
        private MinimizableWindowWrapper _minimizableWindowWrapper;
        private ScriptEditorToolBarPanelViewModel _scriptToolBarPanelViewModel;
        private readonly ScriptViewModel _scriptViewModel;
        #endregion

        #region Properties
        public ScriptEditorToolBarPanelViewModel ScriptEditorToolBarPanel { get => _scriptToolBarPanelViewModel; set => _scriptToolBarPanelViewModel = value; }
        public ScriptViewModel ScriptViewModel => _scriptViewModel;
        public static string WindowName => Application.Current.TryFindResource("ScriptEditor").ToString();
        /// <summary>
        /// Null when no tab is active or the active item is not a script editor item; the same
        /// holds for ActiveScriptName.
        /// </summary>
        public string ActiveScriptBody => (ActiveItem as ScriptEditorItemViewModel)?.ScriptBody;
        public string ActiveScriptName => (ActiveItem as ScriptEditorItemViewModel)?.Name;
        #endregion
        #region Constructors
        public ScriptEditorViewModel(ScriptViewModel scriptViewModel, ICustomMainWindowManager windowManager, IEventAggregator events, bool isScriptRunning)
        {
            _windowManager = windowManager;
            _eventAggregator = events;
            // Subscribing registers this instance for the three IHandle message types it
            // implements; Dispose unsubscribes it.
            _eventAggregator.Subscribe(this);
            _scriptViewModel = scriptViewModel;

            // The toolbar receives this conductor, so it can reach the active script and its
            // commands.
            ScriptEditorToolBarPanel = new ScriptEditorToolBarPanelViewModel(this, _eventAggregator, this.ScriptViewModel.ScriptManager, isScriptRunning);

            // No item is active yet, so the title here is just WindowName.
            UpdateWindowTitle();
            LoadSyntaxHighlighting();
        }

        ~ScriptEditorViewModel()
        {
            // Called with false from the finalizer, so only the disposed flag is set and no
            // managed objects are touched.
            Dispose(false);
        }
        #endregion

        #region Overrides
        protected override void OnDeactivate(bool close)
        {
            if (close)
            {
                // Closing the whole editor disposes it before the base deactivation runs.
                Dispose();
            }
            base.OnDeactivate(close);
        }
        #endregion

        #region Event Handling
        private void UpdateWindowTitle()
        {
            DisplayName = ActiveItem == null ? WindowName : string.Format("{0} - {1}", ActiveItem.DisplayName, WindowName); 
        }

        private void LoadSyntaxHighlighting()
        {
            _scriptSyntaxHighlighting = ScriptingUtilities.LoadSyntaxHighlighting();
        }
        #endregion

        #region IActivate
        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);

            _minimizableWindowWrapper = new MinimizableWindowWrapper((ScriptEditorView)view, _windowManager.MinimizableWindowsHandler, _eventAggregator);
        }
        #endregion

        #region Implement IDisposable
        protected virtual void Dispose(bool disposing)
        {
            // Guards against repeated disposal, for example OnDeactivate followed by an explicit
            // Dispose call.
            if (_alreadyDisposed)
            {
                return;
            }

            if (disposing)
            {
                _eventAggregator?.Unsubscribe(this);
                ScriptEditorToolBarPanel.Dispose();
                foreach (ScriptEditorItemViewModel script in Items.OfType<ScriptEditorItemViewModel>())
                {
                    script.Dispose();
                }

                _minimizableWindowWrapper?.Dispose();
                
            }

            _alreadyDisposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Public Methods
        public void ShowScriptItem(ScriptModel scriptModel)
        {
            // Matches an open tab by comparing ScriptModel with ==; a new tab is created only when
            // no tab matches, so opening the same model twice just re-activates it.
            ScriptEditorItemViewModel scriptItem = Items.OfType<ScriptEditorItemViewModel>().FirstOrDefault(a => a.ScriptModel == scriptModel) ?? new ScriptEditorItemViewModel(_eventAggregator, ScriptViewModel.ScriptManager, scriptModel, _scriptSyntaxHighlighting);

            ActivateItem(scriptItem);
        }
        #endregion

        #region IConductor
        public bool DeactivateItemSafe(IScreen screenItem, bool close)
        {
            // The close flag is ignored; the item is always closed if the user does not cancel.
            return DeactivateItemSafe(screenItem);
        }
        public bool DeactivateItemSafe(IScreen screenItem)
        {
            ScriptEditorItemViewModel scriptItem = screenItem as ScriptEditorItemViewModel;
            // Items without changes, and items that are not script editor items, are closed
            // without a prompt.
            if (scriptItem != null && scriptItem.HasChanges)
            {
                switch (Controls.MessageBox.MessageBox.Show(string.Format(Application.Current.TryFindResource("CloseDocumentText").ToString(), scriptItem.Name), string.Format(Application.Current.TryFindResource("CloseDocument").ToString(), scriptItem.Name), MessageBoxButton.YesNoCancel, MessageBoxImage.Question))
                {
                    case MessageBoxResult.Yes:
                        // Yes saves first and closes only in the save callback; if Save As is
                        // dismissed without a path, the callback never runs and the tab stays
                        // open, yet true is still returned.
                        Save(scriptItem, () => DeactivateItem(screenItem, true));
                        return true;
                    case MessageBoxResult.No:
                        DeactivateItem(screenItem, true);
                        return true;
                    // Returning false lets callers such as CloseAllScripts stop closing further
                    // tabs.
                    default: // MessageBoxResult.Cancel
                        return false;
                }


            }
            DeactivateItem(screenItem, true);
            return true;
        }
        public override void ActivateItem(IScreen item)
        {
            base.ActivateItem(item);

            // Runs after base activation so the title reflects the newly active item.
            UpdateWindowTitle();

            ScriptEditorToolBarPanel.UpdateButtonsState();
        }

        public override void DeactivateItem(IScreen item, bool close)
        {
            // Deactivating a tab always disposes it, whether or not close was requested.
            base.DeactivateItem(item, close);
            (item as ScriptEditorItemViewModel)?.Dispose();


            UpdateWindowTitle();

            ScriptEditorToolBarPanel.UpdateButtonsState();
        }
        /// <summary>
        /// Vetoes closing the editor while unsaved scripts remain after the user has dealt with
        /// them in the dialog.
        /// </summary>
        public override void CanClose(Action<bool> callback)
        {
            // if there are no changes just close
            if (!Items.OfType<ScriptEditorItemViewModel>().Any(a => a.HasChanges))
            {
                base.CanClose(callback);
                return;
            }

            UnsavedScriptsViewModel unsavedScriptsViewModel = new UnsavedScriptsViewModel(_eventAggregator, this)
            {
                Parent = Application.Current.MainWindow
            };
            // ShowDialog is modal, so ScriptsToDisplay is read only after the dialog has closed;
            // any script still listed there keeps the editor open.
            _windowManager.ShowDialog(unsavedScriptsViewModel);

            if (unsavedScriptsViewModel.ScriptsToDisplay.Count != 0)
            {
                callback(false);
            }
            else
            {
                base.CanClose(callback);
            }

        }
        #endregion

        #region Commands Implementations
        public void CloseAllScripts()
        {
            bool success = true;

            // Iterates over a copy, because each closed tab is removed from Items during the loop;
            // the first cancelled prompt stops the loop.
            foreach (IScreen item in Items.ToList())
            {
                success &= DeactivateItemSafe(item);
                if (!success)
                {
                    return;
                }
            }
        }
        public void New()
        {
            ScriptViewModel.NewScript();
        }
        
        public void Open()
        {
            string title = Application.Current.TryFindResource("ScriptOpen").ToString();
            string file = FileFolderPicker.OpenFile(filters: FileFiltersUtilities.ScriptFilter, title: title, multiselect: false);

            // A null or empty path means the open dialog was cancelled.
            if (!String.IsNullOrEmpty(file))
            {
                ScriptViewModel.OpenScript(file);
            }
        }
        public void Save(Action postAction = null)
        {
            ScriptEditorItemViewModel script = ActiveItem as ScriptEditorItemViewModel;
            if (script != null)
            {
                // A script whose path does not exist on disk, such as a new unsaved one, goes
                // through Save As instead.
                if (ZlpIOHelper.FileExists(script.ScriptModel.ScriptData.FilePath))
            {
                    script.Save();
                    ScriptViewModel.UpdateScriptsList(script.ScriptModel);
                    postAction?.Invoke();
                }
                else
                {
                    SaveAs(postAction);
                }
            }
        }

        /// <summary>
        /// Same logic as the parameterless Save, but for a given tab, so DeactivateItemSafe can
        /// save a tab that is not active.
        /// </summary>
        public void Save(ScriptEditorItemViewModel script, Action postAction = null)
        {
            if (ZlpIOHelper.FileExists(script.ScriptModel.ScriptData.FilePath))
            {
                script.Save();
                ScriptViewModel.UpdateScriptsList(script.ScriptModel);
                postAction?.Invoke();
            }
            else
            {
                SaveAs(script, postAction);
            }
        }

        public void SaveAs(Action postAction = null)
        {
            ScriptEditorItemViewModel script = ActiveItem as ScriptEditorItemViewModel;
            if (script != null)
            {
                string fileName = script.ScriptModel.ScriptData.Name;
                string title = Application.Current.TryFindResource("ScriptSaveAs").ToString();
                string filePath = FileFolderPicker.SaveFile(fileName, filters: FileFiltersUtilities.ScriptFilter, title: title);

                if (!string.IsNullOrEmpty(filePath))
                {
                    // Comparison ignores case. Choosing the script's current path saves it in
                    // place and leaves the scripts list and title unchanged.
                    if (filePath.Equals(script.ScriptModel.ScriptData.FilePath, StringComparison.OrdinalIgnoreCase))
                    {
                        script.Save();
                    }
                    else
                    {
                        script.SaveAs(filePath);
                        // Points the model at the new file and name, so later plain Save calls
                        // write there.
                        script.UpdateScriptData(filePath, ZlpPathHelper.GetFileNameFromFilePath(filePath));
                        ScriptViewModel.UpdateScriptsList(script.ScriptModel);
                        UpdateWindowTitle();
                    }

                    // Runs only when a path was chosen; a cancelled dialog skips the post action.
                    postAction?.Invoke();

                }
            }
        }

        public void SaveAs(ScriptEditorItemViewModel script, Action postAction = null)
        {
            string fileName = script.ScriptModel.ScriptData.Name;
            string title = Application.Current.TryFindResource("ScriptSaveAs").ToString();
            string filePath = FileFolderPicker.SaveFile(fileName, filters: FileFiltersUtilities.ScriptFilter, title: title);

            if (!string.IsNullOrEmpty(filePath))
            {
                if (filePath.Equals(script.ScriptModel.ScriptData.FilePath, StringComparison.OrdinalIgnoreCase))
                {
                    script.Save();
                }
                else
                {
                    script.SaveAs(filePath);
                    // Unlike the parameterless SaveAs, this overload does not update the tab's own
                    // script data; the scripts list receives a fresh ScriptModel built from the
                    // chosen path and its file name.
                    ScriptViewModel.UpdateScriptsList(new ScriptModel(new ScriptData { FilePath = filePath, Name = ZlpPathHelper.GetFileNameFromFilePath(filePath) }));
                    UpdateWindowTitle();
                }

                postAction?.Invoke();

            }
        }

        public void Cut()
        {
            (ActiveItem as ScriptEditorItemViewModel)?.Cut();
        }

        public void Copy()
        {
            (ActiveItem as ScriptEditorItemViewModel)?.Copy();
        }

        public void Paste()
        {
            (ActiveItem as ScriptEditorItemViewModel)?.Paste();
        }
        #endregion

        #region Message Handling
        public void Handle(ActiveScriptIsModifiedChangedMessage message)
        {
            UpdateWindowTitle();
        }

        public void Handle(UpdateLanguageMessage message)
        {
            // Casts each item directly, so Items is expected to hold only script editor items
            // here.
            foreach (IScreen item in Items)
            {
                ((ScriptEditorItemViewModel)item).UpdateTitle();
            }

            UpdateWindowTitle();
        }

        public void Handle(UpdateThemeMessage message)
        {
            // Reloaded before the loop so each tab receives the definition for the new theme.
            LoadSyntaxHighlighting();

            foreach (ScriptEditorItemViewModel script in Items.OfType<ScriptEditorItemViewModel>())
            {
                script.UpdateTheme(_scriptSyntaxHighlighting);
            }
        }
        #endregion

        public void OnKeyDown(KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.R:
                    // Ctrl+R runs the script only while the toolbar reports that it can run; other
                    // keys are ignored.
                    if ((Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                        && ScriptEditorToolBarPanel.CanRunScript)
                    {
                        ScriptEditorToolBarPanel.ScriptRun();
                    }
                    break;
                case Key.F4:
                    if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                    {
                        // Ctrl+F4 closes the active tab through the same unsaved-changes prompt as
                        // other closes.
                        DeactivateItemSafe(ActiveItem);
                    }
                    break;
            }
        }
    }
}
