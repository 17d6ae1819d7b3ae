/*
 * Code-behind with no logic; the constructor just loads the view's XAML element tree.
 */
using SpinFire.Common.Interfaces;
using System.Windows.Controls;
using WinForms = System.Windows.Forms;

namespace SpinFire.Viewer.Views
{
    public partial class CommentsContainerView
    {
        public CommentsContainerView()
        {
            this.InitializeComponent();
        }
    }
}
