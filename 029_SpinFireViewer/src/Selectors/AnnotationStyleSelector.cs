/*
 * Chooses the container style for an annotation list entry by model type. It checks PMI first,
 * then a single plane, then a plane group, and the first match wins. Any other item, including one
 * that isn't an annotation view model, gets the general annotation style.
 */
using SpinFire.Graphics.Models.Annotations;
using SpinFire.Viewer.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace SpinFire.Viewer.Selectors;

public class AnnotationStyleSelector : StyleSelector
{
    public Style AnnotationStyle { get; set; }

    public Style AnnotationPMIStyle { get; set; }

    public Style AnnotationPlaneStyle { get; set; }

    public Style AnnotationPlanesStyle { get; set; }
    

    public override Style SelectStyle(object item, DependencyObject container)
    {
        if (item is AnnotationItemViewModel annotationItemViewModel)
        {
            if (annotationItemViewModel.AnnotationItemModel is PMIItemModel)
                return AnnotationPMIStyle;
            // The single-plane and plane-group models are matched separately and get separate
            // styles.
            if (annotationItemViewModel.AnnotationItemModel is PlaneItemModel)
                return AnnotationPlaneStyle;
            if (annotationItemViewModel.AnnotationItemModel is PlanesItemModel)
                return AnnotationPlanesStyle;
        }
        return AnnotationStyle;
    }
}
