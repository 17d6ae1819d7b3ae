/*
 * Hosts one script tab around an AvalonEdit TextEditor that the view must contain under the name
 * "ScriptEditor". The constructor only stores its dependencies and the highlighting definition.
 * All editor wiring waits for OnViewLoaded, which finds the editor, creates the line-number view
 * model, applies the theme, loads the file if it exists, sets up code completion and hooks the
 * key, text and IsModified handlers. Changes to the editor's modified flag refresh the displayed
 * name and publish ActiveScriptIsModifiedChangedMessage for the toolbar. Members that use the
 * null-conditional operator on the editor do nothing, or return null or false, until the view has
 * loaded. Dispose removes the handlers that OnViewLoaded added.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using Caliburn.Micro;
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Highlighting;
using SpinFire.Controls.PythonNETCompletionWindow;
using SpinFire.IO.Models.Scripting;
using SpinFire.Scripting.Interfaces;
using SpinFire.Scripting.Messages;
using SpinFire.Scripting.Providers;
using SpinFire.Scripting.Views;

namespace SpinFire.Scripting.ViewModels
{
    public class ScriptEditorItemViewModel : Screen, ICodeProvider, IDisposable
    {
        #region Fields

        // Data fields

        public static bool IsEditing => false;
        public static bool CanBeEdited => false;

        private readonly IEventAggregator eventAggregator;

        private readonly ScriptModel scriptModel;
        public ScriptModel ScriptModel => scriptModel;

        public string Name => this.ScriptModel.ScriptData.Name;

        /// <summary>
        /// An asterisk marks unsaved edits; a script named "a.py" with changes shows "*a.py".
        /// </summary>
        public override string DisplayName => HasChanges ? $"*{Name}" : Name;
        public string DocumentName => DisplayName;
        /// <summary>
        /// The setter discards its value, so this name changes only through Name or the modified
        /// state.
        /// </summary>
        public string DocumentDisplayName { get => DisplayName; set { } }

        public string FilePath => this.ScriptModel.ScriptData.FilePath;

        /// <summary>
        /// Reports false before the view loads, because the editor is still null then.
        /// </summary>
        public bool HasChanges => scriptEditor?.IsModified ?? false;

        public string ScriptBody => scriptEditor?.Text;

        private ScriptEditorLineNumbersViewModel scriptEditorLineNumbers;
        public ScriptEditorLineNumbersViewModel ScriptEditorLineNumbers { get => scriptEditorLineNumbers; private set => scriptEditorLineNumbers = value; }

        private readonly IScriptVariablesProvider scriptVariablesProvider;
        private readonly IScriptContextManager scriptContextManager;

        // UI fields

        private TextEditor scriptEditor;
        private IHighlightingDefinition highlightingDefinition;

        private CompletionManager completionManager;

        private bool isDisposed;

        // Save changes
        private bool isCheckedForSave;

        public bool IsCheckedForSave
        {
            get => this.isCheckedForSave;
            set
            {
                if (this.isCheckedForSave != value)
                {
                    this.isCheckedForSave = value;
                    this.NotifyOfPropertyChange(() => IsCheckedForSave);
                }
            }
        }
        #endregion

        #region Constructors
        public ScriptEditorItemViewModel(IEventAggregator events, IScriptContextManager scriptManager, ScriptModel model, IHighlightingDefinition editorHighlightingDefinition)
        {
            this.eventAggregator = events;
            this.highlightingDefinition = editorHighlightingDefinition;

            this.scriptContextManager = scriptManager;
            this.scriptVariablesProvider = new ScriptVariablesProvider(this.scriptContextManager);

            this.scriptModel = model;
            // New tabs start selected for saving.
            this.isCheckedForSave = true;
        }

        ~ScriptEditorItemViewModel()
        {
            Dispose(disposing: false);
        }

        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);

            // If the view is not a FrameworkElement or has no "ScriptEditor" element, the editor
            // stays null and no handlers are attached.
            if (!(view is FrameworkElement rootView))
            {
                return;
            }

            this.scriptEditor = (TextEditor)rootView.FindName("ScriptEditor");
            if (this.scriptEditor == null)
            {
                return;
            }

            this.ScriptEditorLineNumbers = new ScriptEditorLineNumbersViewModel(this.scriptEditor);
            this.NotifyOfPropertyChange(() => ScriptEditorLineNumbers);

            // The constructor only stores the definition, and UpdateTheme only stores it while the
            // editor is null, so it is applied here.
            UpdateTheme(this.highlightingDefinition);

            // The file is loaded only if it exists on disk, so a script whose path has no file yet
            // starts with an empty editor.
            if (ZetaLongPaths.ZlpIOHelper.FileExists(this.ScriptModel.ScriptData.FilePath))
            {
                this.scriptEditor.Load(this.ScriptModel.ScriptData.FilePath);
            }
            
            // Setup code completion
            this.completionManager = new CompletionManager(this.scriptEditor, new ConsoleCompletionDataProvider(Managers.PythonNETEngineManager.Instance), this);

            this.scriptEditor.TextArea.TextEntering += OnTextEntering;
            this.scriptEditor.PreviewKeyDown += OnPreviewKeyDown;

            // IsModified has no CLR change event, so a DependencyPropertyDescriptor value-changed
            // callback is used. The descriptor keeps the handler referenced until
            // RemoveValueChanged in Dispose.
            DependencyPropertyDescriptor.FromProperty(TextEditor.IsModifiedProperty, typeof(TextEditor))
                .AddValueChanged(this.scriptEditor, OnTextEditorIsModifiedChanged);

            this.scriptEditor.TextArea.Focus();
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            // Focus to the current editor
            this.scriptEditor?.TextArea.Focus();
        }

        #endregion

        #region Methods

        private void OnTextEditorIsModifiedChanged(object sender, EventArgs e)
        {
            RaiseIsModifiedFlagChanged();
        }

        /// <summary>
        /// DisplayName and DocumentName both derive from Name and HasChanges, so both are
        /// refreshed. The published message lets the toolbar re-read IsActiveScriptHasChanges.
        /// </summary>
        private void RaiseIsModifiedFlagChanged()
        {
            this.NotifyOfPropertyChange(() => DisplayName);
            this.NotifyOfPropertyChange(() => DocumentName);

            this.eventAggregator.PublishOnUIThreadAsync(new ActiveScriptIsModifiedChangedMessage());
        }

        private void OnTextEntering(object sender, TextCompositionEventArgs e)
        {
            // Any typed character that is not a letter or digit, such as "+" or "(", first asks
            // the completion manager to insert the pending completion.
            if (e.Text.Length > 0 && !char.IsLetterOrDigit(e.Text[0]))
            {
                // Insert requested completion if the user has typed operation such as + - etc.
                this.completionManager.RequestCompletionInsertion(e);
            }

            // TextEntering fires before the character is inserted, so the code excludes it. Typing
            // "." after "os" gives "os".
            string codeString = GetCode();
            if (e.Text[0] == '.')
            {
                this.completionManager.ShowCompletionWindow(codeString, GetContextVariablesByName());
            }
            else if (e.Text[0] == ' ' && Keyboard.Modifiers == ModifierKeys.Control)
            {
                e.Handled = true;
                this.completionManager.ShowCompletionWindow(codeString, GetContextVariablesByName());
            }
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete || e.Key == Key.Back)
            {
                // Extends the selection by one caret position from the caret in the key's
                // direction, so the key that follows removes that span.
                if (this.scriptEditor.TextArea.Selection.IsMultiline && this.scriptEditor.TextArea.Selection.IsEmpty)
                {
                    TextArea area = this.scriptEditor.TextArea;
                    Selection selection = area.Selection;
                    TextViewPosition position = area.Caret.Position;

                    var line = area.TextView.Document.GetLineByNumber(position.Line);
                    var visualLine = area.TextView.GetOrConstructVisualLine(line);

                    int newVisualColumn;
                    if (e.Key == Key.Delete)
                    {
                        newVisualColumn = visualLine.GetNextCaretPosition(
                            position.VisualColumn, LogicalDirection.Forward,
                            CaretPositioningMode.Normal, selection.EnableVirtualSpace);
                    }
                    else
                    {
                        newVisualColumn = visualLine.GetNextCaretPosition(
                            position.VisualColumn, LogicalDirection.Backward,
                            CaretPositioningMode.Normal, selection.EnableVirtualSpace);
                        // GetNextCaretPosition returns -1 when no position exists. For Backspace
                        // the key is then swallowed, while Delete passes through unchanged.
                        if (newVisualColumn < 0)
                        {
                            e.Handled = true;
                        }
                    }
                    if (newVisualColumn >= 0)
                    {
                        area.Caret.Position = visualLine.GetTextViewPosition(newVisualColumn);
                        // The selection runs from the old caret position to the new one.
                        area.Selection = area.Selection.StartSelectionOrSetEndpoint(position, area.Caret.Position);
                        area.Caret.BringCaretToView();
                    }
                }
            }
        }

        /// <summary>
        /// Repeated calls do nothing after the first. Handlers and the completion manager are
        /// released only on the Dispose path, not from the finalizer.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this.isDisposed)
            {
                return;
            }

            if (disposing)
            {
                if (this.scriptEditor != null)
                {
                    DependencyPropertyDescriptor.FromProperty(TextEditor.IsModifiedProperty, typeof(TextEditor))
                        .RemoveValueChanged(this.scriptEditor, OnTextEditorIsModifiedChanged);
                }

                if (this.scriptEditor?.TextArea != null)
                {
                    this.scriptEditor.TextArea.TextEntering -= OnTextEntering;
                    this.scriptEditor.PreviewKeyDown -= OnPreviewKeyDown;
                }

                this.completionManager?.Dispose();
            }

            this.isDisposed = true;
        }
        #endregion

        #region Public methods

        public static void OnEditNameTextBoxMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // A double-click on the name box is marked handled so it stops routing further.
            if (e?.ClickCount == 2)
            {
                e.Handled = true;
            }
        }

        public static void RenameDocument()
        {
        }

        public void Cut()
        {
            this.scriptEditor?.Cut();
        }

        public void Copy()
        {
            this.scriptEditor?.Copy();
        }

        public void Paste()
        {
            this.scriptEditor?.Paste();
        }

        public void Save()
        {
            // Writes to the model's current path; does nothing before the view loads.
            this.scriptEditor?.Save(this.ScriptModel.ScriptData.FilePath);
        }

        public void SaveAs(string filePath)
        {
            // Writes to the given path but leaves ScriptData unchanged; UpdateScriptData records a
            // new path or name.
            this.scriptEditor?.Save(filePath);
        }

        public void UpdateTheme(IHighlightingDefinition editorSyntaxHighlighting)
        {
            // The definition is stored first so that a change made before the view loads is
            // applied in OnViewLoaded.
            this.highlightingDefinition = editorSyntaxHighlighting;
            if (this.scriptEditor == null)
            {
                return;
            }

            this.scriptEditor.SyntaxHighlighting = editorSyntaxHighlighting;
        }

        public void UpdateTitle()
        {
            // Only scripts still marked new are renamed, to the "ScriptUntitled" resource text,
            // and they keep their path.
            if (this.ScriptModel == null || !this.ScriptModel.IsNew)
            {
                return;
            }

            UpdateScriptData(this.ScriptModel.ScriptData.FilePath, Application.Current.TryFindResource("ScriptUntitled").ToString());
        }

        public void UpdateScriptData(string filePath, string name)
        {
            this.ScriptModel.ScriptData.FilePath = filePath;
            this.ScriptModel.ScriptData.Name = name;

            // Renaming reuses the modified-flag notification so the tab title and toolbar refresh.
            RaiseIsModifiedFlagChanged();
        }

        #endregion

        #region Interface implementations

        // ICodeProvider

        public string GetCode()
        {
            // Returns the text from the document start up to the caret. For "abc.def" with the
            // caret at offset 4, the result is "abc.".
            return this.scriptEditor.Text.Substring(0, this.scriptEditor.CaretOffset);
        }

        public Dictionary<string, object> GetContextVariablesByName()
        {
            return this.scriptVariablesProvider.GetContextVariablesByName();
        }

        // IDisposable

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
