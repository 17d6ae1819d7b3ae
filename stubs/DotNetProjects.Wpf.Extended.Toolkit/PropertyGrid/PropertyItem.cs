// Stand-in for Xceed.Wpf.Toolkit.PropertyGrid.PropertyItem, written from the callers in this
// repository (Instance, PropertyDescriptor, Editor): one row of the property grid, its name and
// its editor.
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Xceed.Wpf.Toolkit.PropertyGrid
{
    public class PropertyItem : Control
    {
        static PropertyItem()
        {
            var row = new FrameworkElementFactory(typeof(DockPanel));
            var name = new FrameworkElementFactory(typeof(TextBlock));
            name.SetBinding(TextBlock.TextProperty, new Binding(nameof(DisplayName)));
            var editor = new FrameworkElementFactory(typeof(ContentPresenter));
            editor.SetBinding(ContentPresenter.ContentProperty, new Binding(nameof(Editor)) { RelativeSource = RelativeSource.TemplatedParent });
            row.AppendChild(name);
            row.AppendChild(editor);
            TemplateProperty.OverrideMetadata(typeof(PropertyItem),
                new FrameworkPropertyMetadata(new ControlTemplate(typeof(PropertyItem)) { VisualTree = row }));
        }

        public PropertyItem(object instance, PropertyDescriptor propertyDescriptor)
        {
            Instance = instance;
            PropertyDescriptor = propertyDescriptor;
            DataContext = this;
        }

        public object Instance { get; }

        public PropertyDescriptor PropertyDescriptor { get; }

        public string DisplayName => PropertyDescriptor.DisplayName;

        public string Category => PropertyDescriptor.Category;

        /// <summary>The editor a definition of the grid gives the property, or null.</summary>
        public FrameworkElement Editor { get; set; }

        public object Value
        {
            get => PropertyDescriptor.GetValue(Instance);
            set => PropertyDescriptor.SetValue(Instance, value);
        }
    }
}
