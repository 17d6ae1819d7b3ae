/*
 * Pairs an assembly item with the check state a CAD entity filter gave it. Both values are fixed
 * by the constructor through private setters, so changing the state means building a new instance.
 */
using SpinFire.Graphics.Models.Assembly;

namespace SpinFire.Graphics.Models.Views.Filters
{
    public class CADFilterEntityModel
    {
        private AssemblyItemModel assemblyItemModel;
        private bool isChecked;

        public AssemblyItemModel AssemblyItemModel
        {
            get { return assemblyItemModel; }
            private set { assemblyItemModel = value; }
        }

        public bool IsChecked
        {
            get { return isChecked; }
            private set { isChecked = value; }
        }

        public CADFilterEntityModel(AssemblyItemModel assemblyItemModel, bool isChecked)
        {
            IsChecked = isChecked;
            AssemblyItemModel = assemblyItemModel;
        }
    }
}
