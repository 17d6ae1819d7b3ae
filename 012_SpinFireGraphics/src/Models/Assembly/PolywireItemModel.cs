/*
 * Polyline wire assembly item of type Polywire that inherits its style fixing from PolyItemModel.
 */
using HPS;

namespace SpinFire.Graphics.Models.Assembly
{
    public class PolywireItemModel : PolyItemModel
    {

        protected internal override AssemblyItemModel CreateCopy(AssemblyBranchItemModel newParent)
        {
            // Unlike the solid and open-shell items, this copy has no children copied into it.
            return new PolywireItemModel(newParent.CADModelItemModel, this, newParent);
        }
        protected PolywireItemModel(CADModelItemModel cadModelItemModel, PolywireItemModel polylineItemModel, AssemblyBranchItemModel parent) : 
            base(cadModelItemModel, polylineItemModel, parent)
        {
        }

        public PolywireItemModel(Graphics3DModel graphics3DModel, CADModelItemModel cadModelItemModel, string id, string name, Component component, AssemblyBranchItemModel parent):
            base(AssemblyItemType.Polywire, graphics3DModel, cadModelItemModel, id, name, component, parent)
        {
        }

    }
}
