/*
 * Groups the CAD views of one assembly root item by part: each view is filed under a part group
 * for its own root item, created on first need and stored back on that root item. A default CAD
 * view is built from the assembly item at construction. Removal walks the part groups and drops
 * any left empty. Creations and removals are forwarded to the attached view model when one is set,
 * and RemoveViewModel asks that view model to delete itself before detaching it.
 */
using System.Collections.Generic;
using System.Linq;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Assembly;

namespace SpinFire.Graphics.Models.Views
{
    public class CADViewModelGroupModel : ExchangeViewGroupModel
    {
        public CADSubAssemblyRootItemModel CADAssemblyItemModel { get; private set; }
        public ICADViewModelGroupViewModel CADViewModelGroupViewModel { get; set; }

        public override string DisplayName
        {
            get
            {
                return Name;
            }
        }

        public List<CADViewPartGroupModel> CADViewPartGroupModels { get; private set; }

        public DefaultCADViewItemModel DefaultCADViewItemModel { get; private set; }

        private CADViewPartGroupModel CreateCADViewPartGroupModel(RootItemModel partGroupRootItemModel)
        {
            // A new part group is made both when the root item has none and when its cached group
            // is not in this group's list, for example after it was removed, so a stale cached
            // group is replaced rather than reused.
            if (partGroupRootItemModel.CADViewPartGroupModel == null || !CADViewPartGroupModels.Contains(partGroupRootItemModel.CADViewPartGroupModel))
            {
                partGroupRootItemModel.CADViewPartGroupModel = new CADViewPartGroupModel(partGroupRootItemModel);
                CADViewPartGroupModels.Add(partGroupRootItemModel.CADViewPartGroupModel);

                if (CADViewModelGroupViewModel != null)
                {
                    CADViewModelGroupViewModel.OnCADViewPartGroupCreated(partGroupRootItemModel.CADViewPartGroupModel);
                }
            }

            return partGroupRootItemModel.CADViewPartGroupModel;
        }

        private void CreateDefaultCADViewItemModel()
        {
            DefaultCADViewItemModel = CADAssemblyItemModel.CreateDefaultCADViewItemModel();
        }

        public void AddCADViews(IList<Assembly.ViewItemModel> assemblyViewItemModels)
        {
            foreach (var assemblyViewItemModel in assemblyViewItemModels)
            {
                // Views sharing a root item land in the same part group; three views over two
                // parts give two part groups, holding two views and one.
                var cadViewPartGroupModel = CreateCADViewPartGroupModel(assemblyViewItemModel.RootItemModel);
                cadViewPartGroupModel.AddCADView(assemblyViewItemModel);
            }
        }

        public void RemoveCADViewPartGroup(CADViewPartGroupModel cadViewPartGroupModel)
        {
            CADViewPartGroupModels.Remove(cadViewPartGroupModel);

            CADViewModelGroupViewModel?.OnCADViewPartGroupRemoved(cadViewPartGroupModel);
        }

        public void RemoveViewItemModel(ViewItemModel viewItemModel)
        {
            // The list is copied because RemoveCADViewPartGroup removes from
            // CADViewPartGroupModels while this loop runs.
            foreach (var cadViewPartGroupModel in CADViewPartGroupModels.ToList())
            {
                var viewItemModels = cadViewPartGroupModel.GetViewItemModels();

                viewItemModels.Remove(viewItemModel);
                // A part group that was already empty is removed here too, even if it never held
                // the view.
                if (viewItemModels.Count == 0)
                {
                    RemoveCADViewPartGroup(cadViewPartGroupModel);
                }
            }
        }

        public void RemoveDefaultCADView()
        {
            // The default view is cleared only while a view model is attached; without one it is
            // kept and nothing is reported.
            if (DefaultCADViewItemModel != null && CADViewModelGroupViewModel != null)
            {
                DefaultCADViewItemModel = null;
                CADViewModelGroupViewModel.OnDefaultCADViewRemoved();
            }
        }

        public void RemoveViewModel()
        {
            // Delete runs before the reference is dropped; afterwards creations and removals reach
            // no view model until a new one is assigned.
            CADViewModelGroupViewModel?.Delete();

            CADViewModelGroupViewModel = null;
        }

        public CADViewModelGroupModel(CADSubAssemblyRootItemModel cadAssemblyItemModel) : base(GroupType.Model, cadAssemblyItemModel.Name)
        {
            CADAssemblyItemModel = cadAssemblyItemModel;

            CADViewPartGroupModels = new List<CADViewPartGroupModel>();
            // Runs after CADAssemblyItemModel is set, since the default view is created from that
            // item.
            CreateDefaultCADViewItemModel();
        }
    }
}
