using MahApps.Metro.Controls;
using System.Windows;

namespace SpinFire.Common.Views {
    /// <summary>
    /// Interaction logic for NewReferenceSetView.xaml
    /// </summary>
    public partial class NewReferenceSetView : MetroWindow {
        /// <summary>
        /// InitializeComponent creates the RefeferenceName box under that exact spelling, so any
        /// code that refers to it must match.
        /// </summary>
        public NewReferenceSetView() {
            InitializeComponent();
        }
    }
}
