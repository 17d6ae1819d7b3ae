/*
 * Stretches a TreeListView's columns whose Width is not set so they fill the view's width. Setting
 * Stretch or VerticalScrollWidth runs the coerce callback, which keeps a single Loaded
 * subscription per view. On load, DoStretch splits the width left over by the sized columns evenly
 * among the unsized ones. Later passes also subtract the scroll allowance. The list of unsized
 * columns is cached in the view's Tag, so later passes still treat those columns as stretchable
 * after they receive widths. Once mode turns itself off after a successful stretch, and Always
 * repeats on every load.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SpinFire.Controls.TreeListView
{
    public class TreeListViewColumns : DependencyObject
    {
        #region Members

        /// <summary>
        /// StretchProperty Dependency Property
        /// </summary>
        public static readonly DependencyProperty StretchProperty =
            DependencyProperty.RegisterAttached("Stretch",
                                                typeof(StretchMode),
                                                typeof(TreeListViewColumns),
                                                new UIPropertyMetadata(StretchMode.None, null, OnCoerceStretch));

        /// <summary>
        /// VerticalScrollWidthProperty Dependency Property
        /// </summary>
        public static readonly DependencyProperty VerticalScrollWidthProperty =
            DependencyProperty.RegisterAttached("VerticalScrollWidth",
                                                typeof(int),
                                                typeof(TreeListViewColumns),
                                                new UIPropertyMetadata(0, null, OnCoerceStretch));

        #endregion


        #region Public Attached Properties

        /// <summary>
        /// Get Stretch Mode
        /// </summary>
        public static StretchMode GetStretch(DependencyObject obj)
        {
            if (obj != null)
            {
                return (StretchMode)obj.GetValue(StretchProperty);
            }
            return StretchMode.None;
        }

        /// <summary>
        /// Get Vertical Scroll Width
        /// </summary>
        public static int GetVerticalScrollWidth(DependencyObject obj)
        {
            if (obj != null)
            {
                return (int)obj.GetValue(VerticalScrollWidthProperty);
            }
            return 0;
        }

        /// <summary>
        /// Set Vertical Scroll Width
        /// </summary>
        public static void SetVerticalScrollWidth(DependencyObject obj, int width)
        {
            obj?.SetValue(VerticalScrollWidthProperty, width);
        }


        public static object OnCoerceStretch(DependencyObject source, object value)
        {
            if (source is not TreeListView listView)
            {
                // Anything but a TreeListView keeps the value as it is and gets no Loaded hook.
                return value;
            }

            listView.Loaded -= HandleLoaded;
            // Removing before adding keeps exactly one subscription, however often the value is
            // coerced.
            listView.Loaded += HandleLoaded;

            return value;
        }

        /// <summary>
        /// Set StretchMode
        /// </summary>
        public static void SetStretch(DependencyObject obj, StretchMode value)
        {
            obj?.SetValue(StretchProperty, value);
        }

        #endregion


        #region Event Handling

        private static void HandleLoaded(object sender, RoutedEventArgs e)
        {
            if (sender is not TreeListView listView)
            {
                return;
            }

            StretchMode stretch = GetStretch(listView);

            if (stretch == StretchMode.None)
            {
                return;
            }

            // Once is switched to None only after DoStretch reports success. A load that finds no
            // width leaves Once in place, so a later Loaded tries again.
            if (DoStretch(listView) && (stretch == StretchMode.Once))
            {
                SetStretch(listView, StretchMode.None);
            }
        }

        #endregion


        #region Private Static Methods

        private static bool DoStretch(TreeListView listView)
        {
            // Tag holds the cache; any value that is not such a list counts as no cache and is
            // overwritten below.
            var unsizedColumns = listView.Tag as System.Collections.Generic.List<GridViewColumn>;
            double takenSpace = 0.0;

            if (unsizedColumns == null)
            {
                // First time through, so we want to find columns that are not sized (width NaN)
                unsizedColumns = [];

                foreach (var col in listView.Columns)
                {
                    // Returns true for NaN, the Auto width, because every comparison with NaN is
                    // false.
                    if (!(col.Width >= 0.0))
                    {
                        unsizedColumns.Add(col);
                    }
                    else
                    {
                        // On this first pass the vertical scroll allowance is not added.
                        takenSpace += col.ActualWidth;
                    }
                }
            }
            else
            {
                // Space taken by the sized columns and the vertical scroll bar
                takenSpace += listView.Columns
                    .Where(c => !unsizedColumns.Contains(c))
                    .Sum(c => c.ActualWidth) + GetVerticalScrollWidth(listView);
            }

            // Divide up remaining space amongst unsized columns, 
            // may not be evenly visually due to rounding
            foreach (var col in unsizedColumns)
            {
                // For example, ActualWidth 500 with 200 taken and two unsized columns gives each
                // 150. A negative share, when the sized columns overflow, leaves the widths
                // unchanged. With no unsized columns the loop does not run, so there is no
                // division.
                var width = (listView.ActualWidth - takenSpace) / unsizedColumns.Count;

                if (width >= 0)
                {
                    col.Width = width;
                }
            }

            listView.Tag = unsizedColumns;

            // Success requires both some sized space and a positive view width; this result is
            // what ends Once mode.
            return (takenSpace > 0.0) && (listView.ActualWidth > 0.0);
        }

        #endregion

        /// <summary>
        /// None disables stretching, Once stretches until one pass succeeds, and Always stretches
        /// on every Loaded.
        /// </summary>
        public enum StretchMode
        {
            None = 0,
            Once = 1,
            Always = 2,
        }
    }
}
