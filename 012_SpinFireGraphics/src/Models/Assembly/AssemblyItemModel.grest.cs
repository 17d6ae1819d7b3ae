using SpinFire.Common.ViewModels;

namespace SpinFire.Graphics.Models.Assembly
{
    public abstract partial class AssemblyItemModel
    {
        /// <summary>The material filter set on the item's parts and kept on the parent that set it.</summary>
        public MaterialViewModel ViewsFilter { get; set; }
    }
}
