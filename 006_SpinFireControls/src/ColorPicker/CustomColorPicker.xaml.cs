using MahApps.Metro.Controls;

namespace SpinFire.Controls.ColorPicker
{
    /// <summary>
    /// Interaction logic for CustomColorPicker.xaml
    /// </summary>
    public partial class CustomColorPicker : MetroWindow
    {
        public CustomColorPicker()
        {
            this.InitializeComponent();
        }
    }
}
