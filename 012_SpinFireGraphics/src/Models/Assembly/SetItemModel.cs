/*
 * Root assembly node of type Set. Its copy is created under the new parent's CAD model, and the
 * children are then copied into it.
 */
using HPS;

namespace SpinFire.Graphics.Models.Assembly
{
    public class SetItemModel : RootItemModel
    {
        protected internal override AssemblyItemModel CreateCopy(AssemblyBranchItemModel newParent)
        {
            var setItemModel = new SetItemModel(newParent.CADModelItemModel, this, newParent);
            setItemModel.CreateChildrenCopy(this);
            return setItemModel;
        }

        protected SetItemModel(CADModelItemModel cadModelItemModel, SetItemModel setItemModel, AssemblyBranchItemModel parent) :
            base(cadModelItemModel, setItemModel, parent)
        {

        }

        public SetItemModel(Graphics3DModel graphics3DModel, CADModelItemModel cadModelItemModel, string name, Component component, AssemblyBranchItemModel parent)
            : base(AssemblyItemType.Set, graphics3DModel, cadModelItemModel, name, component, parent)
        {
        }
    }
}
