/*
 * An assembly-tree node for a plane. Its label comes from the "Plane" resource, and it can be
 * selected only while the browser's RepresentationItemsCanBeSelected is true; all other behaviour
 * comes from AssemblyItemViewModel.
 */
using System.Windows;
using Caliburn.Micro;
using SpinFire.Common.Interfaces;
using SpinFire.Graphics;
using SpinFire.Graphics.Models.Assembly;

namespace SpinFire.Viewer.ViewModels.Assembly
{
    public class PlaneAssemblyItemViewModel : AssemblyItemViewModel
    {
        protected override string TypeText { get { return Application.Current.TryFindResource("Plane").ToString(); } }
        /// <summary>
        /// Read on every access, so the result follows the current browser setting.
        /// </summary>
        public override bool CanBeSelected { get { return _browser3DAssemblyViewModel.RepresentationItemsCanBeSelected; } }

        public PlaneAssemblyItemViewModel(ICustomMainWindowManager windowManager, IEventAggregator events, Graphics3DModel graphics3DModel, AssemblyItemModel assemblyItemModel,
            AssemblyBranchItemViewModel parent, Browser3DAssemblyViewModel browser3DAssemblyViewModel)
            : base(windowManager, events, graphics3DModel, assemblyItemModel, parent, browser3DAssemblyViewModel)
        {
        }
    }
}
