// Stand-in for Xceed.Wpf.Toolkit.PropertyGrid.Editors, written from the callers in this
// repository: one view imports the namespace; the grid stand-in asks an editor for a property's
// editing element.
using System.Windows;

namespace Xceed.Wpf.Toolkit.PropertyGrid.Editors
{
    public interface ITypeEditor
    {
        FrameworkElement ResolveEditor(PropertyItem propertyItem);
    }
}
