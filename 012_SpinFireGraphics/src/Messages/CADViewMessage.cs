/*
 * Carries one view item model from the assembly models, held in a readonly field set once by the
 * constructor.
 */
using SpinFire.Graphics.Models.Assembly;

namespace SpinFire.Graphics.Messages
{
    public class CADViewMessage
    {
        private readonly ViewItemModel _assemblyViewItemModel;
        public ViewItemModel AssemblyViewItemModel => _assemblyViewItemModel;
        public CADViewMessage(ViewItemModel assemblyViewItemModel)
        {
            this._assemblyViewItemModel = assemblyViewItemModel;
        }
    }
}
