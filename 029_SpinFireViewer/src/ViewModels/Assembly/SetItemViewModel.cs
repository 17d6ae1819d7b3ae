/*
 * An assembly-tree node for a set, labelled from the "Set" resource. It is never dragged, dropped
 * or expanded automatically. Both its selection rule and its transform rule depend on
 * AreSiblingsOfEqualType with the RepresentationItem type.
 */
using System.Windows;
using Caliburn.Micro;
using SpinFire.Common.Interfaces;
using SpinFire.Graphics;
using SpinFire.Graphics.Models.Assembly;

namespace SpinFire.Viewer.ViewModels.Assembly
{
    public class SetItemViewModel : AssemblyBranchItemViewModel
    {
        protected override string TypeText { get { return Application.Current.TryFindResource("Set").ToString(); } }
        public override bool CanBeDropped { get { return false; } }
        public override bool CanBeDragged { get { return false; } }

        /// <summary>
        /// Selectable when the browser allows representation items or when the sibling check
        /// passes; either condition alone is enough.
        /// </summary>
        public override bool CanBeSelected { get { return _browser3DAssemblyViewModel.RepresentationItemsCanBeSelected || AssemblyItemModel.AreSiblingsOfEqualType(Graphics.Models.Assembly.AssemblyItemModel.AssemblyItemType.RepresentationItem); } }

        public override bool ShouldExpand { get { return false; } }
        /// <summary>
        /// The transform rule uses only the sibling check and ignores the browser setting.
        /// </summary>
        public override bool CanBeTransformed { get { return AssemblyItemModel.AreSiblingsOfEqualType(Graphics.Models.Assembly.AssemblyItemModel.AssemblyItemType.RepresentationItem); } }

        public SetItemViewModel(ICustomMainWindowManager windowManager, IEventAggregator events, Graphics3DModel graphics3DModel, AssemblyItemModel assemblyItemModel, AssemblyBranchItemViewModel parent,
            Browser3DAssemblyViewModel browser3DAssemblyViewModel)
            : base(windowManager, events, graphics3DModel, assemblyItemModel, parent, browser3DAssemblyViewModel)
        {
        }
    }
}
