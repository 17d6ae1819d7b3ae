/*
 * Code-behind for the toolbar panel that copies the undo and redo list boxes' selections into the
 * UndoRedoViewModel taken from each list box's DataContext.
 */
using System.Collections.ObjectModel;
using System.Linq;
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
    public MainToolBarPanelView()
    {
      InitializeComponent();
    }

    /// <summary>
    /// The entries selected in a list are what UndoSelectedActions and RedoSelectedActions count.
    /// </summary>
    private void UndoListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      ((UndoRedoViewModel)UndoListBox.DataContext).UndoSelectedItems = new ObservableCollection<object>(UndoListBox.SelectedItems.Cast<object>());
    }

    /// <summary>
    /// As with the undo list, a fresh collection is assigned on each change, so the view model
    /// receives the whole current selection; the cast throws if the DataContext is not an
    /// UndoRedoViewModel.
    /// </summary>
    private void RedoListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      ((UndoRedoViewModel)RedoListBox.DataContext).RedoSelectedItems = new ObservableCollection<object>(RedoListBox.SelectedItems.Cast<object>());
    }
  }
}
