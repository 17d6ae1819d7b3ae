/*
 * Toggles the highlight of a scene tree item when this image is clicked; the item is reached
 * through the image's StackPanel parent and that panel's SceneTreeViewItem parent.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace SpinFire.UI.Graphics.SegmentBrowser
{
    class MyTreeViewImage : Image
    {
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            var item = (((SceneTreeViewItem)(((StackPanel)Parent).Parent)).WPFSceneTreeItem);
            if (item.IsHighlighted())
            {
                item.Unhighlight();
            }
            else
            {
                item.Highlight();
            }
            base.OnMouseDown(e);
        }
    }

};
