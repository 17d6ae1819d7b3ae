using System.Windows.Controls;

namespace SpinFire.Common.Views {

    /// <summary>
    /// Interaction logic for ColorPaletteView.xaml
    /// </summary>
    public partial class ColorPaletteView : GroupBox {
        /// <summary>
        /// The GroupBox loads its XAML here; its XAML file declares no child controls.
        /// </summary>
        public ColorPaletteView() {
            InitializeComponent();
        }
    }
}
