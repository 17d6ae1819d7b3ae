/*
 * Maps each node of the 3D views browser tree to a DataTemplate. View groups are matched by their
 * group type, views by their view type, and camera, geometry, section and markup sub-items by
 * their view-model class. The class tests run in order and the first match decides, so an item
 * that passes an earlier test never reaches a later one. Browser3DViewsStyleSelector tests the
 * same classes to pick a Style, but it maps view types differently.
 */
using System.Windows;
using System.Windows.Controls;
using SpinFire.Graphics.Models.Views;
using SpinFire.Viewer.ViewModels;
using SpinFire.Viewer.ViewModels.UserViews;

namespace SpinFire.Viewer.Selectors
{
    public class Browser3DViewsDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate StandardViewGroupDataTemplate { get; set; }
        public DataTemplate UserViewGroupDataTemplate { get; set; }
        public DataTemplate CADViewGroupDataTemplate { get; set; }
        public DataTemplate ModelGroupDataTemplate { get; set; }
        public DataTemplate PartGroupDataTemplate { get; set; }

        public DataTemplate StandardViewDataTemplate { get; set; }
        public DataTemplate UserViewDataTemplate { get; set; }
        public DataTemplate CADViewDataTemplate { get; set; }
        public DataTemplate CameraDataTemplate { get; set; }
        public DataTemplate GeometryDataTemplate { get; set; }
        public DataTemplate SectionDataTemplate { get; set; }
        public DataTemplate MarkupsDataTemplate { get; set; }
        public DataTemplate MarkupDataTemplate { get; set; }
       
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // ViewGroupModel is read without a null check, so every ViewGroupViewModel passed here
            // must carry one.
            if (item is ViewGroupViewModel viewGroup)
            {
                // A group type not listed here leaves the switch and ends at the null return. The
                // else-if chain does not go on to the sub-item tests.
                switch(viewGroup.ViewGroupModel.Type)
                {
                    case ExchangeViewGroupModel.GroupType.StandardViews:
                        return StandardViewGroupDataTemplate;
                    case ExchangeViewGroupModel.GroupType.UserViews:
                        return UserViewGroupDataTemplate;
                    case ExchangeViewGroupModel.GroupType.CADViews:
                        return CADViewGroupDataTemplate;
                    case ExchangeViewGroupModel.GroupType.Model:
                        return ModelGroupDataTemplate;
                    case ExchangeViewGroupModel.GroupType.Part:
                        return PartGroupDataTemplate;
                }
            }
            else if (item is ViewItemViewModel viewItem)
            {
                switch(viewItem.Type)
                {
                    // The view types are paired onto three templates: Standard and ModelSurface
                    // share the standard template, User and ModelPartSurface share the user one,
                    // and CAD and DefaultCAD share the CAD one.
                    case Graphics.Models.Views.ViewItemModel.ViewType.Standard:
                    case Graphics.Models.Views.ViewItemModel.ViewType.ModelSurface:
                        return StandardViewDataTemplate;
                    case Graphics.Models.Views.ViewItemModel.ViewType.User:
                    case Graphics.Models.Views.ViewItemModel.ViewType.ModelPartSurface:
                        return UserViewDataTemplate;
                    case Graphics.Models.Views.ViewItemModel.ViewType.CAD:
                    case Graphics.Models.Views.ViewItemModel.ViewType.DefaultCAD:
                        return CADViewDataTemplate;
                }
            }
            else if (item is CameraSubItemViewModel)
            {
                return CameraDataTemplate;
            }
            else if (item is GeometrySubItemViewModel)
            {
                return GeometryDataTemplate;
            }
            else if (item is SectionSubItemViewModel)
            {
                return SectionDataTemplate;
            }
            else if (item is UserViewMarkupsViewModel)
            {
                return MarkupsDataTemplate;
            }
            else if (item is UserViewMarkupViewModel)
            {
                return MarkupDataTemplate;
            }

            // Null is the result for null items, unknown classes and unlisted enum values. With
            // null, WPF applies no selected template.
            return null;
        }
    }
}
