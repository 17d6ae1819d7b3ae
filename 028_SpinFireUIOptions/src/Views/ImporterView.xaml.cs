using System.Windows.Controls;
using SpinFire.UI.Options.ViewModels;

namespace SpinFire.UI.Options.Views
{
    /// <summary>
    /// Interaction logic for ImporterView.xaml
    /// </summary>
    public partial class ImporterView : UserControl
    {
        /// <summary>
        /// One importer row: name, version, status, association check box and options button.
        /// </summary>
        public ImporterView()
        {
            this.InitializeComponent();
        }
    }
}
