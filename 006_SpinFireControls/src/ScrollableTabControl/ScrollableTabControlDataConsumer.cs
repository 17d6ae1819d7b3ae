/*
 * Drop side of tab drag and drop, built on DataConsumerBase. Drag enter, drag over and drop all go
 * through handleDragOverDrop, which accepts only data that is a ScrollableTabControlDataProvider
 * with the same type arguments. It finds the dragged tab from the provider's original source and
 * the tab under the pointer from the event, and on drop reorders the ItemsSource lists and selects
 * the moved tab. While hovering it puts a drop shadow on the target tab, which drag leave and the
 * drop remove. Both containers' ItemsSource must be an IList for the reordering to work.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using SpinFire.Controls.DragDropFramework;

namespace SpinFire.Controls.ScrollableTabControl
{
    public class ScrollableTabControlDataConsumer<TContainer, TObject> : DataConsumerBase
        where TContainer : ItemsControl
        where TObject : TabItem
    {
        public ScrollableTabControlDataConsumer(string[] dataFormats) : base(dataFormats)
        {
        }

        public override DataConsumerActions DataConsumerActions
        {
            get { return DataConsumerActions.AllowDropMask; }
        }

        public override void DropTargetDragEnter(object sender, DragEventArgs e)
        {
            handleDragOverDrop(false, e);
        }

        public override void DropTargetDragOver(object sender, DragEventArgs e)
        {
            handleDragOverDrop(false, e);
        }

        public override void DropTargetDragLeave(object sender, DragEventArgs e)
        {
            // Finds the tab under the pointer, the element itself included, and removes the hover
            // shadow if it has one.
            var tabitem = DragDropFramework.Utilities.FindParentControlIncludingMe<TabItem>(e.OriginalSource as DependencyObject);
            if (tabitem?.Effect is not null)
            {
                tabitem.Effect = null;
            }
        }

        public override void DropTargetDrop(object sender, DragEventArgs e)
        {
            handleDragOverDrop(true, e);
        }

        /// <summary>
        /// Starts at d's visual parent, so d itself never matches, and climbs until a TObject is
        /// found or the root is passed. parent is left unchanged when nothing matches. d and every
        /// ancestor reached must be a Visual or Visual3D, since VisualTreeHelper.GetParent rejects
        /// other objects.
        /// </summary>
        private static void FindParentObjectRecurse(DependencyObject d, ref TObject parent)
        {
            // Have we found a parent that matches?
            if (d == null)
            {
                return;
            }

            // Get that parent...
            var parentObject = VisualTreeHelper.GetParent(d);

            // Do we match the type?
            if (parentObject is TObject parentObjectOut)
            {
                // Set the value
                parent = parentObjectOut;
            }
            else
            {
                // We didn't match the type, get the parent of 
                // 'parentObject' for next check
                FindParentObjectRecurse(parentObject, ref parent);
            }
        }

        private void handleDragOverDrop(bool isDrop, DragEventArgs e)
        {
            // Any other data, including a provider of other type arguments, ends handling here
            // with the event left unhandled.
            var tabitemProvider = GetData(e) as ScrollableTabControlDataProvider<TContainer, TObject>;

            if (tabitemProvider is null)
            {
                return;
            }


            // The tab control the drag started from, as recorded by the provider.
            var oldContainer = tabitemProvider.SourceContainer as TContainer;

            TObject sourceTabItem;
            sourceTabItem = default(TObject);
            // The provider's original source is the element that was pressed, typically a part
            // inside the tab, so the search climbs to the enclosing tab.
            FindParentObjectRecurse((DependencyObject)tabitemProvider.OriginalSourceObject, ref sourceTabItem);

            // 目标Container
            var targetContainer = DragDropFramework.Utilities.FindParentControlIncludingMe<TContainer>(e.Source as DependencyObject);

            // 目标Container当前选中TabItem
            TObject targetTabItem;
            targetTabItem = default(TObject);
            // The tab under the pointer, found the same way from the event's original source.
            FindParentObjectRecurse(e.OriginalSource as DependencyObject, ref targetTabItem);

            if (sourceTabItem is null || targetTabItem is null || oldContainer is null)
            {
                return;
            }

            // 源Container中的元素
            var sourceItem = oldContainer.ItemContainerGenerator.ItemFromContainer(sourceTabItem);
            oldContainer.UpdateLayout();
            // 目标Container中的元素
            var targetItem = targetContainer.ItemContainerGenerator.ItemFromContainer(targetTabItem);

            // 上述两个对象原本所在的索引
            int oldSelectindex = oldContainer.Items.IndexOf(sourceItem);
            // IndexOf returns -1 for an item not in the collection; the drop branch below needs
            // both indices valid and different.
            int newSelectindex = targetContainer.Items.IndexOf(targetItem);

            // 没有放到原位
            // 交换位置
            if (isDrop && oldSelectindex != newSelectindex && oldSelectindex != -1 && newSelectindex != -1)
            {
                // 交换索引
                if (Math.Abs(oldSelectindex - newSelectindex) == 1)
                {
                    // Adjacent tabs swap places. Otherwise the dragged item is removed and
                    // reinserted: moving left it lands at the target's index, in front of the
                    // target; dropped on the last tab it lands at the last index, after it; any
                    // other rightward drop inserts one index lower because the removal shifted
                    // later items left. Example: A B C D E, drag B onto D: removal gives A C D E,
                    // insertion at 2 gives A C B D E.
                    var replaceitem = ((System.Collections.IList)oldContainer.ItemsSource)[oldSelectindex];
                    ((System.Collections.IList)oldContainer.ItemsSource)[oldSelectindex] = ((System.Collections.IList)targetContainer.ItemsSource)[newSelectindex];
                    ((System.Collections.IList)targetContainer.ItemsSource)[newSelectindex] = replaceitem;
                    targetContainer.Items.Refresh();
                }
                // 向左拖动
                else if (oldSelectindex > newSelectindex)
                {
                    ((System.Collections.IList)oldContainer.ItemsSource).Remove(sourceItem);
                    ((System.Collections.IList)targetContainer.ItemsSource).Insert(newSelectindex, sourceItem);
                }
                // 向右拖动
                else if (newSelectindex == targetContainer.Items.Count - 1)
                {
                    ((System.Collections.IList)oldContainer.ItemsSource).Remove(sourceItem);
                    ((System.Collections.IList)targetContainer.ItemsSource).Insert(newSelectindex, sourceItem);
                }
                // 插入拖动
                else
                {
                    ((System.Collections.IList)oldContainer.ItemsSource).Remove(sourceItem);
                    ((System.Collections.IList)targetContainer.ItemsSource).Insert(--newSelectindex, sourceItem);
                }

                // Laying out first lets the target generate a container for the moved item, so
                // ContainerFromItem can find it and select it.
                targetContainer.UpdateLayout();
                TObject sourceObj =
                    (TObject)targetContainer.ItemContainerGenerator.ContainerFromItem(sourceItem);
                // 焦点到拖起来的对象去
                sourceObj.IsSelected = true;
            }

            // A shadow marks the tab under the pointer while hovering; the drop clears it.
            targetTabItem.Effect = isDrop ? null : new DropShadowEffect
            {
                BlurRadius = 10,
                Direction = 90,
                ShadowDepth = 5,
            };
            // Reports a move and marks the event handled so nothing else processes it.
            e.Effects = DragDropEffects.Move;
            e.Handled = true;
        }
    }
}
