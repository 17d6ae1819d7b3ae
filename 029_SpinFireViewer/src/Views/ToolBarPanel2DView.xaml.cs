/*
 * WrapPanel subclass whose children and layout come from its XAML, loaded at construction.
 */
using System.Windows.Controls;

namespace SpinFire.Viewer.Views
{
    public partial class ToolBarPanel2DView : WrapPanel
    {
        public ToolBarPanel2DView()
        {
            InitializeComponent();
        }
    }
}
