// Stand-in for Caliburn.Micro 3.x (not served by any registry), written from the callers in this
// repository: finds the view of a view model by the naming convention the project follows
// (X.ViewModels.FooViewModel -> X.Views.FooView) and binds the two together.
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace Caliburn.Micro
{
    public static class ViewLocator
    {
        /// <summary>The view type name for a view model type name.</summary>
        internal static string TransformName(string modelTypeName)
        {
            int lastDot = modelTypeName.LastIndexOf('.');
            string nameSpace = lastDot < 0 ? string.Empty : modelTypeName.Substring(0, lastDot);
            string name = modelTypeName.Substring(lastDot + 1);

            nameSpace = string.Join(".", nameSpace.Split('.').Select(part => part == "ViewModels" ? "Views" : part == "ViewModel" ? "View" : part));
            name = name.EndsWith("ViewModel", StringComparison.Ordinal) ? name.Substring(0, name.Length - "Model".Length) : name + "View";

            return nameSpace.Length == 0 ? name : nameSpace + "." + name;
        }

        /// <summary>The view type of a view model type, looked up in AssemblySource and the model's own assembly.</summary>
        internal static Type LocateTypeForModelType(Type modelType)
        {
            string modelName = modelType.FullName;
            int tick = modelName.IndexOf('`');
            if (tick >= 0)
            {
                modelName = modelName.Substring(0, tick);
            }

            string viewName = TransformName(modelName.Replace('+', '.'));

            return AssemblySource.Instance.Concat(new[] { modelType.Assembly }).Distinct()
                .Select(assembly => assembly.GetType(viewName, false))
                .FirstOrDefault(type => type != null && typeof(UIElement).IsAssignableFrom(type));
        }

        /// <summary>A new view for the model type, or a text saying none was found.</summary>
        public static UIElement LocateForModelType(Type modelType, DependencyObject displayLocation, object context)
        {
            Type viewType = LocateTypeForModelType(modelType);
            if (viewType == null)
            {
                return new TextBlock { Text = "Cannot find view for " + modelType + "." };
            }

            var view = (UIElement)Activator.CreateInstance(viewType);
            viewType.GetMethod("InitializeComponent", BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null)?.Invoke(view, null);
            return view;
        }

        /// <summary>
        /// The model's cached view (taken out of the content control that showed it) unless it is
        /// a window, else a new one.
        /// </summary>
        public static UIElement LocateForModel(object model, DependencyObject displayLocation, object context)
        {
            if (model is IViewAware viewAware && viewAware.GetView(context) is FrameworkElement cached && !(cached is Window))
            {
                if (cached.Parent is ContentControl previousHost && previousHost.Content == cached)
                {
                    previousHost.Content = null;
                }

                if (cached.Parent == null)
                {
                    return cached;
                }
            }

            return LocateForModelType(model.GetType(), displayLocation, context);
        }
    }

}
