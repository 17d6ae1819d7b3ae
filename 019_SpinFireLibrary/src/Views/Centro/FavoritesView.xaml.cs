/*
 * A UserControl for embedding in a host; its constructor only loads the XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using SpinFire.IO;
using SpinFire.UI;

namespace SpinFire.Library.Views.Centro
{
    public partial class FavoritesView : UserControl
    {
        public FavoritesView()
        {
            InitializeComponent();
        }
    }
}
