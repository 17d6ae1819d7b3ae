/*
 * UserControl exposing combo-box style dependency properties that its XAML binds to. These are
 * ItemsSource, SelectedItem, SelectedValue, DisplayMemberPath and SelectedValuePath. The
 * code-behind only stores these values and holds no selection logic.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace SpinFire.Controls.AutoSizeComboBox
{
  public partial class AutoSizeComboBox : UserControl
  {
    /// <summary>
    /// Owner type shared by every registration below. Static initializers run in textual order, so
    /// this field must stay above them or they would receive a null owner.
    /// </summary>
    private static readonly Type AutoSizeComboBoxType = typeof(AutoSizeComboBox);
    public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.RegisterAttached("ItemsSource", typeof(System.Collections.IEnumerable), AutoSizeComboBoxType, new PropertyMetadata(null));

    public System.Collections.IEnumerable ItemsSource
    {
      get { return (System.Collections.IEnumerable)GetValue(ItemsSourceProperty); }
      set { SetValue(ItemsSourceProperty, value); }
    }

    /// <summary>
    /// Binds two-way by default, so a binding written without Mode still pushes the user's
    /// selection back to its source.
    /// </summary>
    public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(object), AutoSizeComboBoxType, new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
    public object SelectedValue
    {
      get { return GetValue(SelectedValueProperty); }
      set { SetValue(SelectedValueProperty, value); }
    }

    public object SelectedItem
    {
      get { return GetValue(SelectedItemProperty); }
      set { SetValue(SelectedItemProperty, value); }
    }

    /// <summary>
    /// Defaults to an empty string rather than null; the same holds for SelectedValuePath.
    /// </summary>
    public static readonly DependencyProperty DisplayMemberPathProperty = DependencyProperty.RegisterAttached("DisplayMemberPath", typeof(string), AutoSizeComboBoxType, new FrameworkPropertyMetadata(string.Empty));
    public string DisplayMemberPath
    {
      get { return (string)GetValue(DisplayMemberPathProperty); }
      set { SetValue(DisplayMemberPathProperty, value); }
    }

    public static readonly DependencyProperty SelectedValuePathProperty = DependencyProperty.RegisterAttached("SelectedValuePath", typeof(string), AutoSizeComboBoxType, new FrameworkPropertyMetadata(string.Empty));
    public string SelectedValuePath
    {
      get { return (string)GetValue(SelectedValuePathProperty); }
      set { SetValue(SelectedValuePathProperty, value); }
    }

    /// <summary>
    /// Declared after its wrapper at the SelectedValue property, which is harmless because the
    /// wrapper only reads the field at run time.
    /// </summary>
    public static readonly DependencyProperty SelectedValueProperty = DependencyProperty.Register("SelectedValue", typeof(object), AutoSizeComboBoxType, new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    public AutoSizeComboBox()
    {
      // Loads the XAML part of the partial class.
      InitializeComponent();
    }
  }
}
