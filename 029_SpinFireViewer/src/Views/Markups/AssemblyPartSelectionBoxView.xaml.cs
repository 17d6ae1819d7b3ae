using System.Windows.Controls;

namespace SpinFire.Viewer.Views.Markups
{
    /// <summary>A tool's part selection box: picking on/off, the picked parts, Remove and Clear.</summary>
    public partial class AssemblyPartSelectionBoxView : UserControl
    {
        public AssemblyPartSelectionBoxView()
        {
            InitializeComponent();
        }
    }
}
