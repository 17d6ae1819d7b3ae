using System.Windows;

namespace SpinFire.Scripting.Views {
    /// <summary>
    /// The <see cref="UnsavedScriptsView"/> class represents the window for interaction with unsaved script documents.
    /// </summary>
    public partial class UnsavedScriptsView {

        /// <summary>
        /// Initializes the new instance of the <see cref="UnsavedScriptsView"/> class.
        /// </summary>
        public UnsavedScriptsView() {
            // Loads the XAML markup; the base type is declared only in the XAML part of this
            // class.
            InitializeComponent();
        }

    }
}
