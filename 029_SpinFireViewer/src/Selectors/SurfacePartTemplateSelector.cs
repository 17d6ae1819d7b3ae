/*
 * Chooses the data template for an assembly tree item from its AssemblyItemType, with one template
 * property per handled type, so solids, surfaces and parts each render with their own template set
 * in XAML.
 */
using System.Windows;
using System.Windows.Controls;

using SpinFire.Graphics.Models.Assembly;

namespace SpinFire.Viewer.Selectors
{
    public class SurfacePartTemplateSelector : DataTemplateSelector
    {
        public DataTemplate BRepSurfaceTemplate { get; set; }

        public DataTemplate TessellatedSurfaceTemplate { get; set; }

        public DataTemplate PartTemplate { get; set; }

        public DataTemplate BRepSolidTemplate { get; set; }

        public DataTemplate PolyBRepSolidTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Each test compares the type against a single value, so at most one branch matches
            // and their order does not change the result.
            if (item is AssemblyItemModel assemblyItemModel)
            {
                if (assemblyItemModel.Type == AssemblyItemModel.AssemblyItemType.PolyBRepSolid)
                {
                    return PolyBRepSolidTemplate;
                }

                if (assemblyItemModel.Type == AssemblyItemModel.AssemblyItemType.BRepSolid)
                {
                    return BRepSolidTemplate;
                }

                // Items of type Geometry are shown with the B-rep surface template.
                if (assemblyItemModel.Type == AssemblyItemModel.AssemblyItemType.Geometry)
                {
                    return BRepSurfaceTemplate;
                }

                if (assemblyItemModel.Type == AssemblyItemModel.AssemblyItemType.TessellatedSurface)
                {
                    return TessellatedSurfaceTemplate;
                }

                if (assemblyItemModel.Type == AssemblyItemModel.AssemblyItemType.Part)
                {
                    return PartTemplate;
                }
            }

            // Items that are not AssemblyItemModel, and assembly item types not tested above, get
            // null.
            return null;
        }
    }
}
