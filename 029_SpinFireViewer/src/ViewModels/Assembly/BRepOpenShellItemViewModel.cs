/*
 * Defines BRepOpenShellItemViewModel, a subclass of OpenShellItemViewModel with no members of its
 * own, so all its behaviour comes from that base class.
 */
using Caliburn.Micro;
using SpinFire.Common.Interfaces;
using SpinFire.Graphics;
using SpinFire.Graphics.Models.Assembly;

namespace SpinFire.Viewer.ViewModels.Assembly
{
    public class BRepOpenShellItemViewModel : OpenShellItemViewModel
    {
        #region Constructors

        /// <summary>
        /// Hands all six arguments, including the Caliburn.Micro event aggregator, to the base
        /// constructor unchanged and in the same order.
        /// </summary>
        public BRepOpenShellItemViewModel(ICustomMainWindowManager windowManager, IEventAggregator events, Graphics3DModel graphics3DModel, AssemblyItemModel assemblyItemModel, AssemblyBranchItemViewModel parent, Browser3DAssemblyViewModel browser3DAssemblyViewModel)
            : base(windowManager, events, graphics3DModel, assemblyItemModel, parent, browser3DAssemblyViewModel)
        {
        }

        #endregion
    }
}
