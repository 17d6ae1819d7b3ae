/*
 * Drag source side of tab drag and drop: decides whether a drag may start from a tab and shapes
 * the feedback while it runs. When the drag effect is Move, it fills the template element
 * "Rectangle" with a half-transparent picture of the dragged tab, which ScrollableTabControl then
 * moves with the pointer and clears on release. For other effects it switches to the arrow cursor.
 * The allowed effects are Move and Link.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Shapes;
using SpinFire.Controls.DragDropFramework;

namespace SpinFire.Controls.ScrollableTabControl
{
    public class ScrollableTabControlDataProvider<TContainer, TObject> : DataProviderBase<TContainer, TObject>
        where TContainer : ItemsControl
        where TObject : TabItem
    {
        public ScrollableTabControlDataProvider(string dataFormatString) : base(dataFormatString)
        {
        }

        public override DragDropEffects AllowedEffects
        {
            get { return DragDropEffects.Move | DragDropEffects.Link; }
        }

        public override DataProviderActions DataProviderActions
        {
            get { return DataProviderActions.GiveFeedback; }
        }


        public override void DragSourceGiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            // Attempt to get a matching object
             ItemsControl obje = sender as ItemsControl;
            if (obje != null)
            {
                // The picture element is looked up by name in the template of the control raising
                // the feedback event.
                var tabItemreflect = obje.Template.FindName("Rectangle", obje) as Rectangle;
                if (e.Effects == DragDropEffects.Move)
                {
                    e.UseDefaultCursors = false;
                    TObject tabItemwithit;

                    tabItemwithit = default(TObject);

                    FindParentObjectRecurse((DependencyObject)OriginalSourceObject, ref tabItemwithit);

                    // 当前拖放效果为移动，可以为拖拽Tab选项卡添加模板样式
                    if (tabItemwithit is not null && tabItemreflect is not null && tabItemreflect.Fill is null)
                    {
                        var vb = new VisualBrush(tabItemwithit);
                        vb.Opacity = 0.5;

                        tabItemreflect.Fill = vb;
                        // Sized to the element that was originally pressed, which the visual brush
                        // stretches the tab picture to fit.
                        tabItemreflect.Height = ((FrameworkElement)OriginalSourceObject).ActualHeight;
                        tabItemreflect.Width = ((FrameworkElement)OriginalSourceObject).ActualWidth;
                        tabItemreflect.Visibility = Visibility.Visible;
                    }


                    e.Handled = true;
                }
                else
                {
                    e.UseDefaultCursors = false;
                    // For effects other than Move the default cursors are turned off and the arrow
                    // cursor is forced application-wide.
                    Mouse.OverrideCursor = Cursors.Arrow;
                    e.Handled = true;
                }
            }
        }

        public override bool IsSupportedContainerAndObject(bool initializeValues, object dragSourceContainer, object dragSourceObject, object dragOriginalSourceObject)
        {
            base.IsSupportedContainerAndObject(initializeValues, dragSourceContainer, dragSourceObject, dragOriginalSourceObject);

            TObject tab;
            tab = default(TObject);

            // Rejects sources that are not in the visual tree as DependencyObjects or that come
            // from a container of another type.
            if (dragOriginalSourceObject is not DependencyObject || dragSourceContainer is not TContainer)
            {
                return false;
            }
            // A press inside a TextBox does not start a tab drag.
            if (dragOriginalSourceObject is TextBox)
            {
                return false;
            }

            // Attempt to get a matching object
            var theObj = dragOriginalSourceObject as DependencyObject;
            FindParentObjectRecurse(theObj, ref tab);

            // A drag is supported only when the pressed element lies inside a TObject.
            return tab is not null;
        }

        /// <summary>
        /// Like the consumer's search it starts at the parent, but it stops quietly at anything
        /// that is not a Visual or Visual3D instead of passing it to VisualTreeHelper.
        /// </summary>
        private static void FindParentObjectRecurse(DependencyObject d, ref TObject parent)
        {
            // Have we found a parent that matches?
            if (d is not null)
            {
                // Are we at the point where we can access the visual tree?
                if (d is Visual || d is Visual3D)
                {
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
            }
        }
    }
}
