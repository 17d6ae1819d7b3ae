/*
 * Holds the CAD views of one root item, wrapping each incoming assembly view in a CADViewItemModel
 * bound to that root item's 3D graphics model and to this group, and tells an attached view model
 * about each view it adds.
 */
using System.Collections.Generic;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Assembly;

namespace SpinFire.Graphics.Models.Views
{
    public class CADViewPartGroupModel : ExchangeViewGroupModel
    {
        public RootItemModel AssemblyRootItemModel { get; private set; }
        public ICADViewPartGroupViewModel CADViewPartGroupViewModel { get; set; }

        public override string DisplayName
        {
            get
            {
                return Name;
            }
        }

        public void AddCADView(Assembly.ViewItemModel assemblyViewItemModel)
        {
            var cadViewItemModel = new CADViewItemModel(assemblyViewItemModel, AssemblyRootItemModel.Graphics3DModel, this);
            _viewItemModels.Add(cadViewItemModel);

            if (CADViewPartGroupViewModel != null)
            {
                CADViewPartGroupViewModel.OnCADViewCreated(cadViewItemModel);
            }
        }

        public CADViewPartGroupModel(RootItemModel assemblyRootItemModel) : base(GroupType.Part, assemblyRootItemModel.Name)
        {
            AssemblyRootItemModel = assemblyRootItemModel;
            // The view list is created here so AddCADView can append from the first call.
            _viewItemModels = new List<ViewItemModel>();
        }
    }
}
