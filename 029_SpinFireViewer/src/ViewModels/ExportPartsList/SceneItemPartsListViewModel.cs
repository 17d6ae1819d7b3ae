using System.Collections.Generic;
using SpinFire.Graphics.Models.Assembly;

namespace SpinFire.Viewer.ViewModels.ExportPartsList
{
    /// <summary>
    /// Represents a rendering of a collection of either <see cref="AssemblyItemPartsListViewModel"/>s or parts for 
    /// the Parts List feature in archive export.
    /// </summary>
    public class SceneItemPartsListViewModel : AssemblyItemPartsListViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SceneItemPartsListViewModel"/> class.
        /// </summary>
        /// <param name="name">The Scene Name.</param>
        /// <param name="assemblyBranchItemModel">The represented <see cref="AssemblyBranchItemModel"/>.</param>
        /// <param name="parent">The containing <see cref="AssemblyItemPartsListViewModel"/>.</param>
        public SceneItemPartsListViewModel(string name, AssemblyBranchItemModel assemblyBranchItemModel, AssemblyItemPartsListViewModel parent)
            : base(assemblyBranchItemModel, parent, name)
        {
            // Only a scene row reads its children while it is being built. A parts row passes no
            // name and leaves its children unread.
            ReadChildren();
        }
    }
}
