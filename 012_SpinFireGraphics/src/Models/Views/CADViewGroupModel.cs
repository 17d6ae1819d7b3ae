/*
 * Builds and keeps a two-level tree of CAD views: one model group per assembly root item, each
 * holding part groups of views. AddCADViews redirects a subassembly to its root CAD model item,
 * creates that item's model group on first use, hands the incoming views to it and then empties
 * the caller's list. Model groups are cached on the root item itself, so repeated calls for the
 * same item reuse one group, and an attached view model is told about each new group.
 */
using System.Collections.Generic;
using System.Linq;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Assembly;

namespace SpinFire.Graphics.Models.Views
{
    public class CADViewGroupModel : ExchangeViewGroupModel
    {
        public List<CADViewModelGroupModel> CADViewModelGroupModels { get; private set; }
        public ICADViewGroupViewModel CADViewGroupViewModel { get; set; }

        /// <summary>
        /// Returns the root item's cached model group when it has one; only the first call for a
        /// given root item creates the group, adds it to the list and notifies the view model.
        /// </summary>
        private CADViewModelGroupModel CreateCADViewModelGroupModel(CADSubAssemblyRootItemModel modelGroupRootItemModel)
        {
            if (modelGroupRootItemModel.CADViewModelGroupModel == null)
            {
                modelGroupRootItemModel.CADViewModelGroupModel = new CADViewModelGroupModel(modelGroupRootItemModel);
                CADViewModelGroupModels.Add(modelGroupRootItemModel.CADViewModelGroupModel);

                if (CADViewGroupViewModel != null)
                {
                    CADViewGroupViewModel.OnCADViewModelGroupCreated(modelGroupRootItemModel.CADViewModelGroupModel);
                }
            }

            return modelGroupRootItemModel.CADViewModelGroupModel;
        }

        /// <summary>
        /// Detaches from the subassembly's root model group each distinct part group its views
        /// belong to; Distinct makes a part group shared by several views get removed and reported
        /// once instead of once per view.
        /// </summary>
        public static void RemoveSubassemblyCADViews(SubassemblyItemModel subassemblyItemModel)
        {
            //part groups associated with the subassembly.
            foreach (var cadViewPartGroupModel in subassemblyItemModel.AssemblyViewItemModels.Select(x => x.RootItemModel.CADViewPartGroupModel).Distinct().ToArray())
            {
                // Nothing happens when the root item has no model group yet.
                subassemblyItemModel.RootCADModelItemModel.CADViewModelGroupModel?.RemoveCADViewPartGroup(cadViewPartGroupModel);
            }
        }

        public override List<ViewItemModel> GetViewItemModels()
        {
            // Flattens every view of every part group of every model group into one new list,
            // keeping group order.
            return CADViewModelGroupModels.SelectMany(x => x.CADViewPartGroupModels).SelectMany(x => x.GetViewItemModels()).ToList();
        }

        public void AddCADViews(CADSubAssemblyRootItemModel assemblyItemModel, IList<Assembly.ViewItemModel> assemblyViewItemModels)
        {
            if (assemblyItemModel.Type == AssemblyItemModel.AssemblyItemType.SubassemblyItem)
            {
                //for subassemblies, use the subassembly model group model which is the parent model node.
                assemblyItemModel = assemblyItemModel.RootCADModelItemModel;
            }

            CreateCADViewModelGroupModel(assemblyItemModel);

            // The model group is created even for an empty list, so a root item with no views
            // still gets its group and default view.
            if (assemblyViewItemModels.Count == 0)
            {
                return;
            }

            assemblyItemModel.CADViewModelGroupModel.AddCADViews(assemblyViewItemModels);

            // The caller's list is emptied once its views are handed over, so passing the same
            // list again adds nothing.
            assemblyViewItemModels.Clear();
        }

        public CADViewGroupModel() : base(GroupType.CADViews, "CADViews")
        {
            CADViewModelGroupModels = new List<CADViewModelGroupModel>();
        }
    }
}
