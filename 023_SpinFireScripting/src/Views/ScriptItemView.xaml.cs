using System.Windows.Controls;

namespace SpinFire.Scripting.Views {
    /// <summary>
    /// The <see cref="ScriptItemView"/> class shows one script of a scripts list.
    /// </summary>
    public partial class ScriptItemView : UserControl {

        public ScriptItemView() {
            InitializeComponent();
        }
    }
}
