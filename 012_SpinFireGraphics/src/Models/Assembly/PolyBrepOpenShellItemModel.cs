/*
 * Open-shell assembly item of type PolyBRepOpenShell. The public constructor fixes the type, and
 * the protected constructor serves CreateCopy.
 */
using HPS;

namespace SpinFire.Graphics.Models.Assembly
{
    public class PolyBrepOpenShellItemModel : OpenShellItemModel
    {
        protected internal override AssemblyItemModel CreateCopy(AssemblyBranchItemModel newParent)
        {
            // The copy is made first and then filled by CreateChildrenCopy, so the whole subtree
            // is rebuilt under newParent's CAD model.
            var polyBrepOpenShellItemModel = new PolyBrepOpenShellItemModel(newParent.CADModelItemModel, this, newParent);
            polyBrepOpenShellItemModel.CreateChildrenCopy(this);
            return polyBrepOpenShellItemModel;
        }

        protected PolyBrepOpenShellItemModel(CADModelItemModel cadModelItemModel, PolyBrepOpenShellItemModel openShellItemModel, AssemblyBranchItemModel parent) : base(
            cadModelItemModel, openShellItemModel, parent)
        {
        }

        public PolyBrepOpenShellItemModel(Graphics3DModel graphics3DModel, CADModelItemModel cadModelItemModel, string name, Component component, AssemblyBranchItemModel parent) : 
            base(AssemblyItemType.PolyBRepOpenShell, graphics3DModel, cadModelItemModel, name, component, parent)
        {
        }
    }
}
