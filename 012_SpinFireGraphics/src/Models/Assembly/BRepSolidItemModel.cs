/*
 * A B-rep solid tree item. Its public constructor sets the type to BRepSolid, and CreateCopy
 * rebuilds it under a new parent's CADModelItemModel.
 */
using HPS;

namespace SpinFire.Graphics.Models.Assembly
{
    public class BRepSolidItemModel : SolidItemModel
    {
        protected internal override AssemblyItemModel CreateCopy(AssemblyBranchItemModel newParent)
        {
            // After the copy constructor runs, the children are copied recursively from this item.
            var copyItem = new BRepSolidItemModel(newParent.CADModelItemModel, this, newParent);
            copyItem.CreateChildrenCopy(this);
            return copyItem;
        }

        protected BRepSolidItemModel(CADModelItemModel cadModelItemModel, BRepSolidItemModel solidItemModel, AssemblyBranchItemModel parent) : base(cadModelItemModel, solidItemModel, parent)
        {
        }

        public BRepSolidItemModel(Graphics3DModel graphics3DModel, CADModelItemModel cadModelItemModel, string name, Component component, AssemblyBranchItemModel parent) : base(AssemblyItemType.BRepSolid, graphics3DModel, cadModelItemModel, name, component, parent)
        {
        }
    }
}
