/*
 * An abstract base for solid nodes in the assembly tree, labelled from the "Solid" resource.
 * Subclasses inherit fixed refusals of dragging, dropping and automatic expansion.
 */
using System.Windows;
using Caliburn.Micro;
using SpinFire.Common.Interfaces;
using SpinFire.Graphics;
using SpinFire.Graphics.Models.Assembly;

namespace SpinFire.Viewer.ViewModels.Assembly
{
    public abstract class SolidItemViewModel : AssemblyBranchItemViewModel
    {
        protected override string TypeText { get { return Application.Current.TryFindResource("Solid").ToString(); } }

        public override bool CanBeDropped { get { return false; } }
        public override bool CanBeDragged { get { return false; } }

        /// <summary>
        /// Selection is allowed by either the browser's RepresentationItemsCanBeSelected or
        /// AreSiblingsOfEqualType(RepresentationItem), and both are read on each access.
        /// </summary>
        public override bool CanBeSelected { get { return _browser3DAssemblyViewModel.RepresentationItemsCanBeSelected || AssemblyItemModel.AreSiblingsOfEqualType(Graphics.Models.Assembly.AssemblyItemModel.AssemblyItemType.RepresentationItem); } }

        public override bool ShouldExpand { get { return false; } }
        /// <summary>
        /// Transform permission depends only on the sibling check, so a solid can be selectable yet
        /// not transformable when only the browser setting allows selection.
        /// </summary>
        public override bool CanBeTransformed { get { return AssemblyItemModel.AreSiblingsOfEqualType(Graphics.Models.Assembly.AssemblyItemModel.AssemblyItemType.RepresentationItem); } }

        protected SolidItemViewModel(ICustomMainWindowManager windowManager, IEventAggregator events, Graphics3DModel graphics3DModel, AssemblyItemModel assemblyItemModel, AssemblyBranchItemViewModel parent,
            Browser3DAssemblyViewModel browser3DAssemblyViewModel)
            : base(windowManager, events, graphics3DModel, assemblyItemModel, parent, browser3DAssemblyViewModel)
        {
        }
    }
}
