using System.Windows.Controls;

namespace SpinFire.Viewer.Views.Markups
{
    /// <summary>One of the model compare window's two part selection boxes: picking on/off, the picked parts, Remove and Clear.</summary>
    public partial class AssemblyPartCompareSelectionBoxView : UserControl
    {
        public AssemblyPartCompareSelectionBoxView()
        {
            InitializeComponent();
        }
    }
}
