using System.Windows;
using System.Windows.Controls;

namespace SpinFire.Scripting.Views {
    /// <summary>
    /// The <see cref="PythonNETConsoleContainerView"/> class represents the view for hosting the embedded PythonNET console.
    /// </summary>
    public partial class PythonNETConsoleContainerView : UserControl {

        /// <summary>
        /// Initializes the new instance of the <see cref="PythonNETConsoleContainerView"/> class.
        /// </summary>
        public PythonNETConsoleContainerView() {
            // Loads the XAML, which must define PythonNETConsoleTextEditor; the view model wraps
            // that editor on load.
            InitializeComponent();
        }
    }
}
