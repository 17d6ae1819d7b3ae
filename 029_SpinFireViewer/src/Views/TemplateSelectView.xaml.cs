/*
 * WPF user control; its sole constructor only loads the layout declared in its XAML.
 */
using System.Windows.Controls;

namespace SpinFire.Viewer.Views
{
    public partial class TemplateSelectView : UserControl
    {
        #region Constructors

        public TemplateSelectView()
        {
            this.InitializeComponent();
        }
        #endregion Constructors
    }
}
