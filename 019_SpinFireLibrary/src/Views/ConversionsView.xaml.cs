/*
 * Embeddable UserControl code-behind; construction does no work beyond InitializeComponent, which
 * builds the element tree described by its XAML.
 */
using SpinFire.Controls;
using SpinFire.Library;
using System.Windows;
using System.Windows.Controls;
using SpinFire.IO;

namespace SpinFire.Library.Views
{
    /// <summary>
    /// Interaction logic for ConversionsView.xaml
    /// </summary>
    public partial class ConversionsView : UserControl
    {
        public ConversionsView()
        {
            InitializeComponent();
        }
    }
}
