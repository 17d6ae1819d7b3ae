using System.Windows.Controls;

namespace SpinFire.Common.Views {
    /// <summary>
    /// Interaction logic for CentroResourceInfoView.xaml
    /// </summary>
    public partial class CentroResourceInfoView : UserControl {
        /// <summary>
        /// InitializeComponent builds DataDocs and the three PropertyGrid controls, so they exist
        /// only after this call returns.
        /// </summary>
        public CentroResourceInfoView() {
            InitializeComponent();
        }
    }
}
