using System.Collections.Generic;

namespace SpinFire.Controls.PythonNETCompletionWindow
{
    /// <summary>The completion popup of a <see cref="CompletionManager"/>'s editor; it asks the manager's provider for descriptions.</summary>
    public class CompletionWindow : ICSharpCode.AvalonEdit.CodeCompletion.CompletionWindow
    {
        readonly CompletionManager completionManager;

        public CompletionWindow(CompletionManager completionManager)
            : base(completionManager.TextArea)
        {
            this.completionManager = completionManager;
        }

        /// <summary>Fills in the description of the selected entry for the given code, on the window's thread.</summary>
        public void UpdateCurrentItemDescription(string code, Dictionary<string, object> contextVariablesByName)
        {
            if (!(CompletionList.SelectedItem is CompletionData selected) || selected.Description != null)
                return;

            completionManager.CompletionDataProvider.GenerateDescription(code, selected.Stub, selected.Text,
                description => Dispatcher.Invoke(() => selected.Description = description),
                selected.IsInstance, contextVariablesByName);
        }
    }
}
