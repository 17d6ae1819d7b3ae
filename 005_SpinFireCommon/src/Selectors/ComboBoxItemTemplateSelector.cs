/*
 * Chooses a combo box template by where the item is drawn: as an entry in the dropdown list or in
 * the closed box.
 */
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.Toolkit.Core.Utilities;

namespace SpinFire.Common.Selectors
{
    public class ComboBoxItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate SelectedTemplate { get; set; }

        public DataTemplate DropDownTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Without a ComboBoxItem ancestor, the item is drawn outside the dropdown list, so the
            // selected template applies.
            if (VisualTreeHelperEx.FindAncestorByType<ComboBoxItem>(container) == null)
            {
                return SelectedTemplate;
            }
            return DropDownTemplate;
        }
    }
}
