/*
 * Picks a container Style for each node of the 3D views browser tree, using the same class tests
 * and group mapping as Browser3DViewsDataTemplateSelector, so a node's template and style come
 * from parallel rules. For views the styles are split more finely than the templates: DefaultCAD
 * and ModelSurface each get a style of their own. A style property that was never assigned returns
 * null, which leaves the container with no selected style.
 */
using System.Windows;
using System.Windows.Controls;
using SpinFire.Graphics.Models.Views;
using SpinFire.Viewer.ViewModels;
using SpinFire.Viewer.ViewModels.UserViews;

namespace SpinFire.Viewer.Selectors
{
    public class Browser3DViewsStyleSelector : StyleSelector
    {
        public Style StandardViewGroupStyle { get; set; }
        public Style UserViewGroupStyle { get; set; }
        public Style CADViewGroupStyle { get; set; }
        public Style ModelGroupStyle { get; set; }
        public Style PartGroupStyle { get; set; }

        public Style StandardViewStyle { get; set; }
        public Style UserViewStyle { get; set; }
        public Style CADViewStyle { get; set; }
        public Style DefaultCADViewStyle { get; set; }
        public Style CameraStyle { get; set; }
        public Style GeometryStyle { get; set; }
        public Style SectionStyle { get; set; }
        public Style MarkupsStyle { get; set; }
        public Style MarkupStyle { get; set; }
        /// <summary>
        /// Used for ModelSurface views, which share the standard view's data template but not its
        /// style.
        /// </summary>
        public Style CrossSectionStyle { get; set; }

        public override Style SelectStyle(object item, DependencyObject container)
        {
            if (item is ViewGroupViewModel viewGroup)
            {
                // Group types not listed here end at the final null return.
                switch (viewGroup.ViewGroupModel.Type)
                {
                    case ExchangeViewGroupModel.GroupType.StandardViews:
                        return StandardViewGroupStyle;
                    case ExchangeViewGroupModel.GroupType.UserViews:
                        return UserViewGroupStyle;
                    case ExchangeViewGroupModel.GroupType.CADViews:
                        return CADViewGroupStyle;
                    case ExchangeViewGroupModel.GroupType.Model:
                        return ModelGroupStyle;
                    case ExchangeViewGroupModel.GroupType.Part:
                        return PartGroupStyle;
                }
            }
            else if (item is ViewItemViewModel viewItem)
            {
                switch(viewItem.Type)
                {
                    // For example, a ModelSurface view gets StandardViewDataTemplate from the
                    // template selector but CrossSectionStyle here. A DefaultCAD view gets
                    // CADViewDataTemplate there but DefaultCADViewStyle here. Only User and
                    // ModelPartSurface still share a single entry.
                    case ViewItemModel.ViewType.Standard:
                        return StandardViewStyle;
                    case ViewItemModel.ViewType.User:
                    case ViewItemModel.ViewType.ModelPartSurface:
                        return UserViewStyle;
                    case ViewItemModel.ViewType.CAD:
                        return CADViewStyle;
                    case ViewItemModel.ViewType.DefaultCAD:
                        return DefaultCADViewStyle;
                    case ViewItemModel.ViewType.ModelSurface:
                        return CrossSectionStyle;
                }
            }
            else if (item is CameraSubItemViewModel)
            {
                return CameraStyle;
            }
            else if (item is GeometrySubItemViewModel)
            {
                return GeometryStyle;
            }
            else if (item is SectionSubItemViewModel)
            {
                return SectionStyle;
            }
            else if (item is UserViewMarkupsViewModel)
            {
                return MarkupsStyle;
            }
            else if (item is UserViewMarkupViewModel)
            {
                return MarkupStyle;
            }
            // Null items, unknown classes and view or group types not listed above all end here.
            return null;
        }
    }
}
