// Stand-in for Xceed.Wpf.Toolkit.PropertyGrid.PropertyItem, written from the callers in this
// repository (Instance, PropertyDescriptor): one row of the property grid.
using System.ComponentModel;
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit.PropertyGrid
{
    public class PropertyItem : Control
    {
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

        public object Value
        {
            get => PropertyDescriptor.GetValue(Instance);
            set => PropertyDescriptor.SetValue(Instance, value);
        }
    }
}
