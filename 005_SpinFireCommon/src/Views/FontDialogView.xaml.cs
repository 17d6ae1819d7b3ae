using MahApps.Metro.Controls;
using System.Windows;

namespace SpinFire.Common.Views {
    /// <summary>
    /// Interaction logic for FontDialogView.xaml
    /// </summary>
    public partial class FontDialogView : MetroWindow {
        /// <summary>
        /// InitializeComponent creates the font family, typeface, size and colour controls and the
        /// Ok button.
        /// </summary>
        public FontDialogView() {
            InitializeComponent();
        }
    }
}
