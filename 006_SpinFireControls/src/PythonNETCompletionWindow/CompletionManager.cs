/*
 * Drives a code-completion popup for an AvalonEdit text editor. ShowCompletionWindow asks the
 * completion data provider for items on a background task, then switches to the editor's
 * dispatcher to build and show a CompletionWindow. A cancellation token source shared by these
 * steps lets StopCompletion and Dispose stop a pending window from being shown. While a window is
 * open, UpdateCompletionDescription and RequestCompletionInsertion forward to it; once it closes,
 * the stored window is cleared and both calls do nothing.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using System;
using System.Collections.Generic;
using ICSharpCode.AvalonEdit;
using Microsoft.Scripting.Utils;

namespace SpinFire.Controls.PythonNETCompletionWindow
{
    public class CompletionManager : IDisposable
    {
        private readonly TextEditor textEditor;
        private readonly ICodeProvider codeProvider;
        private bool disposed;
        /// <summary>
        /// This field is set on the UI thread when a window is built and is reset to null by the
        /// window's Closed handler; the null-conditional calls below depend on that.
        /// </summary>
        private CompletionWindow completionWindow = null;
        
        /// <summary>
        /// Cancellation token for autocompletion requests.
        /// </summary>
        private CancellationTokenSource _autocompletionCancellationTokenSource;
        
        public ICompletionDataProvider CompletionDataProvider { get; }

        public ICSharpCode.AvalonEdit.Editing.TextArea TextArea => textEditor.TextArea;

        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            if (disposing)
            {
                // dispose managed state (managed objects).
                if (_autocompletionCancellationTokenSource != null)
                {
                    _autocompletionCancellationTokenSource.Cancel();
                    _autocompletionCancellationTokenSource.Dispose();
                    _autocompletionCancellationTokenSource = null;
                }
            }

            disposed = true;
        }

        public bool StopCompletion()
        {
            // Returns false without cancelling when the provider reports no work in progress;
            // otherwise it cancels the current request, which keeps a pending window from being
            // shown.
            if (!CompletionDataProvider.IsAutocompletionInProgress)
                return false;
            
            _autocompletionCancellationTokenSource.Cancel(false);
            return true;
        }

        public void ShowCompletionWindow(string itemForCompletion, Dictionary<string, Object> spinfireContextVariablesByName)
        {
            // Each call replaces the shared source, so StopCompletion and the checks below act
            // only on the most recent request.
            _autocompletionCancellationTokenSource = new CancellationTokenSource();
            CancellationToken autocompletionCancellationToken = _autocompletionCancellationTokenSource.Token;
            
            Task.Factory.StartNew(() =>
            {
                try
                {
                    List<CompletionData> completionData = CompletionDataProvider.GenerateCompletionData(itemForCompletion, spinfireContextVariablesByName);
                    
                    // Reads the field rather than the captured token, so the check uses whichever
                    // request's source is current; an empty result also shows nothing.
                    if (_autocompletionCancellationTokenSource.Token.IsCancellationRequested || completionData.Count == 0)
                    {
                        return;
                    }

                    TextArea.Dispatcher.BeginInvoke(new Action(delegate
                    {
                        completionWindow = new CompletionWindow(this);
                        completionWindow.CompletionList.CompletionData.AddRange<ICSharpCode.AvalonEdit.CodeCompletion.ICompletionData>(completionData);
                        
                        // The window is built before this check. The source is read again because
                        // Dispose may have set it to null meanwhile, and a cancelled or disposed
                        // request leaves the window unshown.
                        CancellationTokenSource currentTokenSource = _autocompletionCancellationTokenSource;
                        if (currentTokenSource == null || currentTokenSource.Token.IsCancellationRequested)
                        {
                            return;
                        }
                            
                        completionWindow.Show();
                        completionWindow.Closed += delegate
                        {
                            completionWindow = null;
                        };
                    }));
                }
                catch
                {
                }
            }, autocompletionCancellationToken);
        }

        public void UpdateCompletionDescription()
        {
            completionWindow?.UpdateCurrentItemDescription(codeProvider.GetCode(), codeProvider.GetContextVariablesByName());
        }

        public void RequestCompletionInsertion(EventArgs e)
        {
            completionWindow?.CompletionList.RequestInsertion(e);
            // After the chosen item is inserted, this cancels any request that is still running so
            // that no further window opens.
            StopCompletion();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public CompletionManager(TextEditor textEditor, ICompletionDataProvider completionDataProvider, ICodeProvider codeProvider)
        {
            this.textEditor = textEditor;
            this.codeProvider = codeProvider;
            this.CompletionDataProvider = completionDataProvider;
        }

        ~CompletionManager() => Dispose(false);
    }
}
