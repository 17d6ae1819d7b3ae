/*
 * An abstract base for surface leaf nodes in the assembly tree. The name comes from the
 * SurfaceItemModel rather than from user input, so renaming and editing are switched off. The node
 * also can't be dragged, dropped or transformed, and it can be selected only while the browser
 * allows representation items.
 */
using System.Windows;
using Caliburn.Micro;
using SpinFire.Common.Interfaces;
using SpinFire.Controls.TreeListView;
using SpinFire.Graphics;
using SpinFire.Graphics.Models.Assembly;

namespace SpinFire.Viewer.ViewModels.Assembly
{
    public abstract class SurfaceItemViewModel : AssemblyItemViewModel, IDragDroppable, IGroupType
    {
        protected override string TypeText { get { return Application.Current.TryFindResource("Surface").ToString(); } }
        public bool CanBeDropped { get { return false; } }
        public bool CanBeDragged { get { return false; } }
        public override bool CanBeSelected { get { return _browser3DAssemblyViewModel.RepresentationItemsCanBeSelected; } }
        public override bool IsEditing { get { return false; } }
        /// <summary>
        /// Group type id 2, which differs from the 4 used by the point set, polyline and polywire
        /// nodes.
        /// </summary>
        public int TypeId { get { return 2; } }

        public override bool CanBeTransformed { get { return false; } }
        public override bool CanBeRenamed { get { return false; } }

        protected internal override void SetName()
        {
            // The cast requires the wrapped model to be a SurfaceItemModel; any other model type
            // throws InvalidCastException. DisplayName is then set to the same text.
            Name = ((SurfaceItemModel)_assemblyItemModel).GetName();
            DisplayName = Name;
        }

        protected SurfaceItemViewModel(ICustomMainWindowManager windowManager, IEventAggregator events, Graphics3DModel graphics3DModel, AssemblyItemModel assemblyItemModel, 
            AssemblyBranchItemViewModel parent, Browser3DAssemblyViewModel browser3DAssemblyViewModel)
            : base(windowManager, events, graphics3DModel, assemblyItemModel, parent, browser3DAssemblyViewModel)
        {
            // Runs after the base constructor, so the model-supplied name is the one in place once
            // construction finishes.
            SetName();
        }
    }
}
