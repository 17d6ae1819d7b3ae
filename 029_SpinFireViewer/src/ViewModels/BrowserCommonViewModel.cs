using System.Collections;
using System.Linq;
using Caliburn.Micro;
using SpinFire.Viewer.Interfaces;

namespace SpinFire.Viewer.ViewModels
{
    /// <summary>
    /// What the browser trees (assembly, annotations, markups, views, drawings) share. A selection
    /// change in any tree only flags the graphics views as stale (ViewsNeedUpdate), so a run of
    /// changes costs one redraw, made by TryUpdateViews; a batch locks the flag so nothing redraws
    /// before it ends.
    /// </summary>
    public abstract class BrowserCommonViewModel : Screen
    {
        public static bool ViewsNeedUpdate { get; set; }

        public static bool IsViewsNeedUpdateLocked { get; set; }

        /// <summary>
        /// Redraws the views once if a change flagged them and no batch holds the lock.
        /// </summary>
        public void TryUpdateViews()
        {
            if (!ViewsNeedUpdate || IsViewsNeedUpdateLocked)
            {
                return;
            }

            ViewsNeedUpdate = false;
            UpdateViews();
        }

        protected abstract void UpdateViews();

        /// <summary>
        /// Expands the items and everything below them, except items that keep their content
        /// folded (ShouldExpand false: parts, solids, sets, shells).
        /// </summary>
        protected static void ExpandItems(IEnumerable items)
        {
            foreach (var item in items.OfType<ISetIsExpanded>().Where(a => a.HasChildren && a.ShouldExpand))
            {
                item.IsExpanded = true;
                ExpandItems(item.Children);
            }
        }

        protected static void CollapseItems(IEnumerable items)
        {
            foreach (var item in items.OfType<ISetIsExpanded>().Where(a => a.HasChildren && a.ShouldCollapse))
            {
                CollapseItems(item.Children);
                item.IsExpanded = false;
            }
        }
    }
}
