/*
 * Adds drag-and-drop of tab items when the associated element is a ScrollableTabControl. On Loaded
 * it creates a DragManager fed by a tab data provider and a DropManager fed by a tab data
 * consumer, both bound to that element. Unloaded and detaching both dispose the managers and
 * remove the Loaded and Unloaded handlers. For any other FrameworkElement, the Loaded handler
 * creates nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using SpinFire.Controls.DragDropFramework;
using SpinFire.Controls.ScrollableTabControl;

namespace SpinFire.Controls.Behaviors
{
    public class DragDropBehavior : Behavior<FrameworkElement>, IDisposable
    {
        private DragManager dragManager;
        private DropManager dropManager;
        private bool disposed;

        private void ScrollableTabControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.AssociatedObject is ScrollableTabControl.ScrollableTabControl)
            {
                ScrollableTabControlDataProvider<TabControl, TabItem>
                    scrollableTabDataProvider = new ScrollableTabControlDataProvider<TabControl, TabItem>("TabItemObject");
                this.dragManager = new DragManager(this.AssociatedObject, scrollableTabDataProvider);

                ScrollableTabControlDataConsumer<TabControl, TabItem> scrollableTabDataConsumer =
                    new ScrollableTabControlDataConsumer<TabControl, TabItem>(new[] { "TabItemObject" });
                this.dropManager = new DropManager(this.AssociatedObject, scrollableTabDataConsumer);
            }
        }

        private void ScrollableTabControl_Unloaded(object sender, RoutedEventArgs e)
        {
            this.Dispose();
        }

        protected override void OnAttached()
        {
            this.AssociatedObject.Loaded += this.ScrollableTabControl_Loaded;
            this.AssociatedObject.Unloaded += this.ScrollableTabControl_Unloaded;
            base.OnAttached();
        }

        protected override void OnDetaching()
        {
            this.Dispose();
            base.OnDetaching();
        }

        /// <summary>
        /// The disposed flag makes this run once. Whichever of Unloaded, OnDetaching, Dispose or
        /// the finalizer comes first does the work, and later calls return at once. The finalizer
        /// passes false, so it only sets the flag and touches no managed object.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this.disposed)
            {
                return;
            }

            if (disposing)
            {
                if (this.dragManager != null)
                {
                    this.dragManager.Dispose();
                    this.dragManager = null;
                }

                if (this.dropManager != null)
                {
                    this.dropManager.Dispose();
                    this.dropManager = null;
                }

                if (this.AssociatedObject != null)
                {
                    this.AssociatedObject.Loaded -= this.ScrollableTabControl_Loaded;
                    this.AssociatedObject.Unloaded -= this.ScrollableTabControl_Unloaded;
                }
            }

            this.disposed = true;
        }

        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        ~DragDropBehavior()
        {
            this.Dispose(false);
        }
    }
}
