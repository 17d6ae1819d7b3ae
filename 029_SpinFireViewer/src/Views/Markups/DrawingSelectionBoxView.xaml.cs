using System.Windows.Controls;

namespace SpinFire.Viewer.Views.Markups
{
    /// <summary>
    /// The drawing items a DrawingSelectionBoxViewModel holds (drawing compare), Remove and Clear.
    /// </summary>
    public partial class DrawingSelectionBoxView : UserControl
    {
        public DrawingSelectionBoxView()
        {
            InitializeComponent();
        }
    }
}
