/*
 * A plane tree item whose public constructor sets the type to PlaneItem. CreateCopy rebuilds it
 * via the copy constructor under the new parent's CADModelItemModel and copies no children.
 */
using HPS;
using SpinFire.LinearAlgebra;

namespace SpinFire.Graphics.Models.Assembly
{
    public class PlaneAssemblyItemModel : AssemblyItemModel
    {
        protected internal override AssemblyItemModel CreateCopy(AssemblyBranchItemModel newParent)
        {
            return new PlaneAssemblyItemModel(newParent.CADModelItemModel, this, newParent);
        }

        protected PlaneAssemblyItemModel(CADModelItemModel cadModelItemModel, PlaneAssemblyItemModel planeAssemblyItemModel, AssemblyBranchItemModel parent) : base(cadModelItemModel, planeAssemblyItemModel, parent)
        {
        }

        public PlaneAssemblyItemModel(Graphics3DModel graphics3DModel, CADModelItemModel cadModelItemModel, string name, Component component, AssemblyBranchItemModel parent) : base(AssemblyItemType.PlaneItem, graphics3DModel, cadModelItemModel, name, component, parent)
        {
        }
    }
}
