using System.Windows;
using System.Windows.Controls;

namespace SpinFire.Scripting.Views {
    /// <summary>
    /// The <see cref="ScriptEditorItemView"/> class contains logic for a single script editor item.
    /// </summary>
    public partial class ScriptEditorItemView : UserControl {

        /// <summary>
        /// Initializes the new instance of the <see cref="ScriptEditorItemView"/> class.
        /// </summary>
        public ScriptEditorItemView() {
            // Loads the XAML markup; this code-behind adds no behaviour beyond building the
            // declared controls.
            InitializeComponent();
        }
    }
}
