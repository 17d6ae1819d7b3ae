/*
 * Picks the template for entries in a document and view selection list. Documents and view groups
 * each get one template, and views are split into CAD and user templates by their ViewType.
 */
using SpinFire.Viewer.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace SpinFire.Viewer.Selectors
{
    public class SelectDocumentAndUserViewDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DocumentDataTemplate { get; set; }
        public DataTemplate UserViewDataTemplate { get; set; }
        public DataTemplate CADViewDataTemplate { get; set; }
        public DataTemplate ViewGroupDataTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is SelectedDocumentViewModel)
            {
                return DocumentDataTemplate;
            }
            else if (item is SelectedViewGroupViewModel)
            {
                return ViewGroupDataTemplate;
            }
            else if (item is SelectedViewViewModel model)
            {
                // Only the CAD and User view types have templates. Any other ViewType falls
                // through to the null return, as do null items and items of other classes.
                if (model.ViewType == ViewType.CAD)
                {
                    return CADViewDataTemplate;
                }
                else if (model.ViewType == ViewType.User)
                {
                    return UserViewDataTemplate;
                }
            }
            return null;
        }
    }
}
