/*
 * A named group of color swatches that turns routed selection events from its items into
 * color-change events.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace SpinFire.Controls.ColorPicker
{
    public class ColorGroupItem
    {
        public event EventHandler<ColorEventArgs> SelectionChanged;

        public ObservableCollection<ColorItem> Colors { get; set; }

        public string GroupName
        {
            get
            {
                // The display name is looked up in application resources by key on every read.
                return Application.Current.TryFindResource(this.GroupResourceName).ToString();
            }
        }

        public string GroupResourceName { get; }

        public void OnSelectionChanged(RoutedEventArgs eventArgs)
        {
            // Events whose source is not a FrameworkElement, or whose data context is not a
            // ColorItem, are dropped without raising SelectionChanged.
            if (!(eventArgs.OriginalSource is FrameworkElement originalSource))
            {
                return;
            }

            if (originalSource.DataContext is ColorItem color)
            {
                this.SelectionChanged?.Invoke(this, new ColorEventArgs(color.Color));
            }
        }

        public ColorGroupItem(IEnumerable<ColorItem> colors, string groupResourceName)
        {
            this.Colors = new ObservableCollection<ColorItem>(colors);
            this.GroupResourceName = groupResourceName;
        }
    }
}
