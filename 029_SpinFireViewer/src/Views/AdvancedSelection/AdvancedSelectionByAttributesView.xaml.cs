using System.Windows.Controls;

namespace SpinFire.Viewer.Views.AdvancedSelection
{
    /// <summary>Selection by attributes: an attribute, then the values whose parts are selected in the model.</summary>
    public partial class AdvancedSelectionByAttributesView : UserControl
    {
        public AdvancedSelectionByAttributesView()
        {
            InitializeComponent();
        }
    }
}
