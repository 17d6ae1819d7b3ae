// Stand-in for DotNetProjects.Wpf.Extended.Toolkit (namespace Xceed.Wpf.Toolkit), written from the
// callers in this repository: the XAML namespace the views use for PropertyGrid, BusyIndicator
// and AutoSelectTextBox.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]
[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit.PropertyGrid")]
[assembly: XmlnsPrefix("http://schemas.xceed.com/wpf/xaml/toolkit", "xctk")]
