// Stand-in for Caliburn.Micro 3.x (not served by any registry), written from the callers in this
// repository: binds a view to its view model. The project's views name their elements after view
// model members and rely on the name conventions: an element named after a method calls it on the
// element's usual event (guarded by a Can<Name> property), an element named after a property shows
// it in its usual dependency property, and view models shown in content and items controls get
// their own located views.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;

namespace Caliburn.Micro
{
    public static class ViewModelBinder
    {
        private static readonly DependencyProperty ConventionsAppliedProperty =
            DependencyProperty.RegisterAttached("ConventionsApplied", typeof(bool), typeof(ViewModelBinder), new PropertyMetadata(false));

        /// <summary>
        /// Makes the model the view's data context, applies the conventions once per view and
        /// attaches the view to the model. For a window the window manager made around a view,
        /// that view is the one bound and attached.
        /// </summary>
        public static void Bind(object viewModel, DependencyObject view, object context)
        {
            if (view is Window window && WindowManager.IsGenerated(window) && window.Content is DependencyObject content)
            {
                window.DataContext = viewModel;
                view = content;
            }

            if (view is FrameworkElement element)
            {
                element.DataContext = viewModel;

                if (viewModel != null && !(bool)element.GetValue(ConventionsAppliedProperty))
                {
                    List<FrameworkElement> namedElements = GetNamedElements(element);
                    BindActions(element, namedElements, viewModel.GetType());
                    BindProperties(namedElements, viewModel.GetType());
                    element.SetValue(ConventionsAppliedProperty, true);
                }
            }

            (viewModel as IViewAware)?.AttachView(view, context);
        }

        /// <summary>
        /// The named elements of the view (and of its elements' context menus), not looking into
        /// nested user controls (views of their own).
        /// </summary>
        private static List<FrameworkElement> GetNamedElements(FrameworkElement root)
        {
            var found = new List<FrameworkElement>();
            var pending = new Stack<DependencyObject>();
            pending.Push(root);
            while (pending.Count > 0)
            {
                DependencyObject current = pending.Pop();
                if (current is FrameworkElement element && current != root)
                {
                    if (!string.IsNullOrEmpty(element.Name))
                    {
                        found.Add(element);
                    }

                    if (element is UserControl)
                    {
                        continue;
                    }
                }

                foreach (object child in LogicalTreeHelper.GetChildren(current))
                {
                    if (child is DependencyObject dependencyObject)
                    {
                        pending.Push(dependencyObject);
                    }
                }

                // An element's context menu (such as a drop-down button's menu) belongs to the view too.
                if (current is FrameworkElement { ContextMenu: { } contextMenu })
                {
                    pending.Push(contextMenu);
                }
            }

            return found;
        }

        /// <summary>An element named after a public method calls it on its usual event.</summary>
        private static void BindActions(FrameworkElement view, List<FrameworkElement> namedElements, Type viewModelType)
        {
            foreach (FrameworkElement element in namedElements.ToList())
            {
                MethodInfo method = viewModelType.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
                    .FirstOrDefault(m => m.Name == element.Name && !m.IsSpecialName);
                if (method == null)
                {
                    continue;
                }

                namedElements.Remove(element);
                AttachAction(view, element, method, namedElements);

                PropertyInfo guard = viewModelType.GetProperty("Can" + method.Name);
                if (guard != null && guard.PropertyType == typeof(bool) && BindingOperations.GetBindingBase(element, UIElement.IsEnabledProperty) == null)
                {
                    element.SetBinding(UIElement.IsEnabledProperty, new Binding(guard.Name) { Mode = BindingMode.OneWay });
                }
            }
        }

