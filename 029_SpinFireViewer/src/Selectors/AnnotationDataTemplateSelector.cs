/*
 * Picks the data template for an annotation list entry from the type of the model behind its view
 * model. PMI items with an image get the image template. Parts and plane groups get their own
 * templates. Everything else, including items that aren't annotation view models, gets the general
 * annotation template.
 */
using SpinFire.Graphics.Models.Annotations;
using SpinFire.Viewer.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace SpinFire.Viewer.Selectors;

public class AnnotationDataTemplateSelector : DataTemplateSelector
{
    public DataTemplate AnnotationDataTemplate { get; set; }

    public DataTemplate PartDataTemplate { get; set; }

    public DataTemplate PlanesDataTemplate { get; set; }

    public DataTemplate AnnotationWithImageDataTemplate { get; set; }

    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        if (item is AnnotationItemViewModel annotationItemViewModel)
        {
            // A PMI item without an image goes on to the type checks below and, unless one of them
            // matches, gets the general template.
            if (annotationItemViewModel.AnnotationItemModel is PMIItemModel
                && annotationItemViewModel.AnnotationItemModel.Image != null)
            {
                return AnnotationWithImageDataTemplate;
            }

            if (annotationItemViewModel.AnnotationItemModel is PartItemModel)
            {
                return PartDataTemplate;
            }

            if (annotationItemViewModel.AnnotationItemModel is PlanesItemModel)
            {
                return PlanesDataTemplate;
            }
        }

        return AnnotationDataTemplate;
    }
}
