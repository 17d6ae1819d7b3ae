using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Caliburn.Micro;
using SpinFire.ViewModels;
using MenuItem = System.Windows.Controls.MenuItem;

namespace SpinFire.Views
{
  /// <summary>
  /// Interaction logic for MainToolBarPanelView.xaml
  /// </summary>
  public partial class MainToolBarPanelView : StackPanel
  {
    /// <summary>
    /// InitializeComponent creates the named XAML elements that Caliburn.Micro binds by name.
    /// </summary>
    public MainToolBarPanelView()
    {
      InitializeComponent();
    }
  }
}
