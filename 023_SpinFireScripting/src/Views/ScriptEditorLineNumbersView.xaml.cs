using System.Windows;
using System.Windows.Controls;

namespace SpinFire.Scripting.Views {
    /// <summary>
    /// The <see cref="ScriptEditorLineNumbersView"/> class represents the view for hosting script editor line numbers.
    /// </summary>
    public partial class ScriptEditorLineNumbersView : UserControl {

        /// <summary>
        /// Initializes the new instance of the <see cref="ScriptEditorLineNumbersView"/> class.
        /// </summary>
        public ScriptEditorLineNumbersView() {
            // Builds the controls declared in XAML; line number logic is not part of this
            // code-behind.
            InitializeComponent();
        }

    }
}
