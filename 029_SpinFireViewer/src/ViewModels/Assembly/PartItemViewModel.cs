/*
 * An assembly-tree node for a part. Unlike the shell, set and solid nodes, it reports both
 * dragging and dropping as allowed, and it is not expanded automatically. Its label comes from the
 * "Part" resource.
 */
using System.Windows;
using Caliburn.Micro;
using SpinFire.Common.Interfaces;
using SpinFire.Controls.TreeListView;
using SpinFire.Graphics;
using SpinFire.Graphics.Models.Assembly;

namespace SpinFire.Viewer.ViewModels.Assembly
{
    public class PartItemViewModel : AssemblyBranchItemViewModel, IDragDroppable
    {
        protected override string TypeText { get { return Application.Current.TryFindResource("Part").ToString(); } }
        /// <summary>
        /// Both values are constant true and do not depend on any browser state.
        /// </summary>
        public bool CanBeDropped { get { return true; } }
        public bool CanBeDragged { get { return true; } }
        public override bool ShouldExpand { get { return false; } }

        public PartItemViewModel(ICustomMainWindowManager windowManager, IEventAggregator events, Graphics3DModel graphics3DModel, AssemblyItemModel assemblyItemModel,
            AssemblyBranchItemViewModel parent, Browser3DAssemblyViewModel browser3DAssemblyViewModel)
            : base(windowManager, events, graphics3DModel, assemblyItemModel, parent, browser3DAssemblyViewModel)
        {
        }
    }
}
