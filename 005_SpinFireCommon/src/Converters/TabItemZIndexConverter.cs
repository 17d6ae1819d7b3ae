/*
 * Turns a tab item's position in its TabControl into a ZIndex, negated when any parameter is
 * given, so earlier tabs stack above later ones.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Controls.Primitives;
namespace SpinFire.Common.Converters
{
    public class TabItemZIndexConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int tabIndex = 0;
            if (value is TabItem tabItem)
            {
                if (ItemsControl.ItemsControlFromItemContainer(tabItem) is TabControl tabControl)
                {
                    // Items are scanned only once the generator has built all containers; before
                    // that the item count is used.
                    if (tabControl.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
                    {
                        // Each entry of Items is compared with the container itself, so a match
                        // needs the items to be TabItem objects; otherwise, and for a value
                        // outside a TabControl, the index stays 0.
                        for (int i = 0; i < tabControl.Items.Count; i++)
                        {
                            //If the iterated item is the same as the given item, stop looking and return the result
                            if (tabControl.Items[i].Equals(tabItem))
                            {
                                tabIndex = i;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // The logic below forces first tab to be over others
                        tabIndex = tabControl.Items.Count;
                    }
                }
            }

            // With a parameter, the third tab gives -2 and the first gives 0, so the first is
            // drawn on top.
            return parameter != null ? -tabIndex : tabIndex;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}
