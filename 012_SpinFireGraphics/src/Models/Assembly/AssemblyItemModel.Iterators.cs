using SpinFire.Controls.TreeListView;
using SpinFire.Graphics.Interfaces;
using System.Collections;
using System.Collections.Generic;

namespace SpinFire.Graphics.Models.Assembly
{
    /// <summary>
    ///     Base class used for the following sub-classes:
    ///     AssemblyLeafItemModel, AssemblyBranchItemModel, AssemblyRootItemModel.
    ///     Used to represent a single assembly item that either has a HPS.Key or is a simple branch
    ///     with no geometry of its own and children.
    /// </summary>
    public abstract partial class AssemblyItemModel : ITreeItem<AssemblyBranchItemModel>, IComponentItem
    {
        /// <summary>
        /// Iterates all the item within the hierarchy for the pmi items recursively
        /// </summary>
        internal IEnumerable<AssemblyItemModel> GetAllNestedPmiAssemblyItems()
        {
            // The walk does not stop at a PMI item, so PMI items nested under another PMI item are
            // returned too.
            if (this.Type == AssemblyItemType.PMI)
                yield return this;

            if (this.AssemblyBranchItemModel is null)
                yield break;

            foreach (AssemblyItemModel child in this.AssemblyBranchItemModel.Children)
            {
                foreach (AssemblyItemModel assemblyItem in child.GetAllNestedPmiAssemblyItems())
                {
                    yield return assemblyItem;
                }
            }
        }

        /// <summary>
        /// Iterates all the item within the hierarchy for the items that can be part of the section cut recursively,
        /// without descending below a candidate item
        /// </summary>
        internal IEnumerable<AssemblyItemModel> GetSectionCutCandidateItems()
        {
            // Items with a component are judged by component type. Items without one are judged by
            // IsSurface.
            if (this.Component != null)
            {
                var type = this.Component.GetComponentType();

                // A matching item is returned and its subtree is skipped, so each candidate's
                // descendants are never returned separately.
                if (type is HPS.Component.ComponentType.ExchangeRIBRepModel or HPS.Component.ComponentType.ExchangeRIPolyBRepModel or HPS.Component.ComponentType.ExchangeTopoFace)
                {
                    yield return this;
                    yield break;
                }
            }
            else
            {
                if (this.IsSurface())
                {
                    yield return this;
                    yield break;
                }
            }

            if (this.AssemblyBranchItemModel is null)
                yield break;

            foreach (AssemblyItemModel child in this.AssemblyBranchItemModel.Children)
            {
                foreach (AssemblyItemModel assemblyItem in child.GetSectionCutCandidateItems())
                {
                    yield return assemblyItem;
                }
            }
        }

        /// <summary>
        /// Iterates through all MaterialStates
        /// </summary>
        public IEnumerable<AssemblyItemModel> GetAllMaterialParentAssemblyItems(bool isGeneralMaterial)
        {
            // With general material, container types qualify. Any geometric item also qualifies
            // through the else branch, whichever material kind is asked for.
            if (isGeneralMaterial && (this.Type == AssemblyItemType.Assembly ||
                    this.Type == AssemblyItemType.Group ||
                    this.Type == AssemblyItemType.MultiBodyAssembly ||
                    this.Type == AssemblyItemType.Subassembly))
                yield return this;
            else if (this.IsGeometric())
                yield return this;

            // The walk continues below items already returned, so a container and its descendants
            // can both appear. Each item still appears at most once.
            if (this.AssemblyBranchItemModel == null) yield break;

            foreach (AssemblyItemModel child in this.AssemblyBranchItemModel.Children)
            {
                foreach (AssemblyItemModel assemblyItem in child.GetAllMaterialParentAssemblyItems(isGeneralMaterial))
                {
                    yield return assemblyItem;
                }
            }
        }
    }
}
