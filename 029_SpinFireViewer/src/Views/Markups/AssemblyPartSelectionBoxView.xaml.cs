using System.Windows.Controls;

namespace SpinFire.Viewer.Views.Markups
{
    /// <summary>
    /// The parts an AssemblyPartSelectionBoxViewModel holds (exploded assembly, auto notes), picked
    /// while Select is down; Remove and Clear.
    /// </summary>
    public partial class AssemblyPartSelectionBoxView : UserControl
    {
        public AssemblyPartSelectionBoxView()
        {
            InitializeComponent();
        }
    }
}
