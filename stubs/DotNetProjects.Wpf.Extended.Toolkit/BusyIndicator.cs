// Stand-in for Xceed.Wpf.Toolkit.BusyIndicator, written from the callers in this repository
// (IsBusy/IsBusyProperty, and a template holding a ContentPresenter named "busycontent" that is
// shown over the content while busy).
using System.Windows;
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit
{
    public class BusyIndicator : ContentControl
    {
        public static readonly DependencyProperty IsBusyProperty =
            DependencyProperty.Register(nameof(IsBusy), typeof(bool), typeof(BusyIndicator), new PropertyMetadata(false));

        public static readonly DependencyProperty BusyContentProperty =
            DependencyProperty.Register(nameof(BusyContent), typeof(object), typeof(BusyIndicator), new PropertyMetadata(null));

        static BusyIndicator()
        {
            var grid = new FrameworkElementFactory(typeof(Grid));
            var content = new FrameworkElementFactory(typeof(ContentPresenter));
            grid.AppendChild(content);
            var busy = new FrameworkElementFactory(typeof(ContentPresenter), "busycontent");
            busy.SetBinding(ContentPresenter.ContentProperty, new System.Windows.Data.Binding(nameof(BusyContent))
                { RelativeSource = System.Windows.Data.RelativeSource.TemplatedParent });
            busy.SetBinding(UIElement.VisibilityProperty, new System.Windows.Data.Binding(nameof(IsBusy))
                { RelativeSource = System.Windows.Data.RelativeSource.TemplatedParent, Converter = new BooleanToVisibilityConverter() });
            grid.AppendChild(busy);
            DefaultStyleKeyProperty.OverrideMetadata(typeof(BusyIndicator), new FrameworkPropertyMetadata(typeof(BusyIndicator)));
            TemplateProperty.OverrideMetadata(typeof(BusyIndicator),
                new FrameworkPropertyMetadata(new ControlTemplate(typeof(BusyIndicator)) { VisualTree = grid }));
        }

        public bool IsBusy
        {
            get => (bool)GetValue(IsBusyProperty);
            set => SetValue(IsBusyProperty, value);
        }

        public object BusyContent
        {
            get => GetValue(BusyContentProperty);
            set => SetValue(BusyContentProperty, value);
        }
    }
}
