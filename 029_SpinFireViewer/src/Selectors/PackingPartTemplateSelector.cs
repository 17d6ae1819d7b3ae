/*
 * Unwraps a packing part to its AssemblyItemModel and reuses the assembly selector's rules and
 * template properties for it.
 */
using SpinFire.Viewer.ViewModels.Packing;
using System.Windows;
using System.Windows.Controls;

namespace SpinFire.Viewer.Selectors
{
    public class PackingPartTemplateSelector: AssemblyPartTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is PackingPartViewModel packingPart)
            {
                // If AssemblyItemModel is null, the base's type test fails and null is returned.
                return base.SelectTemplate(packingPart.AssemblyItemModel, container);
            }
            return null;
        }
    }
}