        private static void AttachAction(FrameworkElement view, FrameworkElement element, MethodInfo method, List<FrameworkElement> namedElements)
        {
            RoutedEventHandler handler = (sender, e) =>
            {
                object target = method.IsStatic ? null : view.DataContext;
                if (!method.IsStatic && (target == null || !method.DeclaringType.IsInstanceOfType(target)))
                {
                    return;
                }

                var context = new ActionExecutionContext { Source = element };
                object[] arguments = method.GetParameters().Select(p => ParameterValue(p, context, e, view, namedElements)).ToArray();
                object result = method.Invoke(target, arguments);
                if (result is Task task)
                {
                    // As with coroutines, a failed task is logged rather than rethrown.
                    task.ContinueWith(t => System.Diagnostics.Trace.TraceError("{0} failed: {1}", method.Name, t.Exception.InnerException), TaskContinuationOptions.OnlyOnFaulted);
                }
            };

            switch (element)
            {
                case ButtonBase button:
                    button.Click += handler;
                    break;
                case MenuItem menuItem:
                    menuItem.Click += handler;
                    break;
                case TextBox textBox:
                    textBox.TextChanged += (s, e) => handler(s, e);
                    break;
                case Selector selector:
                    selector.SelectionChanged += (s, e) => handler(s, e);
                    break;
                default:
                    element.Loaded += handler;
                    break;
            }
        }

        /// <summary>
        /// A parameter receives the execution context or the event arguments by type, the data
        /// context, source or view by name, else the value of the element named like it.
        /// </summary>
        private static object ParameterValue(ParameterInfo parameter, ActionExecutionContext context, RoutedEventArgs e, FrameworkElement view, List<FrameworkElement> namedElements)
        {
            Type type = parameter.ParameterType;
            if (type == typeof(ActionExecutionContext))
            {
                return context;
            }

            if (typeof(EventArgs).IsAssignableFrom(type) && type.IsInstanceOfType(e))
            {
                return e;
            }

            switch (parameter.Name.ToLowerInvariant())
            {
                case "datacontext":
                    return context.Source.DataContext;
                case "source":
                    return context.Source;
                case "view":
                    return view;
            }

            FrameworkElement named = namedElements.FirstOrDefault(x => string.Equals(x.Name, parameter.Name, StringComparison.OrdinalIgnoreCase));
            DependencyProperty property = named == null ? null : ConventionProperty(named);
            if (property != null)
            {
                object value = named.GetValue(property);
                if (value == null || type.IsInstanceOfType(value))
                {
                    return value;
                }

                if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
                {
                    return Convert.ChangeType(value, type, CultureInfo.CurrentCulture);
                }
            }

            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }

        /// <summary>The dependency property an element shows a same-named view model property in.</summary>
        internal static DependencyProperty ConventionProperty(FrameworkElement element)
        {
            switch (element)
            {
                case TextBox _:
                    return TextBox.TextProperty;
                case TextBlock _:
                    return TextBlock.TextProperty;
                case ToggleButton _:
                    return ToggleButton.IsCheckedProperty;
                case UserControl _:
                    return null;
                case ItemsControl _:
                    return ItemsControl.ItemsSourceProperty;
                case RangeBase _:
                    return RangeBase.ValueProperty;
                case Image _:
                    return Image.SourceProperty;
                case ContentControl _:
                    return ContentControl.ContentProperty;
                default:
                    return null;
            }
        }

        /// <summary>An element named after a property (A_B for A.B) shows it, unless already bound.</summary>
        private static void BindProperties(List<FrameworkElement> namedElements, Type viewModelType)
        {
            foreach (FrameworkElement element in namedElements)
            {
                string path = element.Name.Replace('_', '.');
                PropertyInfo property = GetPropertyInfo(viewModelType, path);
                DependencyProperty target = ConventionProperty(element);
                if (property == null || target == null || BindingOperations.GetBindingBase(element, target) != null || element.ReadLocalValue(target) != DependencyProperty.UnsetValue)
                {
                    continue;
                }

                var binding = new Binding(path);
                bool writable = property.CanWrite && property.GetSetMethod() != null;
                if (target == TextBox.TextProperty || target == ToggleButton.IsCheckedProperty || target == RangeBase.ValueProperty)
                {
                    binding.Mode = writable ? BindingMode.TwoWay : BindingMode.OneWay;
                    binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                }
                else if (target == ContentControl.ContentProperty)
                {
                    binding.Mode = BindingMode.OneWay;
                    binding.Converter = ModelToViewConverter.Instance;
                }
                else
                {
                    binding.Mode = BindingMode.OneWay;
                }

                // As in the library, a view model that reports its errors is asked for this property's.
                binding.ValidatesOnDataErrors = typeof(IDataErrorInfo).IsAssignableFrom(property.ReflectedType);
                element.SetBinding(target, binding);

                if (element is ItemsControl itemsControl)
                {
                    ConfigureItemsControl(itemsControl, path, viewModelType, property);
                }
            }
        }

