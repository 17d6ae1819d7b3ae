using SpinFire.Common.MinimizableWindow;
using System.Windows;
using System.Windows.Controls;

namespace SpinFire.Scripting.Views {
    /// <summary>
    /// The <see cref="ScriptEditorView"/> class represents the window where multiple script documents can be opened and edited.
    /// </summary>
    public partial class ScriptEditorView : MinimizableWindow {

        /// <summary>
        /// Initializes the new instance of the <see cref="ScriptEditorView"/> class.
        /// </summary>
        public ScriptEditorView() {
            // Builds the XAML content; window behaviour comes from MinimizableWindow, so this file
            // only loads the markup.
            InitializeComponent();
        }
    }
}
