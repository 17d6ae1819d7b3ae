using System.Windows;
using System.Windows.Controls;

namespace SpinFire.Controls.TemplateItem;

/// <summary>
/// Has no members of its own; its whole appearance is the theme style keyed by this type.
/// </summary>
public class SizeChrome : Control {
    static SizeChrome() {
        // This OverrideMetadata call tells the system that this element wants to provide a style that is different than its base class.
        // ReSharper disable once HeapView.BoxingAllocation
        DefaultStyleKeyProperty.OverrideMetadata(typeof(SizeChrome), 
            new FrameworkPropertyMetadata(typeof(SizeChrome)));
    }
}
