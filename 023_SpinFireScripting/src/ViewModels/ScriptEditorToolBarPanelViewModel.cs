/*
 * Backs the script editor toolbar. It exposes state flags derived from the editor's active item
 * and a running flag, and forwards command methods to ScriptEditorViewModel or the event
 * aggregator. The instance subscribes to the aggregator in its constructor and unsubscribes in
 * Dispose. ActiveScriptIsModifiedChangedMessage refreshes the unsaved-changes flag, and
 * PythonNETScriptStatusMessage sets the running flag. Run and stop are requested by publishing
 * RunPythonNETScriptMessage and StopPythonNETScriptMessage.
 */
using System;
using System.Linq.Expressions;
using SpinFire.Common.Messages.Scripting;
using Caliburn.Micro;
using SpinFire.Scripting.Messages;
using SpinFire.Scripting.Interfaces;

namespace SpinFire.Scripting.ViewModels
{
    public class ScriptEditorToolBarPanelViewModel : PropertyChangedBase, IDisposable, IHandle<ActiveScriptIsModifiedChangedMessage>, IHandle<PythonNETScriptStatusMessage>
    {
        #region Fields

        private readonly IEventAggregator eventAggregator;

        private readonly ScriptEditorViewModel scriptEditorViewModel;
        private readonly IScriptContextManager scriptManager;

        private bool isDisposed;

        #endregion

        #region Properties

        public bool HasActiveScript => this.scriptEditorViewModel.ActiveItem != null;

        /// <summary>
        /// False when the active item is not a ScriptEditorItemViewModel, even if an item is
        /// active.
        /// </summary>
        public bool IsActiveScriptHasChanges => HasActiveScript && (this.scriptEditorViewModel.ActiveItem as ScriptEditorItemViewModel)?.HasChanges == true;

        /// <summary>
        /// Run and stop are mutually exclusive: with an active script exactly one of them is true.
        /// </summary>
        public bool CanStopScript => HasActiveScript && IsScriptRunning;

        public bool CanRunScript => HasActiveScript && !IsScriptRunning;

        // Script
        private bool isScriptRunning;
        public bool IsScriptRunning
        {
            get => this.isScriptRunning;
            // CanRunScript and CanStopScript depend on this value, so their notifications are
            // raised together with it.
            set
            {
                if (this.isScriptRunning != value)
                {
                    this.isScriptRunning = value;

                    this.NotifyOfPropertyChange(() => IsScriptRunning);

                    // Update affected state
                    this.NotifyOfPropertyChange(() => CanRunScript);
                    this.NotifyOfPropertyChange(() => CanStopScript);
                }
            }
        }
        #endregion

        

        #region Constructors
        public ScriptEditorToolBarPanelViewModel(ScriptEditorViewModel scriptEditorViewModel, IEventAggregator events, IScriptContextManager scriptManager, bool isScriptRunning)
        {
            // Store UI references
            this.eventAggregator = events;
            // Subscribing registers the Handle methods, so status and modified messages reach this
            // instance until Dispose unsubscribes it.
            this.eventAggregator.Subscribe(this);

            this.scriptEditorViewModel = scriptEditorViewModel;
            
            this.scriptManager = scriptManager;

            // Assigning through the property means a true initial value raises the dependent
            // notifications. False matches the field default and raises none.
            this.IsScriptRunning = isScriptRunning;
        }

        ~ScriptEditorToolBarPanelViewModel()
        {
            Dispose(disposing: false);
        }
        #endregion

        #region Onverrides

        /// <summary>
        /// Repeated calls do nothing after the first. Only the Dispose path unsubscribes; the
        /// finalizer just sets the flag.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this.isDisposed)
            {
                return;
            }

            if (disposing)
            {
                this.eventAggregator?.Unsubscribe(this);   
            }

            this.isDisposed = true;
        }
        #endregion

        #region Message Handling

        public void Handle(ActiveScriptIsModifiedChangedMessage message)
        {
            this.NotifyOfPropertyChange(() => IsActiveScriptHasChanges);
        }

        public void Handle(PythonNETScriptStatusMessage message)
        {
            // Any status other than Started, whatever it is, marks the script as not running.
            this.IsScriptRunning = message.Status == PythonNETScriptStatusMessage.PythonNETScriptStatus.Started;
        }

        #endregion

        #region Methods

        /// <summary>
        /// HasActiveScript raises change notifications only here, so it refreshes only when a
        /// caller invokes this method.
        /// </summary>
        public void UpdateButtonsState()
        {
            // Update document related commands
            this.NotifyOfPropertyChange(() => HasActiveScript);
            this.NotifyOfPropertyChange(() => IsActiveScriptHasChanges);

            // Update script related commands
            this.NotifyOfPropertyChange(() => CanRunScript);
            this.NotifyOfPropertyChange(() => CanStopScript);
        }

        #endregion

        #region Commands

        public void ScriptNew()
        {
            this.scriptEditorViewModel.New();
        }

        public void ScriptOpen()
        {
            this.scriptEditorViewModel.Open();
        }

        public void ScriptSave()
        {
            this.scriptEditorViewModel.Save(null);
        }

        public void ScriptSaveAs()
        {
            this.scriptEditorViewModel.SaveAs(null);
        }

        public void ScriptCut()
        {
            this.scriptEditorViewModel.Cut();
        }

        public void ScriptCopy()
        {
            this.scriptEditorViewModel.Copy();
        }

        public void ScriptPaste()
        {
            this.scriptEditorViewModel.Paste();
        }

        public void ScriptRun()
        {
            // The active script view model is prepared before the run request is published. The
            // message carries the context manager, name and body of the active script.
            this.scriptEditorViewModel.ScriptViewModel.BeforeRunScript();
            this.eventAggregator.PublishOnCurrentThread(new RunPythonNETScriptMessage(this.scriptManager, this.scriptEditorViewModel.ActiveScriptName, this.scriptEditorViewModel.ActiveScriptBody));
        }

        public void ScriptStop()
        {
            // PublishOnCurrentThread delivers to subscribers on the calling thread before this
            // method returns.
            this.eventAggregator.PublishOnCurrentThread(new StopPythonNETScriptMessage());
        }

        public static void ScriptOpenDocumentation()
        {
            ScriptViewModel.ScriptOpenDocumentation();
        }

        #endregion

        #region Clip

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
