/*
 * A part tree item. CreateCopy rebuilds it under a new parent's CADModelItemModel and copies its
 * children recursively. Material mapping for part definitions is taken from the first child.
 */
using System.Linq;
using HPS;
using SpinFire.Graphics.Utilities;
using SpinFire.LinearAlgebra;

namespace SpinFire.Graphics.Models.Assembly
{
    public class PartItemModel : RootItemModel
    {
        protected internal override AssemblyItemModel CreateCopy(AssemblyBranchItemModel newParent)
        {
            var copyItem = new PartItemModel(newParent.CADModelItemModel, this, newParent);
            copyItem.CreateChildrenCopy(this);
            return copyItem;
        }

        /// <summary>
        /// If the item has at least one child and a Component of type ExchangePartDefinition, the
        /// first child's mapping is returned; otherwise the base lookup runs. The short-circuit
        /// reads Component only when HasComponent is true.
        /// </summary>
        protected internal override bool GetMaterialMapping(out MaterialMappingKit materialMappingKit)
        {
            if (Children.Count <= 0 || !HasComponent || Component.GetComponentType() != HPS.Component.ComponentType.ExchangePartDefinition)
            {
                return base.GetMaterialMapping(out materialMappingKit);
            }

            return Children[0].GetMaterialMapping(out materialMappingKit);
        }

        protected PartItemModel(CADModelItemModel cadModelItemModel, PartItemModel partItemModel, AssemblyBranchItemModel parent) : base(cadModelItemModel, partItemModel, parent)
        {
        }

        public PartItemModel(Graphics3DModel graphics3DModel, CADModelItemModel cadModelItemModel, string name, Component component, AssemblyBranchItemModel parent) : base(AssemblyItemType.Part, graphics3DModel, cadModelItemModel, name, component, parent)
        {
        }
    }
}
