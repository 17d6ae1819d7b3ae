/*
 * An empty control whose static constructor sets its default style key, so a theme style supplies
 * its whole appearance.
 */
using System.Windows;
using System.Windows.Controls;

namespace SpinFire.Controls.TreeListView
{
    public class TreeListViewExpander : Control
    {
        static TreeListViewExpander()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof (TreeListViewExpander),
                new FrameworkPropertyMetadata(typeof (TreeListViewExpander)));
        }
    }
}
