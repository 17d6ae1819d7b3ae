using System.Windows.Controls;

namespace SpinFire.Viewer.Views.Markups
{
    /// <summary>
    /// One side of the model compare: the parts an AssemblyPartCompareSelectionBoxViewModel holds,
    /// Remove and Clear.
    /// </summary>
    public partial class AssemblyPartCompareSelectionBoxView : UserControl
    {
        public AssemblyPartCompareSelectionBoxView()
        {
            InitializeComponent();
        }
    }
}
