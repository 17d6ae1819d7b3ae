/*
 * Chooses the tree-row template for an assembly item from its Type, so solids, leaf parts and
 * sub-assemblies can be shown differently. Items that are not AssemblyItemModel get null. A
 * template property that was never assigned also yields null.
 */
using SpinFire.Graphics.Models.Assembly;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SpinFire.Viewer.Selectors
{
    public class AssemblyPartTemplateSelector : DataTemplateSelector
    {
        public DataTemplate PartTemplate { get; set; }
        public DataTemplate AssemblyTemplate { get; set; }
        public DataTemplate BRepSolidTemplate { get; set; }
        public DataTemplate PolyBRepSolidTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is AssemblyItemModel model)
            {
                if (model.Type == AssemblyItemModel.AssemblyItemType.PolyBRepSolid)
                {
                    return PolyBRepSolidTemplate;
                }
                else if (model.Type == AssemblyItemModel.AssemblyItemType.Solid)
                {
                    return BRepSolidTemplate;
                }
                else if(model.Type == AssemblyItemModel.AssemblyItemType.Branch)
                {
                    if(model.AssemblyBranchItemModel != null)
                    {
                        // A branch counts as a part when none of its children is itself a branch.
                        // An empty Children list also passes, because All on an empty sequence is
                        // true, so a childless branch gets PartTemplate.
                        if(model.AssemblyBranchItemModel.Children.All(a=>a.Type != AssemblyItemModel.AssemblyItemType.Branch))
                        {
                            return PartTemplate;
                        }
                    }
                }

                // Reached by a branch whose AssemblyBranchItemModel is null or that holds a child
                // branch, and by any Type value not tested above.
                return AssemblyTemplate;
            }
            // Null items and items of any other class get no template.
            return null;
        }
    }
}
