// Stand-in for Xceed.Wpf.Toolkit.PropertyGrid.PropertyGrid, written from the callers in this
// repository (SelectedObject, Properties, Update, EditorDefinitions, PropertyContainerStyle): it
// lists the browsable properties of the selected object as PropertyItems in the container style,
// ordered by CategoryOrder and PropertyOrder attributes, each with the editor a definition names
// it (or its type) for, else the row's default editor of the value.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace Xceed.Wpf.Toolkit.PropertyGrid
{
    public class PropertyGrid : Control
    {
        public static readonly DependencyProperty SelectedObjectProperty =
            DependencyProperty.Register(nameof(SelectedObject), typeof(object), typeof(PropertyGrid),
                new PropertyMetadata(null, (d, e) => ((PropertyGrid)d).Update()));

        public static readonly DependencyProperty PropertyContainerStyleProperty =
            DependencyProperty.Register(nameof(PropertyContainerStyle), typeof(Style), typeof(PropertyGrid),
                new PropertyMetadata(null, (d, e) => ((PropertyGrid)d).Update()));

        static PropertyGrid()
        {
            var list = new FrameworkElementFactory(typeof(ItemsControl), "PART_PropertyItemsControl");
            list.SetBinding(ItemsControl.ItemsSourceProperty, new System.Windows.Data.Binding(nameof(Properties))
                { RelativeSource = System.Windows.Data.RelativeSource.TemplatedParent });
            TemplateProperty.OverrideMetadata(typeof(PropertyGrid),
                new FrameworkPropertyMetadata(new ControlTemplate(typeof(PropertyGrid)) { VisualTree = list }));
        }

        public object SelectedObject
        {
            get => GetValue(SelectedObjectProperty);
            set => SetValue(SelectedObjectProperty, value);
        }

        /// <summary>The style of every row (PropertyItem).</summary>
        public Style PropertyContainerStyle
        {
            get => (Style)GetValue(PropertyContainerStyleProperty);
            set => SetValue(PropertyContainerStyleProperty, value);
        }

        /// <summary>The editors for the properties they name.</summary>
        public Collection<EditorTemplateDefinition> EditorDefinitions { get; } = new Collection<EditorTemplateDefinition>();

        /// <summary>The rows for the selected object.</summary>
        public ObservableCollection<PropertyItem> Properties { get; } = new ObservableCollection<PropertyItem>();

        /// <summary>Rebuilds the rows from the selected object's current properties.</summary>
        public void Update()
        {
            Properties.Clear();
            var instance = SelectedObject;
            if (instance == null)
                return;
            var categoryOrder = TypeDescriptor.GetAttributes(instance).OfType<CategoryOrderAttribute>()
                .GroupBy(a => a.CategoryValue).ToDictionary(g => g.Key ?? string.Empty, g => g.First().Order);
            IEnumerable<PropertyDescriptor> descriptors = TypeDescriptor.GetProperties(instance)
                .Cast<PropertyDescriptor>().Where(p => p.IsBrowsable);
            descriptors = descriptors
                .OrderBy(p => categoryOrder.TryGetValue(p.Category ?? string.Empty, out var order) ? order : int.MaxValue)
                .ThenBy(p => p.Category)
                .ThenBy(p => (p.Attributes[typeof(PropertyOrderAttribute)] as PropertyOrderAttribute)?.Order ?? int.MaxValue)
                .ThenBy(p => p.DisplayName);
            foreach (var descriptor in descriptors)
            {
                var definition = EditorDefinitions.FirstOrDefault(d => d.TargetProperties?.Contains(descriptor.Name) ?? false)
                    ?? EditorDefinitions.FirstOrDefault(d => d.TargetProperties?.OfType<Type>().Any(t => t.IsAssignableFrom(descriptor.PropertyType)) ?? false);
                var item = new PropertyItem(instance, descriptor);
                if (PropertyContainerStyle != null)
                    item.Style = PropertyContainerStyle;
                item.Editor = definition?.EditingTemplate?.LoadContent() as FrameworkElement ?? item.CreateDefaultEditor();
                Properties.Add(item);
            }
        }
    }
}
