/*
 * Abstract root node shared by the solid item types. Both constructors pass a copy source or a
 * creation type straight to RootItemModel, so copies keep the source's borders segment key.
 */
using HPS;

namespace SpinFire.Graphics.Models.Assembly
{
    public abstract class SolidItemModel : RootItemModel
    {
        protected SolidItemModel(CADModelItemModel cadModelItemModel, SolidItemModel solidItemModel, AssemblyBranchItemModel parent) : base(
            cadModelItemModel, solidItemModel, parent)
        {
        }
        protected SolidItemModel(AssemblyItemType assemblyItemType, Graphics3DModel graphics3DModel, CADModelItemModel cadModelItemModel, string name, Component component, AssemblyBranchItemModel parent) : 
            base(assemblyItemType, graphics3DModel, cadModelItemModel, name, component, parent)
        {
        }
    }
}
