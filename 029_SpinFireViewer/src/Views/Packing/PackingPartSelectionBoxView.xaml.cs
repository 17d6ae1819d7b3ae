using System.Windows.Controls;

namespace SpinFire.Viewer.Views.Packing
{
    /// <summary>
    /// The parts to pack (PackingPartSelectionBoxViewModel): all parts or a custom set picked while
    /// Select is down, full models only, each part's orientation; Remove and Clear.
    /// </summary>
    public partial class PackingPartSelectionBoxView : UserControl
    {
        public PackingPartSelectionBoxView()
        {
            InitializeComponent();
        }
    }
}
