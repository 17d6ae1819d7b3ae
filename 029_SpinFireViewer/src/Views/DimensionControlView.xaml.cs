/*
 * Code-behind whose only job is to build the view from its XAML.
 */
using System.Windows.Controls;
using System.Windows;
using System.ComponentModel.Composition;
using SpinFire.Common.Interfaces;
using Caliburn.Micro;

namespace SpinFire.Viewer.Views
{
    /// <summary>
    /// Interaction logic for DimensionControlView.xaml
    /// </summary>
    public partial class DimensionControlView
    {
        public DimensionControlView()
        {
            // Named elements from the XAML exist only after this call returns.
            this.InitializeComponent();
        }
    }
}
