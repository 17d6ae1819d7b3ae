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
        /// Empty view whose content comes from its view model.
        /// </summary>
        public ImporterView()
        {
            // Loads the empty grid markup.
            this.InitializeComponent();
        }
    }
}
