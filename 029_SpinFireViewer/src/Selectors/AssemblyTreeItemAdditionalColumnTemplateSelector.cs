/*
 * Picks one of two templates for an assembly tree row from the view model's UseAdditionalColumn
 * flag. For items that aren't assembly item view models it returns null, so no template is chosen.
 */
using SpinFire.Viewer.ViewModels.Assembly;
using System.Windows;
using System.Windows.Controls;

namespace SpinFire.Viewer.Selectors;

public class AssemblyTreeItemAdditionalColumnTemplateSelector : DataTemplateSelector
{
    public DataTemplate AdditionalColumnDataTemplate { get; set; }

    public DataTemplate DefaultDataTemplate { get; set; }

    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        if (item is AssemblyItemViewModel assemblyItemViewModel)
        {
            if (!assemblyItemViewModel.UseAdditionalColumn)
            {
                return DefaultDataTemplate;
            }

            return AdditionalColumnDataTemplate;
        }

        return null;
    }
}
