/*
 * A leaf node for a point set in the assembly tree. It can't be dragged, dropped or transformed,
 * and it can be selected only while the browser allows representation items. It can be reset to
 * default only for its transparency or colour, because transform and render-mode resets are
 * refused.
 */
using System.Windows;
using Caliburn.Micro;
using SpinFire.Common.Interfaces;
using SpinFire.Controls.TreeListView;
using SpinFire.Graphics;
using SpinFire.Graphics.Models.Assembly;

namespace SpinFire.Viewer.ViewModels.Assembly
{
    public class PointsetItemViewModel : AssemblyItemViewModel, IDragDroppable, IGroupType
    {
        protected override string TypeText { get { return Application.Current.TryFindResource("Pointset").ToString(); } }
        public bool CanBeDropped { get { return false; } }
        public bool CanBeDragged { get { return false; } }
        public override bool CanBeSelected { get { return _browser3DAssemblyViewModel.RepresentationItemsCanBeSelected; } }
        /// <summary>
        /// Uses the same group type id as the polyline and polywire nodes.
        /// </summary>
        public int TypeId { get { return 4; } }
        public static bool HasUnloadedSubassembly { get { return false; } }
        /// <summary>
        /// Looked up on each read. A point set reports no unloaded subassembly, so it always offers
        /// the collapse label.
        /// </summary>
        public static string CollapseExpandText { get { return Application.Current.TryFindResource("Collapse").ToString(); } }

        public override bool CanBeTransformed { get { return false; } }
        /// <summary>
        /// True only when the base reports that alpha or colour can be reset.
        /// </summary>
        public override bool CanBeResetToDefault { get { return CanAlphaBeReset || CanColorBeReset; } }
        public override bool IsTransformResetAllowed { get { return false; } }
        public override bool IsRenderModeResetAllowed { get { return false; } }

        public PointsetItemViewModel(ICustomMainWindowManager windowManager, IEventAggregator events, Graphics3DModel graphics3DModel, AssemblyItemModel assemblyItemModel,
            AssemblyBranchItemViewModel parent, Browser3DAssemblyViewModel browser3DAssemblyViewModel)
            : base(windowManager, events, graphics3DModel, assemblyItemModel, parent, browser3DAssemblyViewModel)
        {
        }
    }
}
