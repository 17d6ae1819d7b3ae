/*
 * Defines TessellatedSurfaceItemViewModel, which derives from SurfaceItemViewModel and declares
 * nothing new, so it behaves the same as BRepSurfaceItemViewModel.
 */
using Caliburn.Micro;
using SpinFire.Common.Interfaces;
using SpinFire.Graphics;
using SpinFire.Graphics.Models.Assembly;

namespace SpinFire.Viewer.ViewModels.Assembly
{
    public class TessellatedSurfaceItemViewModel : SurfaceItemViewModel
    {
        #region Constructors

        /// <summary>
        /// Passes each argument unchanged to the SurfaceItemViewModel constructor, and the empty
        /// body adds no setup of its own.
        /// </summary>
        public TessellatedSurfaceItemViewModel(ICustomMainWindowManager windowManager, IEventAggregator events, Graphics3DModel graphics3DModel, AssemblyItemModel assemblyItemModel, AssemblyBranchItemViewModel parent, Browser3DAssemblyViewModel browser3DAssemblyViewModel)
            : base(windowManager, events, graphics3DModel, assemblyItemModel, parent, browser3DAssemblyViewModel)
        {
        }

        #endregion
    }
}
