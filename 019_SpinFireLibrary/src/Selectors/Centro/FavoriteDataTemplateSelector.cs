/*
 * Picks the WPF data template for an item in the favorites tree: groups get their own template,
 * favorites get one by their part, project or search type, and anything else gets the general
 * favorite template.
 */
using System.Windows;
using System.Windows.Controls;
using SpinFire.IO.Centro.Interfaces;
using SpinFire.Library.ViewModels.Centro;

namespace SpinFire.Library.Selectors.Centro
{
    public class FavoriteDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate FavoriteGroupDataTemplate { get; set; }
        public DataTemplate PartDataTemplate { get; set; }
        public DataTemplate ProjectDataTemplate { get; set; }
        public DataTemplate SearchDataTemplate { get; set; }
        public DataTemplate FavoriteDataTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is FavoriteGroupItemViewModel)
            {
                return FavoriteGroupDataTemplate;
            }
            // A favorite whose type is none of the three cases, and any item that is neither a
            // group nor a favorite, falls through to FavoriteDataTemplate. A template property
            // that was never set yields null.
            if (item is FavoriteItemViewModel favorite)
            {
                switch (favorite.FavoriteType)
                {
                    case FavoriteType.Part:
                        return PartDataTemplate;
                    case FavoriteType.Project:
                        return ProjectDataTemplate;
                    case FavoriteType.Search:
                        return SearchDataTemplate;
                }
            }

            return FavoriteDataTemplate;
        }
    }
}
