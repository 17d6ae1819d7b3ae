/*
 * Gives containers whose item is an AssemblyBranchItemViewModel the branch style, and all other
 * items, of any type, the assembly item style.
 */
using SpinFire.Viewer.ViewModels.Assembly;
using System.Windows;
using System.Windows.Controls;

namespace SpinFire.Viewer.Selectors;

public class Browser3DAssemblyItemContainerStyleSelector : StyleSelector
{
    public Style AssemblyBranchItemStyle { get; set; }

    public Style AssemblyItemStyle { get; set; }

    public override Style SelectStyle(object item, DependencyObject container)
    {
        // Types derived from the branch view model also pass this check.
        if (item is AssemblyBranchItemViewModel)
        {
            return AssemblyBranchItemStyle;
        }
        return AssemblyItemStyle;
    }
}
