// Stand-in for Caliburn.Micro 3.x (not served by any registry), written from the callers in this
// repository: the View.Model attached property (cal:View.Model), with which the settings views'
// property grid editors show an option view model: the content control shows the model's located,
// bound view. In the library View sits in Caliburn.Micro.Platform.dll, which the project's model
// code (using HPS and Caliburn.Micro, where View is HPS.View) does not reference; this one
// assembly holds both, so View gets a namespace of its own, mapped to the same XAML namespace.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://www.caliburnproject.org", "Caliburn.Micro.Platform")]

namespace Caliburn.Micro.Platform
{
    public static class View
    {
        public static readonly DependencyProperty ModelProperty =
            DependencyProperty.RegisterAttached("Model", typeof(object), typeof(View),
                new PropertyMetadata(null, (d, e) => ((ContentControl)d).Content = ModelToViewConverter.Instance.Convert(e.NewValue, null, null, null)));

        public static object GetModel(DependencyObject d) => d.GetValue(ModelProperty);

        public static void SetModel(DependencyObject d, object value) => d.SetValue(ModelProperty, value);
    }
}
