using HPS;

namespace SpinFire.Graphics.Models.Assembly
{
    /// <summary>
    /// The implementation of open shell assembly tree item.
    /// This is a parent for HOOPS Exchange entities, that represent open shells.
    /// </summary>
    public abstract class OpenShellItemModel : RootItemModel
    {
        /// <summary>
        /// Constructs the <see cref="OpenShellItemModel"/> object.
        /// </summary>
        /// <param name="cadModelItemModel">The parent <see cref="CADModelItemModel"/> object.</param>
        /// <param name="openShellItemModel">The original <see cref="OpenShellItemModel"/> object used for copying.</param>
        /// <param name="parent">The new parent <see cref="AssemblyBranchItemModel"/> object.</param>
        protected OpenShellItemModel(CADModelItemModel cadModelItemModel, OpenShellItemModel openShellItemModel, AssemblyBranchItemModel parent) : base(cadModelItemModel, openShellItemModel, parent)
        {
        }

        /// <summary>
        /// Constructs the <see cref="OpenShellItemModel"/> object.
        /// </summary>
        /// <param name="type">The type of the item.</param>
        /// <param name="graphics3DModel">The parent <see cref="Graphics3DModel"/> object.</param>
        /// <param name="cadModelItemModel">The parent <see cref="CADModelItemModel"/> object.</param>
        /// <param name="name">The name of the item.</param>
        /// <param name="component">The related <see cref="Component"/> object.</param>
        /// <param name="parent">The parent <see cref="AssemblyItemModel"/> object.</param>
        protected OpenShellItemModel(AssemblyItemType type, Graphics3DModel graphics3DModel, CADModelItemModel cadModelItemModel, string name, Component component, AssemblyBranchItemModel parent) : base(type, graphics3DModel, cadModelItemModel, name, component, parent)
        {
        }
    }
}
