/*
 * Chooses the data template for a surface/part selection box: a view model that shows the
 * all-parts option gets the hiding template, and any other gets the common one.
 */
using System.Windows;
using System.Windows.Controls;

using SpinFire.Viewer.ViewModels.Markups;

namespace SpinFire.Viewer.Selectors
{
    public class SelectionBoxDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate CommonSelectionBoxTemplate { get; set; }

        public DataTemplate HidingSelectionBoxTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is SurfacePartSelectionBoxViewModel surfacePartSelectionBoxViewModel)
            {
                if (surfacePartSelectionBoxViewModel.IsAllPartsOptionVisible)
                {
                    return HidingSelectionBoxTemplate;
                }

                return CommonSelectionBoxTemplate;
            }

            // Anything that is not a SurfacePartSelectionBoxViewModel gets no template.
            return null;
        }
    }
}
