using MahApps.Metro.Controls;
using System.Windows;

namespace SpinFire.Common.Views {
    /// <summary>
    /// Interaction logic for ShareLinkView.xaml
    /// </summary>
    public partial class ShareLinkView : MetroWindow {
        /// <summary>
        /// This call creates the WebView2 control, but the control still sets up its browser engine
        /// later and on its own.
        /// </summary>
        public ShareLinkView() {
            InitializeComponent();
        }
    }
}
