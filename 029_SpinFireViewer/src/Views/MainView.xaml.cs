/*
 * WPF window deriving from the standard Window class rather than a Metro window; its constructor
 * only loads the layout defined in XAML.
 */
using MahApps.Metro.Controls;
using SpinFire.Viewer.ViewModels;
using System.Windows;
using Caliburn.Micro;
using System.Windows.Forms;
using SpinFire.Graphics;
using System.Windows.Interop;
using System.CodeDom;
using System.Windows.Controls;

namespace SpinFire.Viewer.Views
{  
    public partial class MainView : Window
    {    
        public MainView()
        {
            this.InitializeComponent();
        }
    }
}
