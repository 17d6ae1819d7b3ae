using System.Windows;
using System.Windows.Controls;

namespace SpinFire.Scripting.Views {
    /// <summary>
    /// The <see cref="ScriptEditorToolBarPanelView"/> class represents the view for hosting the toolbar buttons.
    /// </summary>
    public partial class ScriptEditorToolBarPanelView : WrapPanel {
        
        /// <summary>
        /// Initializes the new instance of the <see cref="ScriptEditorToolBarPanelView"/> class.
        /// </summary>
        public ScriptEditorToolBarPanelView() {
            // Loads the XAML content; the root is a WrapPanel, so toolbar buttons wrap when space
            // runs out.
            InitializeComponent();
        }
    }
}
