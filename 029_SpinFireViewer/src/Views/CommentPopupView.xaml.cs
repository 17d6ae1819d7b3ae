using System.Windows.Controls;

namespace SpinFire.Viewer.Views
{
    /// <summary>
    /// The comments of the hovered markup (CommentPopupViewModel) in a popup at the screen point
    /// the view model gives, in the labels' colours.
    /// </summary>
    public partial class CommentPopupView : UserControl
    {
        public CommentPopupView()
        {
            InitializeComponent();
        }
    }
}
