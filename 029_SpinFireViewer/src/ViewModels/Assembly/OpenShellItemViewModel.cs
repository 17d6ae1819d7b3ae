/*
 * An abstract tree node for open-shell geometry in the assembly browser. It fixes the node's
 * behaviour: its label comes from the "OpenShell" resource, it is never dragged, dropped,
 * transformed or expanded automatically, and it can be selected only while the browser allows
 * representation items to be selected.
 */
using System.Windows;
using Caliburn.Micro;
using SpinFire.Common.Interfaces;
using SpinFire.Graphics;
using SpinFire.Graphics.Models.Assembly;

namespace SpinFire.Viewer.ViewModels.Assembly
{
    public abstract class OpenShellItemViewModel : AssemblyBranchItemViewModel
    {
        protected override string TypeText { get { return Application.Current.TryFindResource("OpenShell").ToString(); } }
        public override bool CanBeDropped { get { return false; } }
        public override bool CanBeDragged { get { return false; } }
        /// <summary>
        /// Follows the browser setting on every read, so toggling that setting changes
        /// selectability without rebuilding the nodes.
        /// </summary>
        public override bool CanBeSelected { get { return _browser3DAssemblyViewModel.RepresentationItemsCanBeSelected; } }
        public override bool ShouldExpand { get { return false; } }
        public override bool CanBeTransformed { get { return false; } }

        protected OpenShellItemViewModel(ICustomMainWindowManager windowManager, IEventAggregator events, Graphics3DModel graphics3DModel, AssemblyItemModel assemblyItemModel, AssemblyBranchItemViewModel parent,
            Browser3DAssemblyViewModel browser3DAssemblyViewModel) : base(windowManager, events, graphics3DModel, assemblyItemModel, parent, browser3DAssemblyViewModel)
        {
        }
    }
}
