/*
 * Defines BRepSurfaceItemViewModel, a SurfaceItemViewModel subclass that declares no fields,
 * properties or overrides, leaving all behaviour to the base class.
 */
using Caliburn.Micro;
using SpinFire.Common.Interfaces;
using SpinFire.Graphics;
using SpinFire.Graphics.Models.Assembly;

namespace SpinFire.Viewer.ViewModels.Assembly
{
    public class BRepSurfaceItemViewModel : SurfaceItemViewModel
    {
        #region Constructors

        /// <summary>
        /// Passes the window manager, events, graphics model, item model, parent and browser
        /// straight to the base constructor, with no extra checks.
        /// </summary>
        public BRepSurfaceItemViewModel(ICustomMainWindowManager windowManager, IEventAggregator events, Graphics3DModel graphics3DModel, AssemblyItemModel assemblyItemModel, AssemblyBranchItemViewModel parent, Browser3DAssemblyViewModel browser3DAssemblyViewModel)
            : base(windowManager, events, graphics3DModel, assemblyItemModel, parent, browser3DAssemblyViewModel)
        {
        }

        #endregion
    }
}
