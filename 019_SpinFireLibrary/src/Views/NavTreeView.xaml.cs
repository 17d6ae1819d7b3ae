/*
 * UserControl code-behind; the aliases pin DataObject, DragAction and TreeView to their WPF types,
 * and construction only loads XAML.
 */
using System.Windows;
using System.Windows.Controls;
using SpinFire.Library.ViewModels;
using SpinFire.UI;
using DataObject = System.Windows.DataObject;
using DragAction = global::System.Windows.DragAction;
using TreeView = global::System.Windows.Controls.TreeView;

namespace SpinFire.Library.Views
{
    public partial class NavTreeView : UserControl
    {
        public NavTreeView()
        {
            InitializeComponent();
        }
    }
}
