using System.Windows.Controls;

namespace SpinFire.Viewer.Views.Markups
{
    /// <summary>A markup's hyperlink: its text, where it points (text, file, document and user view) and Open.</summary>
    public partial class HyperlinkEditView : UserControl
    {
        public HyperlinkEditView()
        {
            InitializeComponent();
        }
    }
}
