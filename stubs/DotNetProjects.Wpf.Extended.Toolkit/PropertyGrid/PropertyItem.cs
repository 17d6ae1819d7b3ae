// Stand-in for Xceed.Wpf.Toolkit.PropertyGrid.PropertyItem, written from the callers in this
// repository (Instance, PropertyDescriptor, DisplayName, Category, Value, Visibility, the
// PropertyGrid stand-in): one row of the property grid, its name and its editor, which shows the
// property's value and, unless the property is read-only, changes it through its descriptor.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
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

        /// <summary>The editor a definition of the grid gives the property, else the default one.</summary>
        public FrameworkElement Editor { get; set; }

        /// <summary>Text (from a text box) is converted to the property's type by its descriptor's converter.</summary>
        public object Value
        {
            get => PropertyDescriptor.GetValue(Instance);
            set => PropertyDescriptor.SetValue(Instance, value is string text ? PropertyDescriptor.Converter.ConvertFromString(text) : value);
        }

        /// <summary>
        /// As the library's default editors: the value as text for a read-only property, a check
        /// box for a bool, a combo box of an enum's values, a text box when the descriptor's
        /// converter reads text, else the value as text.
        /// </summary>
        internal FrameworkElement CreateDefaultEditor()
        {
            Type type = PropertyDescriptor.PropertyType;
            if (PropertyDescriptor.IsReadOnly)
                return Bind(new TextBlock(), TextBlock.TextProperty, BindingMode.OneWay);
            if (type == typeof(bool))
                return Bind(new CheckBox(), ToggleButton.IsCheckedProperty, BindingMode.TwoWay);
            if (type?.IsEnum == true)
                return Bind(new ComboBox { ItemsSource = Enum.GetValues(type) }, Selector.SelectedItemProperty, BindingMode.TwoWay);
            if (type != null && PropertyDescriptor.Converter.CanConvertFrom(typeof(string)))
                return Bind(new TextBox(), TextBox.TextProperty, BindingMode.TwoWay);
            return Bind(new TextBlock(), TextBlock.TextProperty, BindingMode.OneWay);
        }

        // Shown and read in the current culture, as the converter reads the text.
        private static FrameworkElement Bind(FrameworkElement editor, DependencyProperty property, BindingMode mode)
        {
            editor.SetBinding(property, new Binding(nameof(Value)) { Mode = mode, ConverterCulture = CultureInfo.CurrentCulture, ValidatesOnExceptions = true });
            return editor;
        }
    }
}
