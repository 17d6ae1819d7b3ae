using SpinFire.Common.ViewModels;

namespace SpinFire.Graphics.Models.Assembly
{
    public abstract partial class AssemblyItemModel
    {
        /// <summary>The material filter set on the item's parts and kept on the parent that set it.</summary>
        public MaterialViewModel ViewsFilter { get; set; }

        // RemoveAssociatedItems tears down the line, B-rep and copy models of the item after its
        // views. Nothing in this program creates such models for an item, so there is none to remove.
        private void RemoveLineItemModels()
        {
        }

        private void RemoveBoundaryRepresentationModels()
        {
        }

        private void RemoveCopiesModels()
        {
        }
    }
}
