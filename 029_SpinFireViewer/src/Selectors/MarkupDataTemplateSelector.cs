/*
 * Picks the template for markup tree rows. Groups get the group template, coordinate-system and
 * global-coordinates markups get their own templates, and everything else falls back to
 * MarkupDataTemplate.
 */
using System.Windows;
using System.Windows.Controls;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Viewer.ViewModels.Markups;

namespace SpinFire.Viewer.Selectors
{
    public class MarkupDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate MarkupGroupDataTemplate { get; set; }
        public DataTemplate MarkupDataTemplate { get; set; }
        public DataTemplate CoordinateSystemDataTemplate { get; set; }
        public DataTemplate GlobalCoordinatesDataTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is MarkupGroupItemViewModel)
            {
                return MarkupGroupDataTemplate;
            }
            else if (item is MarkupItemViewModel model)
            {
                // Any other MarkupType leaves the switch and falls through to the shared fallback
                // below.
                switch(model.MarkupType)
                {
                    case MarkupModel.MarkupType.CoordinateSystem:
                        return CoordinateSystemDataTemplate;
                    case MarkupModel.MarkupType.GlobalCoordinates:
                        return GlobalCoordinatesDataTemplate;
                }
            }
            // Unlike the other selectors, this fallback is also returned for null and for items of
            // any unrelated class, so a caller gets MarkupDataTemplate rather than null when no
            // earlier case matches.
            return MarkupDataTemplate;
        }
    }
}
