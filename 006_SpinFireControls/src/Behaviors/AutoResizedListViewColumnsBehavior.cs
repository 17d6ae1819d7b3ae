/*
 * Refits a ListView's GridView columns whenever ItemsSource is replaced. A value-changed listener
 * for ItemsSource is added on attach and removed on detach.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace SpinFire.Controls.Behaviors
{
    public class AutoResizedListViewColumnsBehavior : Behavior<ListView>
    {
        private void GenericListView_ItemsSourceChanged(object sender, EventArgs e)
        {
            GridView gridView = (sender as ListView)?.View as GridView;
            if (gridView != null)
            {
                foreach (GridViewColumn column in gridView.Columns)
                {
                    // Setting NaN on a column that is already NaN changes nothing. So an auto
                    // column is first pinned to its current ActualWidth, and the following NaN is
                    // then a real change that makes it measure its new content. A column with a
                    // fixed Width skips the pin and is switched to auto as well.
                    if (double.IsNaN(column.Width))
                    {
                        column.Width = column.ActualWidth;
                    }

                    column.Width = double.NaN;
                }
            }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            DependencyPropertyDescriptor
                .FromProperty(ItemsControl.ItemsSourceProperty, typeof(ListView))
                .AddValueChanged(this.AssociatedObject, this.GenericListView_ItemsSourceChanged);
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            DependencyPropertyDescriptor
                .FromProperty(ItemsControl.ItemsSourceProperty, typeof(ListView))
                .RemoveValueChanged(this.AssociatedObject, this.GenericListView_ItemsSourceChanged);
        }
    }
}
