/*
 * Lets XAML set only the left part of a FrameworkElement's Margin through an attached value. On
 * each change the callback copies the element's current Margin, replaces its Left with the new
 * value, and writes it back with SetCurrentValue, which keeps any binding or style that supplies
 * Margin in place.
 */
using System.Windows;

namespace SpinFire.Controls.AttachedProperties
{
  /// <summary>
  ///   Margin attached properties
  /// </summary>
  public static class MarginAttachedProperties
  {
    #region Attached Properties

    #region LeftMargin

    /// <summary>
    ///   Left margin
    /// </summary>
    public static readonly DependencyProperty LeftMarginProperty =
        DependencyProperty.RegisterAttached("LeftMargin",
                                            typeof(object),
                                            typeof(MarginAttachedProperties),
                                            new UIPropertyMetadata(OnMarginChanged));

    private static void OnMarginChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      // Targets that are not FrameworkElement have no Margin, so the change is ignored for them.
      if (!(d is FrameworkElement frameworkElement))
      {
        return;
      }

      // Thickness is a struct, so this is a copy; the edit takes effect only through the
      // write-back below.
      var margin = frameworkElement.Margin;
      margin.Left = System.Convert.ToDouble(e.NewValue);
      frameworkElement.SetCurrentValue(FrameworkElement.MarginProperty, margin);
    }

    /// <summary>
    ///   Gets left margin
    /// </summary>
    public static object GetLeftMargin(FrameworkElement element)
    {
      return element.GetValue(LeftMarginProperty);
    }

    /// <summary>
    /// Sets left margin
    /// </summary>
    public static void SetLeftMargin(FrameworkElement element, object value)
    {
      element.SetValue(LeftMarginProperty, value);
    }
    #endregion

    #endregion

  }
}
