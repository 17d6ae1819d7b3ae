using HPS;

namespace SpinFire.Graphics.Models.Assembly
{
    /// <summary>
    /// The implementation of STEP B-rep item model assembly tree item.
    /// This represents a surface/plane geometry object.
    /// </summary>
    public class BRepSurfaceItemModel : SurfaceItemModel
    {
        /// <summary>
        /// Creates a copy of the object.
        /// </summary>
        /// <param name="newParent">The new parent for the object.</param>
        /// <returns>Returns a copy of the object.</returns>
        protected internal override AssemblyItemModel CreateCopy(AssemblyBranchItemModel newParent)
        {
            // The CAD model of the new parent is passed twice, as both the CAD model and the
            // sub-assembly root of the copy; no children are copied.
            return new BRepSurfaceItemModel(newParent.CADModelItemModel, newParent.CADModelItemModel, this, newParent);
        }

        /// <summary>
        /// Constructs the <see cref="BRepSurfaceItemModel"/> object.
        /// </summary>
        /// <param name="cadModelItemModel">The parent <see cref="CADModelItemModel"/> object.</param>
        /// <param name="assemblyItemModel">The parent <see cref="CADSubAssemblyRootItemModel"/> object.</param>
        /// <param name="surfaceItemModel">The original <see cref="SurfaceItemModel"/> object used for copying.</param>
        /// <param name="parent">The new parent <see cref="AssemblyBranchItemModel"/> object.</param>
        protected BRepSurfaceItemModel(CADModelItemModel cadModelItemModel, CADSubAssemblyRootItemModel assemblyItemModel, SurfaceItemModel surfaceItemModel, AssemblyBranchItemModel parent) : base(cadModelItemModel, assemblyItemModel, surfaceItemModel, parent)
        {
        }

        /// <summary>
        /// Constructs the <see cref="BRepSurfaceItemModel"/> object.
        /// </summary>
        /// <param name="graphics3DModel">The parent <see cref="Graphics3DModel"/> object.</param>
        /// <param name="cadModelItemModel">The parent <see cref="CADModelItemModel"/> object.</param>
        /// <param name="assemblyItemModel">The parent <see cref="CADSubAssemblyRootItemModel"/> object.</param>
        /// <param name="id">The STEP ID.</param>
        /// <param name="name">The name of the item.</param>
        /// <param name="surfaceCounter">The surface counter.</param>
        /// <param name="component">The related <see cref="Component"/> object.</param>
        /// <param name="parent">The parent <see cref="AssemblyItemModel"/> object.</param>
        public BRepSurfaceItemModel(Graphics3DModel graphics3DModel, CADModelItemModel cadModelItemModel, CADSubAssemblyRootItemModel assemblyItemModel, string id, string name, int surfaceCounter, Component component, AssemblyBranchItemModel parent) : base(AssemblyItemType.BRepSurface, graphics3DModel, cadModelItemModel, assemblyItemModel, id, name, surfaceCounter, component, parent)
        {
        }

        /// <summary>
        /// Constructs the <see cref="BRepSurfaceItemModel"/> object.
        /// </summary>
        /// <param name="graphics3DModel">The parent <see cref="Graphics3DModel"/> object.</param>
        /// <param name="cadModelItemModel">The parent <see cref="CADModelItemModel"/> object.</param>
        /// <param name="assemblyItemModel">The parent <see cref="CADSubAssemblyRootItemModel"/> object.</param>
        /// <param name="id">The Step ID.</param>
        /// <param name="name">The name of the item.</param>
        /// <param name="surfaceCounter">The surface counter.</param>
        /// <param name="key">The related <see cref="HPS.Key"/> object.</param>
        /// <param name="parent">The parent <see cref="AssemblyItemModel"/> object.</param>
        public BRepSurfaceItemModel(Graphics3DModel graphics3DModel, CADModelItemModel cadModelItemModel, CADSubAssemblyRootItemModel assemblyItemModel, string id, string name, int surfaceCounter, Key key, AssemblyBranchItemModel parent) : base(AssemblyItemType.BRepSurface, graphics3DModel, cadModelItemModel, assemblyItemModel, id, name, surfaceCounter, key, parent)
        {
        }
    }
}
