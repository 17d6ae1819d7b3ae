/*
 * A leaf node for a polywire in the assembly tree. It overrides the base drag, drop and TypeId
 * members directly, refuses dragging, dropping and transforming, and can be selected only while
 * the browser allows representation items. Resetting to default is limited to transparency and
 * colour.
 */
using System.Windows;
using Caliburn.Micro;
using SpinFire.Common.Interfaces;
using SpinFire.Graphics;
using SpinFire.Graphics.Models.Assembly;

namespace SpinFire.Viewer.ViewModels.Assembly
{
    public class PolywireItemViewModel : AssemblyItemViewModel
    {
        protected override string TypeText { get { return Application.Current.TryFindResource("Polywire").ToString(); } }
        public override bool CanBeDropped { get { return false; } }
        public override bool CanBeDragged { get { return false; } }
        public override bool CanBeSelected { get { return _browser3DAssemblyViewModel.RepresentationItemsCanBeSelected; } }
        public static bool HasUnloadedSubassembly { get { return false; } }
        public static string CollapseExpandText { get { return Application.Current.TryFindResource("Collapse").ToString(); } }
        /// <summary>
        /// Overrides the base TypeId with the value that the point set and polyline nodes also use.
        /// </summary>
        public override int TypeId { get { return 4; } }

        public override bool CanBeTransformed { get { return false; } }
        /// <summary>
        /// True only when alpha or colour can be reset; transform and render-mode resets are never
        /// allowed for this node.
        /// </summary>
        public override bool CanBeResetToDefault { get { return CanAlphaBeReset || CanColorBeReset; } }
        public override bool IsTransformResetAllowed { get { return false; } }
        public override bool IsRenderModeResetAllowed { get { return false; } }

        public PolywireItemViewModel(ICustomMainWindowManager windowManager, IEventAggregator events, Graphics3DModel graphics3DModel, AssemblyItemModel assemblyItemModel,
            AssemblyBranchItemViewModel parent, Browser3DAssemblyViewModel browser3DAssemblyViewModel)
            : base(windowManager, events, graphics3DModel, assemblyItemModel, parent, browser3DAssemblyViewModel)
        {
        }
    }
}