        private static PropertyInfo GetPropertyInfo(Type type, string path)
        {
            PropertyInfo property = null;
            foreach (string part in path.Split('.'))
            {
                property = type?.GetProperty(part, BindingFlags.Public | BindingFlags.Instance);
                if (property == null)
                {
                    return null;
                }

                type = property.PropertyType;
            }

            return property;
        }

        /// <summary>
        /// A selector selects the Active/Selected/Current item of that name; items that are view
        /// models show their own views (a tab control heads its tabs with DisplayName).
        /// </summary>
        private static void ConfigureItemsControl(ItemsControl itemsControl, string path, Type viewModelType, PropertyInfo property)
        {
            if (itemsControl is Selector selector && BindingOperations.GetBindingBase(selector, Selector.SelectedItemProperty) == null)
            {
                string baseName = path.Contains('.') ? path.Substring(0, path.LastIndexOf('.') + 1) : string.Empty;
                string name = path.Substring(baseName.Length);
                string singular = name.EndsWith("ies", StringComparison.Ordinal) ? name.Substring(0, name.Length - 3) + "y" : name.EndsWith("s", StringComparison.Ordinal) ? name.Substring(0, name.Length - 1) : name;
                string selectedPath = new[] { "Active" + singular, "Selected" + singular, "Current" + singular }
                    .Select(candidate => baseName + candidate)
                    .FirstOrDefault(candidate => GetPropertyInfo(viewModelType, candidate) != null);
                if (selectedPath != null)
                {
                    PropertyInfo selected = GetPropertyInfo(viewModelType, selectedPath);
                    selector.SetBinding(Selector.SelectedItemProperty, new Binding(selectedPath) { Mode = selected.CanWrite ? BindingMode.TwoWay : BindingMode.OneWay });
                }
            }

            if (!string.IsNullOrEmpty(itemsControl.DisplayMemberPath) || itemsControl.ItemTemplate != null || itemsControl.ItemTemplateSelector != null || ItemsAreText(property.PropertyType))
            {
                return;
            }

            if (itemsControl is TabControl tabControl)
            {
                var header = new FrameworkElementFactory(typeof(TextBlock));
                header.SetBinding(TextBlock.TextProperty, new Binding(nameof(IHaveDisplayName.DisplayName)) { Mode = BindingMode.TwoWay });
                tabControl.ItemTemplate = new DataTemplate { VisualTree = header };
                if (tabControl.ContentTemplate == null && tabControl.ContentTemplateSelector == null)
                {
                    tabControl.ContentTemplate = ModelToViewConverter.Template;
                }

                return;
            }

            itemsControl.ItemTemplate = ModelToViewConverter.Template;
        }

        private static bool ItemsAreText(Type collectionType)
        {
            Type itemType = collectionType.IsArray ? collectionType.GetElementType() :
                collectionType.GetInterfaces().Concat(new[] { collectionType })
                    .Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>))
                    .Select(i => i.GetGenericArguments()[0])
                    .FirstOrDefault();
            return itemType != null && (itemType == typeof(string) || itemType.IsPrimitive || itemType.IsEnum || itemType == typeof(decimal));
        }
    }

    /// <summary>Turns a view model into its located, bound view; other values pass through.</summary>
    internal sealed class ModelToViewConverter : IValueConverter
    {
        public static readonly ModelToViewConverter Instance = new ModelToViewConverter();

        /// <summary>A template that shows the item's view.</summary>
        public static readonly DataTemplate Template = CreateTemplate();

        private static DataTemplate CreateTemplate()
        {
            var content = new FrameworkElementFactory(typeof(ContentControl));
            content.SetBinding(ContentControl.ContentProperty, new Binding { Converter = Instance });
            content.SetValue(Control.HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch);
            content.SetValue(Control.VerticalContentAlignmentProperty, VerticalAlignment.Stretch);
            content.SetValue(Control.IsTabStopProperty, false);
            return new DataTemplate { VisualTree = content };
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value is UIElement || value is string || value.GetType().IsValueType || value is IEnumerable || value is ImageSource)
            {
                return value;
            }

            UIElement view = ViewLocator.LocateForModel(value, null, null);
            ViewModelBinder.Bind(value, view, null);
            return view;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
