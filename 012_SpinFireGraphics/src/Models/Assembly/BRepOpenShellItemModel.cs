using HPS;

namespace SpinFire.Graphics.Models.Assembly
{
    /// <summary>
    /// The implementation of STEP B-rep item model assembly tree item.
    /// This represents an open shell geometry object.
    /// </summary>
    public class BRepOpenShellItemModel : OpenShellItemModel
    {
        /// <summary>
        /// Creates a copy of the object.
        /// </summary>
        /// <param name="newParent">The new parent for the object.</param>
        /// <returns>Returns a copy of the object.</returns>
        protected internal override AssemblyItemModel CreateCopy(AssemblyBranchItemModel newParent)
        {
            // Children are copied after the new item exists so they can take it as their parent.
            var copyItem = new BRepOpenShellItemModel(newParent.CADModelItemModel, this, newParent);
            copyItem.CreateChildrenCopy(this);
            return copyItem;
        }

        /// <summary>
        /// Constructs the <see cref="BRepOpenShellItemModel"/> object.
        /// </summary>
        /// <param name="cadModelItemModel">The parent <see cref="CADModelItemModel"/> object.</param>
        /// <param name="openShellItemModel">The original <see cref="BRepOpenShellItemModel"/> object used for copying.</param>
        /// <param name="parent">The new parent <see cref="AssemblyBranchItemModel"/> object.</param>
        protected BRepOpenShellItemModel(CADModelItemModel cadModelItemModel, BRepOpenShellItemModel openShellItemModel, AssemblyBranchItemModel parent) : base(cadModelItemModel, openShellItemModel, parent)
        {
        }

        /// <summary>
        /// Constructs the <see cref="BRepOpenShellItemModel"/> object.
        /// </summary>
        /// <param name="graphics3DModel">The parent <see cref="Graphics3DModel"/> object.</param>
        /// <param name="cadModelItemModel">The parent <see cref="CADModelItemModel"/> object.</param>
        /// <param name="name">The name of the item.</param>
        /// <param name="component">The related <see cref="Component"/> object.</param>
        /// <param name="parent">The parent <see cref="AssemblyItemModel"/> object.</param>
        public BRepOpenShellItemModel(Graphics3DModel graphics3DModel, CADModelItemModel cadModelItemModel, string name, Component component, AssemblyBranchItemModel parent) : base(AssemblyItemType.BRepOpenShell, graphics3DModel, cadModelItemModel, name, component, parent)
        {
        }
    }
}
