/*
 * Code-behind for a WPF user control whose constructor only builds its XAML-declared layout.
 */
using System.Windows.Controls;

namespace SpinFire.Views.Scripting
{
    public partial class HomeScriptingView : UserControl
    {
        public HomeScriptingView()
        {
            InitializeComponent();
        }
    }
}
