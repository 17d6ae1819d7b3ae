using System.Windows;
using System.Windows.Controls;

namespace SpinFire.Controls.TemplateItem;

/// <summary>
/// Looks come only from the theme style keyed by this type; without one in Generic.xaml the control
/// renders nothing.
/// </summary>
public class ResizeRotateChrome : Control {
    static ResizeRotateChrome() {
        // This OverrideMetadata call tells the system that this element wants to provide a style that is different than its base class.
        // ReSharper disable once HeapView.BoxingAllocation
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ResizeRotateChrome), 
            new FrameworkPropertyMetadata(typeof(ResizeRotateChrome)));
    }
}
