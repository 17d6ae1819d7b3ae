/*
 * Defines PolyBRepOpenShellItemViewModel, which derives from OpenShellItemViewModel without adding
 * members, so it has the same behaviour as BRepOpenShellItemViewModel.
 */
using Caliburn.Micro;
using SpinFire.Common.Interfaces;
using SpinFire.Graphics;
using SpinFire.Graphics.Models.Assembly;

namespace SpinFire.Viewer.ViewModels.Assembly
{
    public class PolyBRepOpenShellItemViewModel : OpenShellItemViewModel
    {
        #region Constructors

        /// <summary>
        /// Forwards every argument unchanged to OpenShellItemViewModel's constructor; the empty
        /// body does no further initialisation.
        /// </summary>
        public PolyBRepOpenShellItemViewModel(ICustomMainWindowManager windowManager, IEventAggregator events, Graphics3DModel graphics3DModel, AssemblyItemModel assemblyItemModel, AssemblyBranchItemViewModel parent, Browser3DAssemblyViewModel browser3DAssemblyViewModel)
            : base(windowManager, events, graphics3DModel, assemblyItemModel, parent, browser3DAssemblyViewModel)
        {
        }

        #endregion
    }
}
