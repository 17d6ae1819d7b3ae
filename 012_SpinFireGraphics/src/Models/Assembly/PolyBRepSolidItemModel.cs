/*
 * Solid assembly item of type PolyBRepSolid; it adds nothing to SolidItemModel except its type and
 * its own copy logic.
 */
using HPS;

namespace SpinFire.Graphics.Models.Assembly
{
    public class PolyBRepSolidItemModel : SolidItemModel
    {

        protected internal override AssemblyItemModel CreateCopy(AssemblyBranchItemModel newParent)
        {
            // Creates the node under newParent first, taking the CAD model from the new parent,
            // and then copies this node's children into it.
            var polyBRepSolidItemModel = new PolyBRepSolidItemModel(newParent.CADModelItemModel, this, newParent);
            polyBRepSolidItemModel.CreateChildrenCopy(this);
            return polyBRepSolidItemModel;
        }

        protected PolyBRepSolidItemModel(CADModelItemModel cadModelItemModel, PolyBRepSolidItemModel solidItemModel, AssemblyBranchItemModel parent) : 
            base(cadModelItemModel, solidItemModel, parent)
        {
        }

        public PolyBRepSolidItemModel(Graphics3DModel graphics3DModel, CADModelItemModel cadModelItemModel, string name, Component component, AssemblyBranchItemModel parent) :
            base(AssemblyItemType.PolyBRepSolid, graphics3DModel, cadModelItemModel, name, component, parent)
        {
        }
    }
}
