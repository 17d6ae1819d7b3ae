using SpinFire.Common.Enums;
using SpinFire.Common.Interfaces;
using System.Windows;
using System.Windows.Controls;
using ToolsControls = SpinFire.Controls.Tools;
namespace SpinFire.Viewer.Views
{
    /// <summary>
    /// Interaction logic for BrowserSegmentsView.xaml
    /// </summary>
    public partial class BrowserSegmentsView
    {
        /// <summary>
        /// The SegmentBrowserRoots, PropertiesPanel and SegmentsTreeView fields are null until
        /// InitializeComponent runs.
        /// </summary>
        public BrowserSegmentsView()
        {
            this.InitializeComponent();
        }
    }
}
