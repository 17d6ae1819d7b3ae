/*
 * Marks a surface item as a tessellated surface: each constructor passes through to
 * SurfaceItemModel, and the public constructors set the item type to TessellatedSurface. One
 * public constructor takes an HPS Component and the other a Key; a copy is rebuilt under a new
 * parent from the source surface.
 */
using HPS;

namespace SpinFire.Graphics.Models.Assembly
{
    public class TessellatedSurfaceItemModel : SurfaceItemModel
    {
        #region Protected Methods

        protected internal override AssemblyItemModel CreateCopy(AssemblyBranchItemModel newParent)
        {
            // The new parent's CAD model item is passed as both the CAD model item and the
            // assembly root.
            return new TessellatedSurfaceItemModel(newParent.CADModelItemModel, newParent.CADModelItemModel, this, newParent);
        }

        #endregion

        #region Protected Construction

        protected TessellatedSurfaceItemModel(CADModelItemModel cadModelItemModel, CADSubAssemblyRootItemModel assemblyItemModel, SurfaceItemModel surfaceItemModel, AssemblyBranchItemModel parent)
            : base(cadModelItemModel, assemblyItemModel, surfaceItemModel, parent)
        {
        }

        public TessellatedSurfaceItemModel(Graphics3DModel graphics3DModel, CADModelItemModel cadModelItemModel, CADSubAssemblyRootItemModel assemblyItemModel, string id, string name, int surfaceCounter, Component component, AssemblyBranchItemModel parent)
            : base(AssemblyItemType.TessellatedSurface, graphics3DModel, cadModelItemModel, assemblyItemModel, id, name, surfaceCounter, component, parent)
        {
        }

        public TessellatedSurfaceItemModel(Graphics3DModel graphics3DModel, CADModelItemModel cadModelItemModel, CADSubAssemblyRootItemModel assemblyItemModel, string id, string name, int surfaceCounter, Key key, AssemblyBranchItemModel parent)
            : base(AssemblyItemType.TessellatedSurface, graphics3DModel, cadModelItemModel, assemblyItemModel, id, name, surfaceCounter, key, parent)
        {
        } 
        #endregion
    }
}
