/*
 * Wraps one assembly item model in a readonly field. Unlike the item-selected messages, it carries
 * no flags.
 */
using SpinFire.Graphics.Models.Assembly;

namespace SpinFire.Graphics.Messages
{
    public class SurfacePartAssemblySelectionMessage
    {
        private readonly AssemblyItemModel _assemblyItem;
        public AssemblyItemModel AssemblyItem => _assemblyItem;
        public SurfacePartAssemblySelectionMessage(AssemblyItemModel assemblyItem)
        {
            this._assemblyItem = assemblyItem;
        }
    }
}
