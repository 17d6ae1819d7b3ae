/*
 * Attached properties hide and show a GridView column by removing it from, or adding it back to, a
 * column collection. That collection is handed to the column through a second attached property.
 * It must be attached before visibility changes, because the change callback reads it and throws
 * if it is absent.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace SpinFire.Controls.Utilities
{
    public static class GridViewColumnUtilities
    {
        private static readonly HashSet<GridViewColumn> _removedGridViewColumns = new HashSet<GridViewColumn>();
        /// <summary>
        /// The default is true, so setting true on a fresh column fires no change; only a switch to
        /// false, and then back to true, runs the callback.
        /// </summary>
        public static readonly DependencyProperty IsVisibleProperty = DependencyProperty.RegisterAttached("IsVisible", typeof(bool), typeof(GridViewColumnUtilities), new PropertyMetadata(true, IsVisibleChanged));
        public static readonly DependencyProperty GridViewColumnCollectionProperty = DependencyProperty.RegisterAttached("GridViewColumnCollection", typeof(GridViewColumnCollection), typeof(GridViewColumnUtilities));

        private static void IsVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is GridViewColumn column))
                return;

            var gridViewColumnCollection = (GridViewColumnCollection)column.GetValue(GridViewColumnCollectionProperty);

            if (gridViewColumnCollection == null)
                throw new Exception("The GridViewColumnCollectionProperty is not set. Make sure you set GridViewColumnCollectionProperty for current GridViewColumn.");

            if ((bool)e.NewValue)
            {
                // The Contains check stops a column from being added twice. A re-shown column is
                // appended to the end of the collection rather than returned to its former index.
                if (!gridViewColumnCollection.Contains(column))
                {
                    gridViewColumnCollection.Add(column);
                }
            }
            else
            {
                gridViewColumnCollection.Remove(column);
                _removedGridViewColumns.Add(column);
            }
        }

        [AttachedPropertyBrowsableForType(typeof(GridViewColumn))]
        public static void SetIsVisible(DependencyObject dependencyObject, bool value)
        {
            dependencyObject.SetValue(IsVisibleProperty, value);
        }

        [AttachedPropertyBrowsableForType(typeof(GridViewColumn))]
        public static void SetGridViewColumnCollection(this DependencyObject dependencyObject, GridViewColumnCollection value)
        {
            dependencyObject.SetValue(GridViewColumnCollectionProperty, value);
        }
    }
}
