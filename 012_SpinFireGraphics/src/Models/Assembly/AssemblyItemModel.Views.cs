using HPS;

namespace SpinFire.Graphics.Models.Assembly
{
    public abstract partial class AssemblyItemModel
    {
        /// <summary>
        /// Brings a new item into the view: it starts there in the default state, which the view does not
        /// store, so an entry left for it is dropped.
        /// </summary>
        public void AddView(Graphics3DView view)
        {
            view.AssemblyItemStatesByAssemblyItemModel.Remove(this);
        }

        /// <summary>Restores the item's visibility once edits have set styles on its segment.</summary>
        public void ProcessSurfaceColorItemVisibility() => FixVisibility();
    }
}
